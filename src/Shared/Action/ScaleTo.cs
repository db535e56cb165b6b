/*
 * Tweens a transform's scale to a fixed value, either as its local scale or, by default, as a
 * scale taken free of its parent.
 */
using UnityEngine;

namespace Shared.Action 
{
    public class ScaleTo : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector3 _scale;

        [SerializeField]
        private bool _isLocal;

        #endregion

        #region Getters & Setters

        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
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
            if(_isLocal)
            {
                start = targetTransform.localScale;
            }
            else
            {
                Transform parent = targetTransform.parent;
                if(parent == null)
                {
                    start = targetTransform.localScale;
                }
                else
                {
                    // Setting parent keeps the world transform, so while the transform is detached
                    // its localScale reads its overall scale. Reattaching keeps that world scale
                    // and adjusts the local scale to match.
                    targetTransform.parent = null;
                    start = targetTransform.localScale;
                    targetTransform.parent = parent;
                }
            }
            end = _scale;
            return true;
        }

        /// <summary>
        /// Writes in the same space getEndVectors read from. With a parent and IsLocal false, the
        /// value is set while detached, so after reattaching a parent scaled by 2 turns a value of
        /// 4 into a local scale of 2.
        /// </summary>
        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            Transform parent = targetTransform.parent;
            if (_isLocal || parent == null)
            {
                targetTransform.localScale = value;
            }
            else
            {
                targetTransform.parent = null;
                targetTransform.localScale = value;
                targetTransform.parent = parent;
            }
        }

        #endregion
    }
}
