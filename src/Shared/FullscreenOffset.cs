/*
 * Sets the required tk2dCameraAnchor's pixel offset to the current screen size times a per-axis
 * factor, on Awake and in the editor as well. Screen size comes from the tk2dCamera extents in
 * units, converted with its orthographic pixels per meter; for example, 10 by 6 units at 100
 * pixels per meter with _offset (0.5, 0) gives an offset of (500, 0).
 */
using UnityEngine;

namespace Shared
{
	[RequireComponent(typeof(tk2dCameraAnchor))]
	[ExecuteInEditMode]
	public class FullscreenOffset : MonoBehaviour
	{
		[SerializeField] private Vector2 _offset = Vector2.one;

		public void Awake()
		{
			updateOffset();
		}

		private void updateOffset()
		{
			var anchor = GetComponent<tk2dCameraAnchor>();

			if (anchor != null)
			{
				var screenSize = getScreenSizeInUnityUnits();
				var orthographicPixelsPerMeter = tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter;
				
				var screenSizeInPixels = screenSize * orthographicPixelsPerMeter;
				screenSizeInPixels.x *= _offset.x;
				screenSizeInPixels.y *= _offset.y;

				anchor.AnchorOffsetPixels = screenSizeInPixels;
				anchor.ForceUpdateTransform();
			}
		}

		private Vector2 getScreenSizeInUnityUnits()
		{
			var screenExtents = tk2dCamera.Instance.ScreenExtents;
			var screenSize = screenExtents.max - screenExtents.min;
			return screenSize;
		}
	}
}
