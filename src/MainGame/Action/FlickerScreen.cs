/*
 * Action that switches on the camera filter of the enclosing monitor room and switches it off one
 * second later through a timed sequence. The action itself ends immediately, while the sequence
 * keeps running on this object.
 */
using System.Collections;
using UnityEngine;
using Shared;

using Monitor;

namespace MainGame.Action
{
	public class FlickerScreen : ActionBehavior
	{
		protected override IEnumerator updateAction()
		{
			var isSuccess = false;
			// Searches this object and its parents; without a monitor room, the action ends and
			// reports failure.
			var monitorRoom = GetComponentInParent<MonitorRoom>();
			if (monitorRoom != null)
			{
				isSuccess = true;
				monitorRoom.setCameraFilterEnabled(true);

                var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);
                actionGroup.addAction<Shared.Action.WaitForDuration>().Duration = 1f;
                actionGroup.addAction<Shared.Action.TriggerEvent>().Event +=
                    () =>
                    {
						monitorRoom.setCameraFilterEnabled(false);
                    };
			}

            endAction(isSuccess);

            return null;
        }
    }
}
