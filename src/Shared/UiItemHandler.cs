using UnityEngine;

namespace Shared
{
	/// <summary>
	/// Abstract class that all the GameObjects which have a sprite & tk2dUiItem must inherit
	/// in order to handle the UiItem events: OnDown, OnUp, OnClick etc.
	/// </summary>
	public abstract class UiItemHandler : MonoBehaviour
	{
		/// <summary>
		/// UiItem calls these only while enabled, before its matching event listeners.
		/// </summary>
		public abstract void onDown (UiItem item);
		public abstract void onUp (UiItem item);
		public abstract void onClick (UiItem item);
		public abstract void onRelease (UiItem item);
	}
}
