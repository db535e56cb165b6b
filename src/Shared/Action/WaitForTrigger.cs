/*
 * Waits until a matching collider enters or leaves a trigger, as the subclass chooses through
 * getIsTriggerEnter. It adds a WaitForTriggerDelegate to the collider's GameObject, where Unity
 * delivers trigger messages, and polls that helper once per frame. The helper is destroyed when
 * the wait ends or is cancelled, and forceTrigger ends the wait by hand.
 */
using System.Collections;
using UnityEngine;

namespace Shared.Action
{
    public abstract class WaitForTrigger : ActionBehavior
    {
        [SerializeField]
        ActionTarget _trigger = ActionTarget.Create<Collider>();

        WaitForTriggerDelegate _actionDelegate;

        public override void Start()
        {
            base.Start();
        }

        protected override void onCancelAction()
        {
            if (_actionDelegate != null)
                Destroy(_actionDelegate);
        }

        [ContextMenu("Force Trigger")]
        public void forceTrigger()
        {
            if (_actionDelegate != null)
                _actionDelegate.forceTrigger();
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            Collider trigger = _trigger.getObject<Collider>(this);

            if (trigger != null)
            {
                // Removes a helper left by an earlier run, so only one listens at a time.
                Destroy(_actionDelegate);
                _actionDelegate = trigger.gameObject.AddComponent<WaitForTriggerDelegate>();
                _actionDelegate.init(getIsTriggerEnter());

                while (_actionDelegate != null && !_actionDelegate.DidTrigger)
                    yield return null;

                Destroy(_actionDelegate);
                didSucceed = true;                
            }

            endAction(didSucceed);
        }

        protected abstract bool getIsTriggerEnter();
    }
}
