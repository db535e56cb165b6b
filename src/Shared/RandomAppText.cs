/*
 * An AppText that fills each placeholder slot with a value picked at random from that slot's
 * registered choices on every ToString call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shared
{
	public class RandomAppText : AppText
	{
		private List<object[]> _randomArguments;

		public RandomAppText() : base()
		{
			_randomArguments = new List<object[]>();
		}

		public void addRandomArguments(params object[] args)
		{
			_randomArguments.Add(args);
		}

		public override string ToString()
		{
			object[] result = new object[_randomArguments.Count];

			for(int i = 0; i < result.Length; ++i)
			{
				object[] args = _randomArguments[i];
				object arg = string.Empty;
				if (args.Length > 0)
				{
					// Random.Range with int bounds excludes the maximum, so the index runs from 0
					// to Length - 1; a slot registered with no choices yields an empty string.
					int randomArgIndex = Random.Range(0, args.Length);
					arg = args[randomArgIndex];
				}

				result[i] = arg;
			}

			return (format(result));
		}
	}
}
