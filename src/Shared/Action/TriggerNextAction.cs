/*
 * Calls triggerNextAction on a target ActionGroup and ends at once. It fails only when no group is
 * resolved.
 */
using System.Collections;
using UnityEngine;

namespace Shared.Action
{
    public class TriggerNextAction : ActionBehavior
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<ActionGroup>();

        public ActionGroup Target
        {
            get { return _target.getObject<ActionGroup>(this); }
            set { _target.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            ActionGroup actionGroup = Target;

            if (actionGroup != null)
            {
                didSucceed = true;
                actionGroup.triggerNextAction();
            }

            endAction(didSucceed);
            return null;
        }
    }
}
