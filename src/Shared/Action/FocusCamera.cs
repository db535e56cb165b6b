/*
 * Keeps a camera aimed at a fixed world point on every update of a timed action. The time argument
 * is not used, so the camera snaps to the point rather than turning gradually.
 */
using UnityEngine;

namespace Shared.Action
{
    public class FocusCamera : TimedAction
    {
        [SerializeField]
        Vector3 _position = default(Vector3);
        [SerializeField]
        ActionTarget _camera = ActionTarget.Create<Camera>();

        public Camera Camera
        {
            get { return _camera.getObject<Camera>(this); }
            set { _camera.setObject(value); }
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public override bool beginTimedAction()
        {
            return true;
        }
        
        public override bool updateTimedAction(float time)
        {
            bool didSucceed = false;
            Camera camera = Camera;
            if (camera != null)
            {
                didSucceed = true;
                // Vector3.up is the up hint for the turn. The method returns false when no camera
                // resolves, and that result goes back to whatever drives the timed action.
                camera.transform.LookAt(_position, Vector3.up);
            }

            return didSucceed;
        }
        
        public override bool endTimedAction()
        {
            return true;
        }
    }
}
