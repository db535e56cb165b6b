/*
 * Runs the group's child actions one after another in sibling order. updateActions asks
 * getNextAction for the action to run and begins it. It moves on in the same frame when that
 * action has finished, or waits a frame when it has not. The first failure ends the group as
 * failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shared
{
    public class SequenceGroupBase : ActionGroup
    {
        /// <summary>
        /// Keeps pointing at the action in progress across frames; resetAction clears it, so the
        /// next run starts from the first child.
        /// </summary>
        ActionBehavior _currentAction;

        public ActionBehavior CurrentAction
        {
            get { return _currentAction; }
        }

        ActionBehavior getNextAction(ActionBehavior currentAction)
        { 
            ActionBehavior nextAction = null;

            // A destroyed group compares equal to null, so no further action is returned and
            // updateActions stops.
            if (this != null)
            {
                if (currentAction == null)
                {
                    // Find the first child action.
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        Transform child = transform.GetChild(i);
                        
                        nextAction = child.GetComponent<ActionBehavior>();
                        if (nextAction != null)
                        {
                            break;
                        }
                    }

                    if (nextAction != null)
                    {
                        // The recursive call hands back the same action while it is not done; a
                        // child that reports done already is passed over for the next one.
                        nextAction = getNextAction(nextAction);
                    }
                }
                else if (currentAction.IsDone)
                {
                    // Find the next child action after the current action.
                    for (int i = currentAction.transform.GetSiblingIndex() + 1; i < transform.childCount; i++)
                    {
                        // Children without an ActionBehavior are passed over. For example, with
                        // children A (done), B (none) and C, and A current, C is chosen and then
                        // checked again by the recursive call.
                        nextAction = transform.GetChild(i).GetComponent<ActionBehavior>();
                        if (nextAction != null)
                        {
                            break;
                        }
                    }

                    if (nextAction != null)
                    {
                        nextAction = getNextAction(nextAction);
                    }
                }
                else
                {
                    // The current action is still running.
                    nextAction = currentAction;
                }
            }

            return nextAction;
        }

        public override void resetAction()
        {
            base.resetAction();

            _currentAction = null;
        }

        protected override IEnumerator updateActions()
        {
            bool didSucceed = true;

            // getNextAction hands back an action that is still running, so beginAction runs on it
            // again once per frame until it reports done.
            while((_currentAction = getNextAction(_currentAction)) != null)
            {
                _currentAction.beginAction();
                // An action destroyed during beginAction compares equal to null, and the group
                // ends as failed.
                if (_currentAction == null)
                {
                    didSucceed = false;
                    break;
                }
                else if (_currentAction.IsDone)
                {
                    // A finished action that failed breaks the loop, so endGroupAction receives
                    // false; a successful one is followed in the same frame.
                    if (!_currentAction.DidSucceed)
                    {
                        didSucceed = false;
                        break;
                    }
                }
                else
                {
                    yield return null;
                }   
            }

            endGroupAction(didSucceed);
        }
    }
}
