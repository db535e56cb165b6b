/*
 * Destroys its own game object on Awake when UiManager already reports a UI camera.
 */
using UnityEngine;

namespace Shared
{
	public class UiCamera : MonoBehaviour
	{
		public UiCamera()
		{
		}

		public void Awake()
		{
			if (SingletonBehavior<UiManager>.Instance.getUiCamera() != null)
			{
				Object.Destroy(gameObject);
			}
		}
	}
}
