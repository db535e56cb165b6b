/*
 * Raises Event on every run and raises CallOnceEvent only on the next run, then drops
 * CallOnceEvent's subscribers. Both events are cleared when the action leaves the pool or is
 * destroyed, so a reused instance calls no earlier subscribers.
 */
using System.Collections;
using UnityEngine;

namespace Shared.Action
{
    public sealed class TriggerEvent : ActionBehavior, IActionPoolObject
    {
        public delegate void ActionDelegate();
        public event ActionDelegate Event;
        public event ActionDelegate CallOnceEvent;

        public void onRemoveFromPool()
        {
            clearDelegates();
        }

        protected override void onDestroyAction()
        {
            clearDelegates();
        }

        void clearDelegates()
        {
            Event = null;
            CallOnceEvent = null;
        }

        protected override IEnumerator updateAction()
        {
            if (Event != null)
                Event();

            if (CallOnceEvent != null)
            {
                CallOnceEvent();
                // Clearing after the call also drops any handler added to CallOnceEvent while it
                // was being raised.
                CallOnceEvent = null;
            }

            return null;
        }
    }
}
