/*
 * Activates the GameObject that an ActionTarget resolves to; a target that resolves to nothing is
 * skipped.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class EnableGameObject : ActionBehavior
    {
        [SerializeField]
        ActionTarget _object = ActionTarget.Create<GameObject>();

        public GameObject Object
        {
            get { return _object.getObject<GameObject>(this); }
            set { _object.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            GameObject go = _object.getObject<GameObject>(this);
            if (go != null)
            {
                // SetActive(true) sets only this object's own flag, so it shows in the hierarchy
                // only if every parent is active too.
                go.SetActive(true);
            }

            return null;
        }
    }
}
