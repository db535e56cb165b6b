/*
 * Tweens a transform's Euler angles to fixed values through the VectorTweenAction base, in world
 * space or, when the serialized local flag is set, relative to the parent.
 */
using UnityEngine;

namespace Shared.Action 
{
    public class RotateToEuler : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector3 _degrees;

        [SerializeField]
        private bool _isLocal;

        #endregion

        #region Getters & Setters

        public Vector3 Degrees
        {
            get { return _degrees; }
            set { _degrees = value; }
        }

        #endregion

        #region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            if(_isLocal)
            {
                start = targetTransform.localEulerAngles;
            }
            else
            {
                start = targetTransform.eulerAngles;
            }
            // The end is absolute and applies in the same space as the start. The local flag has
            // no property in this class, so it is set through the serialized field.
            end = _degrees;
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            if(_isLocal)
            {
                targetTransform.localEulerAngles = value;
            }
            else
            {
                targetTransform.eulerAngles = value;
            }
        }

        #endregion
    }
}
