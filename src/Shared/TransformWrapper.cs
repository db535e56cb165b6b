using UnityEngine;

namespace Shared
{
	/// <summary>
	/// Saves a transform's parent and local position, rotation and scale, and puts back the chosen
	/// parts later.
	/// </summary>
	public class TransformWrapper
	{
		private Transform _transform;
		private Transform _parent;
		private Vector3 _localPosition;
		private Quaternion _localRotation;
		private Vector3 _localScale;

		public TransformWrapper(Transform transform)
		{
			_transform = transform;
		}

		public void saveTransform()
		{
			_parent = _transform.parent;
			_localPosition = _transform.localPosition;
			_localRotation = _transform.localRotation;
			_localScale = _transform.localScale;
		}

		/// <summary>
		/// The parent is restored first, so the local values are put back relative to it.
		/// </summary>
		public void loadTransform(bool shouldLoadParent = true, bool shouldLoadPosition = true, bool shouldLoadRotation = true, bool shouldLoadScale = true)
		{
			if (shouldLoadParent)
				_transform.parent = _parent;
			if (shouldLoadPosition)
				_transform.localPosition = _localPosition;
			if (shouldLoadRotation)
				_transform.localRotation = _localRotation;
			if (shouldLoadScale)
				_transform.localScale = _localScale;
		}
	}
}
