/*
 * Tweens a transform's world position by a fixed offset. The VectorTweenAction base drives the
 * run, and this class supplies the start and end points and writes each value back. The class can
 * be pooled, and leaving the pool returns its settings to defaults.
 */
using UnityEngine;

namespace Shared.Action
{
    public sealed class MoveBy : VectorTweenAction, IActionPoolObject
	{
        #region Fields

        [SerializeField]
        private Vector3 _offset;

        #endregion

        #region Getters & Setters

        public Vector3 Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        #endregion

        #region IActionPoolObject

		/// <summary>
		/// Clears the offset, duration, target and component mask so that a pooled instance keeps
		/// nothing from its previous use.
		/// </summary>
		public void onRemoveFromPool ()
		{
            _offset = Vector3.zero;
            base.Duration = 0.0f;
            base.Target = null;
            base.VectorComponents = VectorTweenComponent.All;
		}
		
		#endregion
	
		#region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            // The start is read when the base asks for it, so an offset of (0, 2, 0) applied at
            // (1, 1, 0) ends at (1, 3, 0).
            start = targetTransform.position;
            end = start + _offset;
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            targetTransform.position = value;
        }

        #endregion
    }
}
