/*
 * Marker component whose objects UiTranslateTransition shifts back so they stay in place.
 */
using UnityEngine;

namespace Shared
{
	public class UiFixedObject : MonoBehaviour
	{
		public UiFixedObject()
		{
		}
	}
}
