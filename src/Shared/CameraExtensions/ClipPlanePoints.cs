/*
 * Holds the four corner positions of a camera clip plane.
 */
using UnityEngine;

namespace Shared.CameraExtensions
{
	public struct ClipPlanePoints
	{
		public Vector3 UpperLeft;
		public Vector3 UpperRight;
		public Vector3 LowerLeft;
		public Vector3 LowerRight;
	} 


}
