/*
 * Runs the enumerator made by the Coroutine factory to completion, passing each value it yields
 * through as this action's own, then ends successfully. Without a factory it ends successfully at
 * once.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Shared.Action
{
    public class StartCoroutine : ActionBehavior
    {
        public Func<IEnumerator> Coroutine { get; set; }

        protected override IEnumerator updateAction()
        {
            if (Coroutine != null)
            {
                IEnumerator coroutine = Coroutine.Invoke();
                while (coroutine.MoveNext())
                    yield return coroutine.Current;
            }

            endAction(true);
        }
    }
}
