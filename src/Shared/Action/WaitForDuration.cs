/*
 * Every timed hook succeeds without side effects, so the action carries only its Duration. Leaving
 * the pool zeroes Duration, so a reused instance keeps no earlier value.
 */
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public sealed class WaitForDuration : TimedAction, IActionPoolObject
    {
        public void onRemoveFromPool()
        {
            Duration = 0;
        }

        public override bool beginTimedAction()
        {
            return true;
        }

        public override bool updateTimedAction(float time)
        {
            return true;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
