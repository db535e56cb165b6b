/*
 * Rotates a transform by adding fixed Euler angles to its world rotation, tweened through the
 * VectorTweenAction base.
 */
using UnityEngine;

namespace Shared.Action 
{
    public class RotateByEuler : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector3 _degrees;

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
            // eulerAngles reads back in the 0 to 360 range, so a start of 350 plus 30 degrees
            // gives an end of 380 rather than 20.
            start = targetTransform.eulerAngles;
            end = start + _degrees;
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            targetTransform.eulerAngles = value;
        }

        #endregion
    }
}
