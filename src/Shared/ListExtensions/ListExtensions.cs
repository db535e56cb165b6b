using System.Collections.Generic;

namespace Shared.ListExtensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// An empty list averages to 0.
		/// </summary>
		public static float Average(this List<float> list)
		{
			float sum = 0;
			foreach (var value in list)
				sum += value;
			return (list.Count > 0) ? sum / list.Count : 0;
		}

		/// <summary>
		/// Shuffles in place (Fisher-Yates) with UnityEngine.Random.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
