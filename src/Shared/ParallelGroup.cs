/*
 * Runs all direct child actions together and ends a loop only when every one is done, failing the
 * loop if any child failed.
 */
using System.CodeDom;
using System.Collections;
using UnityEngine;

namespace Shared
{
    public class ParallelGroup : ActionGroup
    {
        #region ActionBehavior

        protected override IEnumerator updateActions()
        {
            // Loop until all actions are done
            int actionCount = 0;
            int doneCount = 0;
            // With no child actions both counts are zero, so the loop ends on its first pass
            // without yielding.
            while (true)
            {
                // Continuously update all children until all are done
                actionCount = 0;
                doneCount = 0;
                // beginAction is called on every child each frame. It does nothing for running,
                // finished or inactive actions. A child activated later, for example by
                // triggerNextAction, starts then and holds the group until it finishes.
                foreach (Transform child in transform)
                {
                    var childAction = child.GetComponent<ActionBehavior>();
                    if (childAction != null)
                    {
                        actionCount += 1;
                        childAction.beginAction();
                        if (childAction.IsDone)
                        {
                            doneCount += 1;
                        }
                    }
                }

                // Wait until all actions are done
                if (doneCount == actionCount)
                {
                    break;
                }

                // Update our actions again next frame
                yield return null;
            }

            // Check for failures
            bool didSucceed = true;
            foreach (Transform child in transform)
            {
                var childAction = child.GetComponent<ActionBehavior>();
                if (childAction != null)
                {
                    if (!childAction.DidSucceed)
                    {
                        didSucceed = false;
                        break;
                    }
                }
            }

            // End action
            endGroupAction(didSucceed);
        }

        #endregion
    }
}
