/*
 * Turns off the Collider that an ActionTarget resolves to and reports whether a collider was
 * found.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class DisableCollider : ActionBehavior
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<Collider>();

        public Collider Target
        {
            get { return _target.getObject<Collider>(this); }
            set { _target.setObject(value); }
        }

        /// <summary>
        /// As an iterator, the body runs on the first step taken. Success is true only when a
        /// collider resolved, and endAction receives that result before the single yield.
        /// </summary>
        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            Collider target = Target;
            if (target != null)
            {
                didSucceed = true;
                target.enabled = false;
            }

            endAction(didSucceed);

            yield return null;
        }
    }
}
