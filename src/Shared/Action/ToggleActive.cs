/*
 * Flips the active flag of the GameObject that an ActionTarget resolves to.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class ToggleActive : ActionBehavior
    {
        [SerializeField]
        ActionTarget _object = ActionTarget.Create<GameObject>();

        protected override IEnumerator updateAction()
        {
            GameObject go = _object.getObject<GameObject>(this);
            if (go != null)
            {
                // activeSelf is the object's own flag, so a child under an inactive parent is
                // still flipped from its own state.
                go.SetActive(!go.activeSelf);
            }

            return null;
        }
    }
}
