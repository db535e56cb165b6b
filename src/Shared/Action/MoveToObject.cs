/*
 * Tweens a transform's world position to another GameObject's position through the
 * VectorTweenAction base.
 */
using System;
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class MoveToObject : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private ActionTarget _object = ActionTarget.Create<GameObject>();

        /// <summary>
        /// Holds the target object's position from the first successful lookup. Once it is set,
        /// later calls reuse it and no longer read the object, so a moving object is not followed.
        /// </summary>
        private Vector3? _endPosition;

        #endregion

        #region Getters & Setters

        public GameObject Object
        {
            get { return _object.getObject<GameObject>(this); }
            set { _object.setObject(value); }
        }

        #endregion

        #region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            bool didSucceed = false;
            start = targetTransform.position;
            if(!_endPosition.HasValue)
            {
                GameObject targetObject = Object;
                // With no object to move to, false is returned and end is left as the caller
                // passed it.
                if(targetObject != null)
                {
                    end = targetObject.transform.position;
                    _endPosition = end;
                    didSucceed = true;
                }   
            }
            else
            {
                end = _endPosition.Value;
                didSucceed = true;
            }
            return didSucceed;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            targetTransform.position = value;
        }

        #endregion
    }
}
