/*
 * Moves a transform's world position by a distance given as fractions of the tk2d camera's screen
 * extents, using the VectorTweenAction base.
 */
using UnityEngine;

namespace Shared.Action 
{
    public class MoveByScreenUnits : VectorTweenAction 
	{
        #region Fields

        [SerializeField]
        private Vector2 _screenUnits;

        #endregion

        #region Getters & Setters

        public Vector2 ScreenUnits
        {
            get { return _screenUnits; }
            set { _screenUnits = value; }
        }

        #endregion 

        #region VectorTweenAction

        protected override bool getEndVectors(Transform targetTransform, ref Vector3 start, ref Vector3 end)
        {
            Rect screenRect = tk2dCamera.Instance.ScreenExtents;
            Vector2 screenSize = screenRect.max - screenRect.min;
            // The Vector2 widens to a Vector3 with z = 0, so the move stays in x and y. With
            // extents 20 wide and units of (0.5, 0), the end is 10 world units to the right of the
            // start.
            Vector3 translate = _screenUnits;
            translate.x *= screenSize.x;
            translate.y *= screenSize.y;
            start = targetTransform.position;
            end = start + translate;
            return true;
        }

        protected override void setVector(Transform targetTransform, Vector3 value)
        {
            targetTransform.position = value;
        }

        #endregion
    }
}
