using UnityEngine;
using System;

namespace Shared
{
	/// <summary>
	/// Helper class to handle a sprite/tk2dUIItem of a 2D UI that acts like a button.
	/// Contains functions to handle touch events like OnDown, OnUp and OnClick
	/// (single press  versus press & hold).
	/// </summary>
	[Serializable]
	public class UiItem
	{
		/// <summary>
		/// Does the item will be used so that it captures all touches.
		/// </summary>
		[SerializeField]
		private bool _willCaptureTouches = true;

		/// <summary>
		/// Is this item selectable at the moment.
		/// This is different from the _willCaptureTouches field, because
		/// the _isEnabled can be changed between TRUE & FALSE.
		/// </summary>
		[SerializeField]
		private bool _isEnabled = true;

		[SerializeField]
		private tk2dUIItem _tk2dUiItem = null;

		private UiItemHandler _itemHandler;
		
		/// <summary>
		/// Set only by a down received while enabled; onUp forwards nothing without it, so an up
		/// after a disabled down is dropped.
		/// </summary>
		private bool _didClickDown;

		public UiItem () {}
		
		
		public UiItem (tk2dUIItem uiItem) {
			
			_tk2dUiItem = uiItem;
		}


		public delegate void UiItemDelegate (UiItem uiItem);
		public event UiItemDelegate OnClickEvent;
		public event UiItemDelegate OnDownEvent;
		public event UiItemDelegate OnUpEvent;
		public event UiItemDelegate OnReleaseEvent;
		
		public tk2dUIItem Tk2dUiItem {
			
			get {return _tk2dUiItem;}
		}
		
		public bool IsEnabled {
			
			set {
				
				_isEnabled = value;
			}
			get {
				
				return _isEnabled;
			}
		}


		/// <summary>
		/// Call once before use; each call adds another subscription to the tk2dUIItem events.
		/// </summary>
		public void init ()
		{
			Debug.Assert (_tk2dUiItem != null, string.Empty);
			
			_tk2dUiItem.OnClick +=onClick;
			_tk2dUiItem.OnDown  +=onDown;
			_tk2dUiItem.OnUp    +=onUp;
			_tk2dUiItem.OnRelease+=onRelease;
			
			// May be null; then only the events fire.
			_itemHandler = _tk2dUiItem.GetComponent <UiItemHandler> ();
		}


		public void uninit ()
		{
			_tk2dUiItem.OnClick -= onClick;
			_tk2dUiItem.OnDown  -= onDown;
			_tk2dUiItem.OnUp    -= onUp;
			_tk2dUiItem.OnRelease-=onRelease;
			
			// Outside listeners are dropped too and must subscribe again after another init.
			OnClickEvent = null;
			OnDownEvent = null;
			OnUpEvent = null;
			OnReleaseEvent = null;
		}


		private void onDown ()
		{	
			if (_isEnabled) {

				_didClickDown = true;
				
				if (_itemHandler != null) {
					
					_itemHandler.onDown (this);
				}
				
				if (OnDownEvent != null) {
					
					OnDownEvent (this);
				}
			}
		}


		private void onUp ()
		{
			if (_isEnabled  &&  _didClickDown) {
				
				if (_itemHandler != null) {
					
					_itemHandler.onUp (this);
				}
				
				if (OnUpEvent != null) {

					OnUpEvent (this);
				}

				// Cleared after listeners run, so a repeated up without a new down is ignored; if
				// disabled before the up, it stays set.
				_didClickDown = false;
			}
		}

		private void onClick ()
		{
			if (_isEnabled) {
				
				if (_itemHandler != null) {
					
					_itemHandler.onClick (this);
				}
				
				if (OnClickEvent != null) {
					
					OnClickEvent (this);
				}
			}
		}


		private void onRelease ()
		{
			if (_isEnabled) {
			
				if (_itemHandler != null) {
					
					_itemHandler.onRelease (this);
				}
				
				if (OnReleaseEvent != null) {
					
					OnReleaseEvent (this);
				}
			}
		}
		
		
		public bool getWillCaptureTouches ()
		{
			return _willCaptureTouches;
		}
	}
}
