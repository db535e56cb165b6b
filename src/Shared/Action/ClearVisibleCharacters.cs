/*
 * Hides all text under a target GameObject by setting maxVisibleCharacters to zero on every
 * TextMeshPro in its hierarchy, then ends at once. It fails only when the target is missing.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace Shared.Action
{
    public class ClearVisibleCharacters : ActionBehavior
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<GameObject>();

        public GameObject Target
        {
            get { return _target.getObject<GameObject>(this); }
            set { _target.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            GameObject target = Target;

            if (target != null)
            {
                didSucceed = true;

                // Passing true includes inactive children, so text that is enabled later also
                // starts hidden.
                TextMeshPro[] textMeshes = target.GetComponentsInChildren<TextMeshPro>(true);
                foreach (TextMeshPro textMesh in textMeshes)
                    textMesh.maxVisibleCharacters = 0;
            }

            endAction(didSucceed);

            return null;
        }
    }
}
