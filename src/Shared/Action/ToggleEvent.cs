/*
 * Waits, checking once per frame, until toggle has been called, then clears the flag and ends
 * successfully. A toggle made before the action runs makes it end on its first step.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class ToggleEvent : ActionBehavior
    {
        bool _isToggled;

        public void toggle()
        {
            _isToggled = true;
        }

        protected override IEnumerator updateAction()
        {
            while (!_isToggled)
                yield return null;

            _isToggled = false;
            endAction(true);
        }
    }
}
