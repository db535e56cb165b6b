/*
 * Camera helpers that find the four corners of the near clip plane as if the camera sat at a given
 * position, and cast lines from a point to those corners and to that position. The second method
 * calls the first, so the corners follow the camera's orientation and field of view but are
 * centred on the passed point rather than on the camera. The caller gets the nearest hit distance.
 * With debugDraw in the editor, each cast line is drawn, and the one that gave the nearest hit is
 * shown in red.
 */
using UnityEngine;

namespace Shared.CameraExtensions
{
	public static class CameraExtensions
	{
		public static ClipPlanePoints ClipPlaneAtNear(this Camera camera, Vector3 pos)
		{
			var clipPlanePoints = new ClipPlanePoints();

			var transform = camera.transform;
	      	var halfFOV = (camera.fieldOfView / 2) * Mathf.Deg2Rad;
	      	var aspect = camera.aspect;
	      	var distance = camera.nearClipPlane;
	      	// Half the near plane's height, from the vertical field of view. Example: fieldOfView
	      	// 60 and nearClipPlane 0.3 give halfFOV 30°, height 0.3 × tan 30° ≈ 0.173 and, at
	      	// aspect 16/9, width ≈ 0.308.
	      	var height = distance * Mathf.Tan( halfFOV );
	      	var width = height * aspect;		
	      	// Each corner is pos offset by ± width along right, ± height along up and distance
	      	// along forward, so the rectangle lies one near-plane distance in front of pos.
	      	clipPlanePoints.LowerRight = pos + transform.right * width;
	      	clipPlanePoints.LowerRight -= transform.up * height;
	      	clipPlanePoints.LowerRight += transform.forward * distance;
						
	      	clipPlanePoints.LowerLeft = pos - transform.right * width;
	      	clipPlanePoints.LowerLeft -= transform.up * height;
	      	clipPlanePoints.LowerLeft += transform.forward * distance;
						
	      	clipPlanePoints.UpperRight = pos + transform.right * width;
	      	clipPlanePoints.UpperRight += transform.up * height;
	      	clipPlanePoints.UpperRight += transform.forward * distance;
						
	      	clipPlanePoints.UpperLeft = pos - transform.right * width;
	      	clipPlanePoints.UpperLeft += transform.up * height;
	      	clipPlanePoints.UpperLeft += transform.forward * distance;

	      	return clipPlanePoints;
		}

		/// <summary>
		/// Returns the shortest hit distance among five linecasts from the first point to the four
		/// near-plane corners around the second point and to the second point itself, or -1 if none
		/// hit. The default mask, Physics.DefaultRaycastLayers, skips layer 2.
		/// </summary>
		public static float CheckCameraPoints(this Camera camera, Vector3 from, Vector3 to, bool debugDraw=false, int layerMask=Physics.DefaultRaycastLayers)
		{
	      	// The value -1 marks "no hit yet". Each later cast accepts its hit when nothing is
	      	// recorded or when the hit is strictly closer.
	      	float actualDist = -1f;
			RaycastHit hit;
			ClipPlanePoints points = ClipPlaneAtNear(camera, to);
			Vector3 targetPosition = Vector3.zero;
			// cast five rays from the target to the camera
			if (Physics.Linecast(from, points.UpperLeft, out hit, layerMask))
			{
				actualDist = hit.distance;
				targetPosition = points.UpperLeft;
			}

			if (Physics.Linecast(from, points.LowerLeft, out hit, layerMask))
			{
				// With strict less-than, a tie keeps the earlier point in the order upper-left,
				// lower-left, upper-right, lower-right, centre. That point is the one drawn red.
				if (hit.distance < actualDist || actualDist == -1f)
				{
					actualDist = hit.distance;
					targetPosition = points.LowerLeft;
				}
			}

			if (Physics.Linecast(from, points.UpperRight, out hit, layerMask))
			{
				if (hit.distance < actualDist || actualDist == -1f)
				{
					actualDist = hit.distance;
					targetPosition = points.UpperRight;
				}
			}

			if (Physics.Linecast(from, points.LowerRight, out hit, layerMask))
			{
				if (hit.distance < actualDist || actualDist == -1f)
				{
					actualDist = hit.distance;
					targetPosition = points.LowerRight;
				}
			}

			if (Physics.Linecast(from, to, out hit, layerMask))
			{
				if (hit.distance < actualDist || actualDist == -1f)
				{
					actualDist = hit.distance;
					targetPosition = to;
				}
			}
			
			// Drawing happens only when debugDraw is set and the game runs inside the editor, and
			// it does not change the returned distance.
			if (debugDraw && Application.isEditor)
			{
				// A corner line is red only when its corner produced the nearest hit; otherwise it
				// is cyan.
				UnityEngine.Debug.DrawLine(from, points.UpperLeft, (actualDist != -1f && points.UpperLeft == targetPosition) ? Color.red : Color.cyan);
				UnityEngine.Debug.DrawLine(from, points.LowerLeft, (actualDist != -1f && points.LowerLeft == targetPosition) ? Color.red : Color.cyan);
				UnityEngine.Debug.DrawLine(from, points.UpperRight, (actualDist != -1f && points.UpperRight == targetPosition) ? Color.red : Color.cyan);
				UnityEngine.Debug.DrawLine(from, points.LowerRight, (actualDist != -1f && points.LowerRight == targetPosition) ? Color.red : Color.cyan);
				UnityEngine.Debug.DrawLine(points.UpperLeft, points.LowerLeft, Color.cyan);
				UnityEngine.Debug.DrawLine(points.LowerLeft, points.LowerRight, Color.cyan);
				UnityEngine.Debug.DrawLine(points.LowerRight, points.UpperRight, Color.cyan);
				UnityEngine.Debug.DrawLine(points.UpperRight, points.UpperLeft, Color.cyan);
				var direction = (to - from);
				var color = Color.cyan;
				if (actualDist != -1f)
				{
					if (targetPosition == to)
						color = Color.red;
					// The centre line is shortened to the nearest hit distance, whichever line
					// produced it. The blue segment then marks the part from that distance on to
					// the target.
					direction = direction.normalized * actualDist;
					UnityEngine.Debug.DrawLine(from + direction, to, Color.blue);
				}
				
				// With no hit, the full line from 'from' to 'to' is drawn cyan. With a hit, only
				// the part up to the hit distance is drawn, and it is red only when the centre
				// line was nearest.
				direction = from + direction;
				UnityEngine.Debug.DrawLine(from, direction, color);
			}


			return actualDist;
	    }
	}
}
