/*
 * Flips the enabled flag of a target Behaviour and skips a missing target silently. The work
 * finishes inside the call, because the method returns null rather than iterating.
 */
using System.Collections;
using UnityEngine;

namespace Shared.Action
{
    public class ToggleEnabled : ActionBehavior
    {
        [SerializeField]
        ActionTarget _behavior = ActionTarget.Create<Behaviour>();

        protected override IEnumerator updateAction()
        {
            Behaviour behavior = _behavior.getObject<Behaviour>(this);

            if (behavior != null)
                behavior.enabled = !behavior.enabled;

            return null;
        }
    }
}
