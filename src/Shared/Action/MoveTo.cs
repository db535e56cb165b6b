/*
 * Tweens a transform to a fixed position through the VectorTweenAction base, either in world space
 * or, when IsLocal is set, relative to its parent.
 */
using UnityEngine;

namespace Shared.Action
{
    public class MoveTo : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector3 _position;

        [SerializeField]
        private bool _isLocal;

        #endregion

        #region Getters & Setters

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public bool IsLocal
        {
            get { return _isLocal; }
            set { _isLocal = value; }
        }

        #endregion

        #region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            // The start and end must be in the same space, so the flag picks which position is
            // read here, and setVector writes back to the matching one.
            if (_isLocal)
            {
                start = targetTransform.localPosition;
            }
            else
            {
                start = targetTransform.position;
            }
            // The end is absolute: the configured position is used exactly as given, whatever the
            // start was.
            end = _position;
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            if (_isLocal)
            {
                targetTransform.localPosition = value;
            }
            else
            {
                targetTransform.position = value;
            }
        }

        #endregion
    }
}
