/*
 * Base component for yes-or-no tests on game objects, with a subclass that accepts objects whose
 * name equals a serialized string.
 */
using UnityEngine;

namespace Shared
{
	public abstract class GameObjectFilter : MonoBehaviour
	{
		public abstract bool checkIsIncluded(GameObject target);
	}


	public class NameFilter : GameObjectFilter
	{
		[SerializeField]
		private string _name;

		public override bool checkIsIncluded(GameObject target)
		{
			return target.name == _name;
		}
	}
}
