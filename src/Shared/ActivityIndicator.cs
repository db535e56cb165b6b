/*
 * Shows a native activity indicator and ties its lifetime to this Unity component. Start creates
 * it at this object's screen position, given as fractions of the screen size. OnEnable and
 * OnDisable show and hide it, and OnDestroy deletes it. A color set before Start is held and
 * applied once the native handle exists.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Shared {
    public class ActivityIndicator : MonoBehaviour {
        [DllImport("shared")]
        private static extern IntPtr Shared_ActivityIndicator_New(float x, float y);

        [DllImport("shared")]
        private static extern void Shared_ActivityIndicator_Delete(IntPtr indicatorHandle);

        [DllImport("shared")]
        private static extern void Shared_ActivityIndicator_Show(IntPtr indicatorHandle);

        [DllImport("shared")]
        private static extern void Shared_ActivityIndicator_Hide(IntPtr indicatorHandle);

        [DllImport("shared")]
        private static extern void Shared_ActivityIndicator_SetColor(IntPtr indicatorHandle, float red, float green, float blue);

        /// <summary>
        /// Zero until Start creates the indicator and again after OnDestroy; every native call
        /// checks it first.
        /// </summary>
        private IntPtr _nativeHandle;
        private Color? _color;
        
        public void Start() {
            Vector2 position = getPositionInPercentages();
            _nativeHandle = Shared_ActivityIndicator_New(position.x, position.y);

            if (_color != null) {
                setColor(_color.Value);
            }
        }

        public void OnDestroy() {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_ActivityIndicator_Delete(_nativeHandle);
                _nativeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so on the first enable the handle is still zero and
        /// no Show call is made from here.
        /// </summary>
        public void OnEnable() {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_ActivityIndicator_Show(_nativeHandle);
            }
        }

        public void OnDisable() {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_ActivityIndicator_Hide(_nativeHandle);
            }
        }

        /// <summary>
        /// Worked example: on a 1000x500 screen, a point that projects to screen (250, 100) gives
        /// (0.25, 0.2).
        /// </summary>
        private Vector2 getPositionInPercentages() {
            Camera camera = tk2dCamera.Instance.GetComponent<Camera>();
            Vector3 screenPoint = camera.WorldToScreenPoint(transform.position);

            return new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height);
        }

        public void setColor(float red, float green, float blue) {
            setColor(new Color(red, green, blue));
        }

        /// <summary>
        /// Before Start the color is only stored in _color; Start then applies it through this same
        /// method, which now reaches the native branch.
        /// </summary>
        public void setColor(Color color) {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_ActivityIndicator_SetColor(_nativeHandle, color.r, color.g, color.b);
            } else {
                _color = color;
            }
        }
    }
}
