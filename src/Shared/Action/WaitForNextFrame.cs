/*
 * Yields null once, which in a Unity coroutine waits one frame, then ends successfully.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class WaitForNextFrame : ActionBehavior
    {
        protected override IEnumerator updateAction()
        {
            yield return null;
            endAction(true);
        }
    }
}
