/*
 * Tweens a transform's local scale to its current scale multiplied component by component by a
 * factor, through the VectorTweenAction base.
 */
using UnityEngine;

namespace Shared.Action 
{
    public class ScaleBy : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector3 _scale = new Vector3(1.0f, 1.0f, 1.0f);

        #endregion

        #region Getters & Setters

        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        #endregion

        #region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            start = targetTransform.localScale;
            // Example: a local scale of (2, 2, 2) with a factor of (0.5, 1, 3) ends at (1, 2, 6).
            // The default factor of one leaves the scale unchanged.
            end = start;
            end[0] *= _scale[0];
            end[1] *= _scale[1];
            end[2] *= _scale[2];
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            targetTransform.localScale = value;
        }

        #endregion
    }
}
