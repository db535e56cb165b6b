/*
 * Action that activates the assigned locked door, both when it runs and when it is skipped. When
 * run, it ends at once and reports success only if a door is assigned.
 */
using System.Collections;
using UnityEngine;
using Shared;

using MainGame.Action;
using MainGame;

namespace MainGame.Action
{
    public class ActivateDoor : ActionBehavior
    {
        [SerializeField] private LockedDoor _door = null;

		/// <summary>
		/// Skipping still activates the door, so the door ends up in the same state as after a
		/// normal run.
		/// </summary>
		protected override void onSkipAction()
		{
			if (_door != null)
			{
				_door.activate();
			}
		}

        protected override IEnumerator updateAction()
        {
			bool isSuccess = false;

            if (_door != null)
            {
				_door.activate();
				isSuccess = true;
            }

            endAction(isSuccess);

            return null;
        }
    }
}
