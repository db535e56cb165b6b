/*
 * Runs one child action, chosen by the index that the subclass returns from getSelectedIndex,
 * which receives the child count. Until that index names an existing child with an ActionBehavior,
 * the group rechecks once per frame. It then calls beginAction on the chosen child every frame
 * until the child reports IsDone, and ends the group with the child's success.
 */
using System.Collections;
using UnityEngine;
using Shared;

namespace Shared
{
    public abstract class SelectorGroup : ActionGroup
    {
        ActionBehavior getSelectedAction()
        {
            ActionBehavior selectedAction = null;
            int childCount = transform.childCount;

            if (childCount > 0)
            {
                int selectedIndex = getSelectedIndex(childCount);
                // Negative or too-large indexes select nothing. With 2 children, index 2 gives
                // null and the wait continues.
                if (selectedIndex < childCount && selectedIndex >= 0)
                    selectedAction = transform.GetChild(selectedIndex).GetComponent<ActionBehavior>();
            }

            return selectedAction;
        }

        protected override IEnumerator updateActions()
        {
            ActionBehavior selectedAction = getSelectedAction();

            while (selectedAction == null)
            {
                yield return null;
                selectedAction = getSelectedAction();
            }

            bool didSucceed = true;
            while (selectedAction != null)
            {
                selectedAction.beginAction();

                if (selectedAction.IsDone)
                {
                    didSucceed = selectedAction.DidSucceed;
                    break;
                }
                else
                {
                    yield return null;
                }
            }

            endGroupAction(didSucceed);
        }

        protected abstract int getSelectedIndex(int maxIndex);
    }
}
