/*
 * Destroys the Unity object that an ActionTarget resolves to, at once, when the action runs.
 */
using UnityEngine;
using System.Collections;
using Shared;

namespace Shared.Action
{
    public class DestroyObject : ActionBehavior
    {
        [SerializeField]
        ActionTarget _object = ActionTarget.Create<UnityEngine.Object>();

        public UnityEngine.Object Object
        {
            get { return _object.getObject<UnityEngine.Object>(this); }
            set { _object.setObject(value); }
        }

        protected override IEnumerator updateAction()
        {
            // DestroyImmediate removes the object during this call rather than at the end of the
            // frame, so later code in the same frame no longer finds it.
            DestroyImmediate(Object);

            return null;
        }
    }
}
