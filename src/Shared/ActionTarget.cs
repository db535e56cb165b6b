/*
 * Holds or names a Unity object for an action. An object set directly or in the inspector is used
 * as it is; otherwise the name is looked up in the nearest ActionRoot on the action or its
 * parents.
 */
using System;
using UnityEngine;

namespace Shared
{
    [System.Serializable]
    public class ActionTarget : PropertyAttribute
    {
        [SerializeField]
        UnityEngine.Object _object = default(UnityEngine.Object);
        [SerializeField]
        string _name = default(string);

        ActionTarget()
        {
        }

        public static ActionTarget Create<T>()
        {
            return new ActionTarget();
        }

        public T getObject<T>(ActionBehavior action) where T : UnityEngine.Object
        {
            // The lookup happens only while no object is held. A found object is kept in _object,
            // so later calls skip the name, while a failed lookup is tried again on the next call.
            if (_object == null && action != null && !string.IsNullOrEmpty(_name))
            {
                ActionRoot actionRoot = action.GetComponentInParent<ActionRoot>();
                if (actionRoot != null)
                {
                    _object = actionRoot.getObject(_name);
                }
            }

            // An object of another type gives null.
            return _object as T;
        }

        public void setObject(UnityEngine.Object o)
        {
            _object = o;
        }
    }
}
