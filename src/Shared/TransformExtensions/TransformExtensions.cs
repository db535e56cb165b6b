/*
 * Transform helpers: one resets local position, rotation and scale to zero, identity and one; the
 * other builds a slash-separated name path from the root down.
 */
using UnityEngine;
using System.Text;

namespace Shared.TransformExtensions
{
	public static class TransformExtensions
	{
		public static void ResetLocalTransform(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		public static string GetPath(this Transform transform)
		{
			var path = new StringBuilder("/" + transform.name);
        	var ancestor = transform.parent;
        	while (ancestor != null)
        	{
            	// Each ancestor is inserted at the front, so a hand under an arm under a root
            	// gives "/Root/Arm/Hand".
            	path.Insert(0, "/" + ancestor.name);
            	ancestor = ancestor.parent;
        	}
        	return path.ToString();
		}
	}
}
