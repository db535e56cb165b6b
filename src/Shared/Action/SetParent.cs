/*
 * Moves one GameObject under another, both resolved through ActionTargets. The action reports
 * failure only when the child is missing.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class SetParent : ActionBehavior
    {
        [SerializeField]
        ActionTarget _parent = ActionTarget.Create<GameObject>();
        [SerializeField]
        ActionTarget _child = ActionTarget.Create<GameObject>();

        public GameObject Parent
        {
            get { return _parent.getObject<GameObject>(this); }
            set { _parent.setObject(value); }
        }

        public GameObject Child
        {
            get { return _child.getObject<GameObject>(this); }
            set { _child.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            GameObject child = Child;
            GameObject parent = Parent;
            if (child != null)
            {
                didSucceed = true;
                // A missing parent leaves this null, so the child is moved to the scene root
                // instead of the action failing.
                Transform transform = null;
                if (parent != null)
                {
                    transform = parent.transform;
                }
                // Assigning transform.parent keeps the child's world position, rotation and scale;
                // its local values change to match.
                child.transform.parent = transform;
            }

            endAction(didSucceed);

            return null;
        }
    }
}
