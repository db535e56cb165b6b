/*
 * Action that relocks the assigned door. It records the door as locked in the player status, under
 * the door object's name, and resets the door with _unscrambleNumber. Skipping only resets the
 * door and does not record the lock. Without a door, it ends and reports failure.
 */
using System.Collections;
using UnityEngine;
using Shared;

using MainGame.Action;
using MainGame;

namespace MainGame.Action
{
    public class LockDoor : ActionBehavior
    {
        [SerializeField] private LockedDoor _door = null;

        [SerializeField] private int _unscrambleNumber = 0;

		protected override void onSkipAction()
		{
			if (_door != null)
			{
				_door.reset(_unscrambleNumber);
			}
		}

        protected override IEnumerator updateAction()
        {
			bool isSuccess = false;

            if (_door != null)
            {
                PlayerStatus playerStatus = SingletonBehavior<PlayerStatus>.Instance;
                // The door object's name is the key stored in the player status, so renaming the
                // object changes which saved lock it matches.
                playerStatus.lockDoor(_door.name);
				_door.reset(_unscrambleNumber);
				isSuccess = true;
            }

            endAction(isSuccess);

            return null;
        }
    }
}
