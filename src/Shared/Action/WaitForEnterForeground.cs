/*
 * Subscribes to a UiObject's OnEnterForeground and ends successfully when that event fires.
 * Without a configured target, it listens to the UiManager's top object at the time of the run.
 * The handler unsubscribes itself before ending, and cancelling removes the subscription from the
 * configured target.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class WaitForEnterForeground : ActionBehavior
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<UiObject>();

        public UiObject Target
        {
            get { return _target.getObject<UiObject>(this); }
            set { _target.setObject(value); }
        }

        protected override void onCancelAction()
        {
            UiObject target = Target;

            if (target != null)
                target.OnEnterForeground -= onEnterForeground;
        }
        
        protected override IEnumerator updateAction()
        {
            UiObject target = Target;

            if (target == null)
                target = SingletonBehavior<UiManager>.Instance.getTopObject();

            if (target != null)
                target.OnEnterForeground += onEnterForeground;

            // The iterator yields only once; completion comes from the event handler, not from
            // this method.
            yield return null;
        }

        void onEnterForeground(UiObject uiObject)
        {
            uiObject.OnEnterForeground -= onEnterForeground;
            endAction(true);
        }
    }
}
