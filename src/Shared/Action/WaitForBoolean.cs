/*
 * Polls OnUpdate once per frame and ends successfully when it returns true or has no subscribers.
 * With several subscribers, only the last one's result counts.
 */
using System.Collections;
using UnityEngine;
using System;
using Shared;

namespace Shared.Action
{
    public class WaitForBoolean : ActionBehavior
    {
        public delegate bool Delegate();
        public event Delegate OnUpdate;

        protected override IEnumerator updateAction()
        {
            while (OnUpdate != null && !OnUpdate())
                yield return null;

            endAction(true);
        }
    }
}
