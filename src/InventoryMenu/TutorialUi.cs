/*
 * Tutorial overlay that lifts the tile passed to init in front of itself. Start saves the tile's
 * position and moves it to 1 unit less z than the overlay. When a screen pushed on top returns
 * control here, the tile is put back and the overlay pops itself. init must run before Start for
 * the tile to be lifted.
 */
using UnityEngine;
using Shared;

using InventoryMenu;

namespace InventoryMenu
{
    public class TutorialUi : UiObject
    {
		private Item _item;
		private Vector3 _itemPosition;

        public override void Start()
        {
            base.Start();

			if (_item != null)
			{
				Vector3 position = _item.transform.position;
				_itemPosition = position;
				position.z = transform.position.z - 1f;
				_item.transform.position = position;
			}
        }

		public void init(Item item)
		{
			_item = item;
		}

		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			if (fromBackground)
			{
				if (_item != null)
				{
					_item.transform.position = _itemPosition;
				}
				// Popping here means the overlay closes as soon as anything shown over it is
				// dismissed.
				SingletonBehavior<UiManager>.Instance.popObject(false);
			}
		}
    }
}
