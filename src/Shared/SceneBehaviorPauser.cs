/*
 * Pauses selected components by disabling them. On resume it re-enables only the components it
 * disabled, so components that were already off before the pause stay off.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared
{
	public class SceneBehaviorPauser : SceneObject
	{
		[SerializeField]
		List<Behaviour> _behaviors = new List<Behaviour>();

		List<Behaviour> _disabledBehaviors = new List<Behaviour>();

		protected override void onPause()
		{
			base.onPause();

			// Destroyed entries are dropped first so the loop never touches them.
			_behaviors.RemoveAll((Behaviour behavior)=>{return behavior == null;});

			foreach(Behaviour behavior in _behaviors)
			{
				if(behavior.enabled)
				{
					behavior.enabled = false;
					_disabledBehaviors.Add(behavior);
				}
			}
		}

		protected override void onResume()
		{
			base.onResume();

			foreach(Behaviour behavior in _disabledBehaviors)
			{
				behavior.enabled = true;
			}
			_disabledBehaviors.Clear();
		}
	}
}
