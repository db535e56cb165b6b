/*
 * Inventory screen that lays out a grid of Item tiles for one of two sections: information (3 rows
 * of 6) or chronicles (2 rows of 5). Each slot is filled from a fixed, ordered key list matched
 * against the player's items. Switching section rebuilds the grid, and the family tree button is
 * shown only in the chronicles section. A fresh entry pauses the current scene and pushes a sound
 * group, and a matching fresh exit resumes the scene and pops the group. If ForcedOpenItemKey is
 * set when Start runs, a tutorial room is loaded that highlights the first active tile.
 */
using System.Collections.Generic;
using UnityEngine;
using Shared;
using Shared.GameObjectExtensions;

using InventoryMenu;

namespace InventoryMenu
{
	public class InventoryMenuUi : UiObject
	{
		[SerializeField] private UiItem _backButton = null;
		[SerializeField] private UiItem _informationButton = null;
		[SerializeField] private UiItem _chroniclesButton = null;
		[SerializeField] private UiItem _familyTreeButton = null;

		[SerializeField] private GameObject _itemPrefab = null;
		[SerializeField] private GameObject _itemContainer = null;
		
		/// <summary>
		/// Rebuilt by initItems on every section switch; tiles are stored in row-major order,
		/// matching the ordered key lists.
		/// </summary>
		private List<Item> _items = null;
		/// <summary>
		/// Layout origin captured in Start and restored before each rebuild, so the centring shift
		/// in initItems does not accumulate.
		/// </summary>
		private Vector3 _itemContainerPosition;

		/// <summary>
		/// Read once: handleForcedOpenItem clears it as soon as it triggers the tutorial.
		/// </summary>
		public static string ForcedOpenItemKey { get; set; }

		public GameObject ItemContainer { get { return _itemContainer; } }

		public override void Start()
		{
			base.Start();

			_itemContainerPosition = _itemContainer.transform.localPosition;

			initUiItem(_backButton);
			_backButton.OnClickEvent += onClickBackButton;

			initUiItem(_informationButton);
			_informationButton.OnClickEvent += onClickInformationButton;

			initUiItem(_chroniclesButton);
			_chroniclesButton.OnClickEvent += onClickChroniclesButton;

			initUiItem(_familyTreeButton);
			_familyTreeButton.OnClickEvent += onClickFamilyTreeButton;

			// Builds the information grid before handleForcedOpenItem, so _items is already filled
			// when the tutorial room looks for an active tile.
			setInformationSectionEnabled(true);

			handleForcedOpenItem();
		}

		public void setInformationSectionEnabled(bool isEnabled)
		{
			if (isEnabled)
			{
				showInformation();
			}
			else
			{
				showChronicles();
			}

			// The family tree button is visible only while chronicles are shown.
			_familyTreeButton.Tk2dUiItem.gameObject.SetActive(!isEnabled);
		}

		private void onClickInformationButton(UiItem button)
		{
			setInformationSectionEnabled(true);
		}

		private void onClickChroniclesButton(UiItem button)
		{
			setInformationSectionEnabled(false);
		}

		private void onClickFamilyTreeButton(UiItem button)
		{
			var roomLoadData = new RoomLoadData("DocumentGame", "Ui", onFamilyTreeLoaded);
			roomLoadData.IsOrdered = true;
			SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
		}

		private void onFamilyTreeLoaded(Room room)
		{
			var miniGame = room.GetComponent<MiniGame.MiniGameUi>();

			var item = new MainGame.PlayerItem();
			// A new item carrying only the FamilyTree key is built here rather than taken from
			// player status.
			item.Key = "FamilyTree";
			miniGame.init(item);

			DefaultUiScene.OnUiRoomLoaded(room);
		}

		private void showInformation()
		{
			initItems(3, 6, Vector3.zero);

			var playerStatus = SingletonBehavior<MainGame.PlayerStatus>.Instance;
			updateItems(playerStatus.getInformationItems(), GetOrderedInformation());
		}

		/// <summary>
		/// List order is slot order: index i fills the i-th tile, reading left to right and then
		/// top to bottom, giving 18 keys for the 3 x 6 grid.
		/// </summary>
		public static List<string> GetOrderedInformation()
		{
			var orderedItems = new List<string>();

			// Row 1
			orderedItems.Add("ClinicianOffice");
			orderedItems.Add("SeraKarute");
			orderedItems.Add("ShanokeUniversity");
			orderedItems.Add("DekLeaderInauguration");
			orderedItems.Add("RewindRules");
			orderedItems.Add("GartelBarcode");

			// Row 2
			orderedItems.Add("MapOfRim");
			orderedItems.Add("EliyaAffidavit");
			orderedItems.Add("CliniciansPerformingCraniotomy");
			orderedItems.Add("UnknownChildBarcode");
			orderedItems.Add("TheWall");
			orderedItems.Add("CaptureOfCommander");

			// Row 3
			orderedItems.Add("CrimesAgainstAbors");
			orderedItems.Add("VzlTablet1");
			orderedItems.Add("VzlTablet2");
			orderedItems.Add("EliyaFile");
			orderedItems.Add("VieFile");
			orderedItems.Add("VaxFile");

			return orderedItems;
		}

		/// <summary>
		/// Ten keys for the 2 x 5 chronicle grid, in slot order.
		/// </summary>
		public static List<string> GetOrderedChronicles()
		{
			var orderedItems = new List<string>();

			orderedItems.Add("GartelChronicle");
			orderedItems.Add("LorisChronicle");
			orderedItems.Add("UnknownChildChronicle");
			orderedItems.Add("SemelChronicle");
			orderedItems.Add("SeraChronicle");
			orderedItems.Add("AbivaleChronicle");
			orderedItems.Add("EliyaChronicle");
			orderedItems.Add("VieChronicle");
			orderedItems.Add("VaxChronicle");
			orderedItems.Add("KoleChronicle");

			return orderedItems;
		}

		private void showChronicles()
		{
			// Same layout as information, but shifted down 0.7 units.
			initItems(2, 5, Vector3.up * -0.7f);

			List<MainGame.PlayerItem> items = null;

			// When the chronicles menu is anywhere in the UI stack, the global chronicle list is
			// shown instead of the current player's chronicles.
			if (SingletonBehavior<UiManager>.Instance.checkIsInStack<ChroniclesMenu.ChroniclesMenuUi>())
			{
				items = MainGame.PlayerStatus.GetGlobalChronicles();
			}
			else
			{
				var playerStatus = SingletonBehavior<MainGame.PlayerStatus>.Instance;
				items = playerStatus.getChronicleItems();
			}
			updateItems(items, GetOrderedChronicles());
		}

		private void handleForcedOpenItem()
		{
			if (!string.IsNullOrEmpty(ForcedOpenItemKey))
			{
				// Cleared before the load, so the tutorial is triggered only once for each forced
				// key.
				ForcedOpenItemKey = null;

				var roomLoadData = new RoomLoadData(AppText.Scene_InventoryMenu, "Tutorial", onTutorialLoaded);
				SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
			}
		}

		private void onTutorialLoaded(Room room)
		{
			Item item = null;
			// Picks the first tile in slot order that has a player item; if none is active, the
			// tutorial room still loads but gets no item.
			foreach (var i in _items)
			{
				if (i.IsActive)
				{
					item = i;
					break;
				}
			}

			if (item != null)
				room.GetComponent<TutorialUi>().init(item);

			DefaultUiScene.OnUiRoomLoaded(room);
		}

		private void onClickBackButton(UiItem button)
		{
            SingletonBehavior<UiManager>.Instance.popObject(false);
		}

		private void initItems(int rows, int columns, Vector3 offset)
		{
			float xOffset = 1.43f;
			float yOffset = 1.3f;

			// Old tiles are removed and the origin is reset before building, so repeated calls do
			// not stack tiles or offsets.
			_itemContainer.DestroyChildren(true);
			_itemContainer.transform.localPosition = _itemContainerPosition;
			_items = new List<Item>();

			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					GameObject g = Instantiate(_itemPrefab) as GameObject;
					g.transform.parent = _itemContainer.transform;

					Item item = g.GetComponent<Item>();
					_items.Add(item);

					item.NewIndicator.SetActive(false);

					// Tiles step 1.43 units right per column and 1.3 units down per row; for
					// example, row 1, column 2 sits at (2.86, -1.3).
					float itemX = column * xOffset;
					float itemY = row * -yOffset;
					g.transform.localPosition = new Vector3(itemX, itemY, 0);
				}
			}

			Bounds totalBounds = _itemContainer.GetBounds(true);
			// One tile's height is the total height minus the gaps between rows, for example
			// size.y minus 2.6 with 3 rows. Half of it is taken as the tile's half-size in both
			// axes, which moves the grid's centre onto the original position when tiles are as
			// wide as they are tall.
			float rowHeight = totalBounds.size.y - (rows - 1) * yOffset;
			float xPosition = -totalBounds.extents.x + rowHeight / 2f;
			float yPosition = totalBounds.extents.y - rowHeight / 2f;
			_itemContainer.transform.localPosition += new Vector3(xPosition, yPosition, 0) + offset;
		}

		private void updateItems(List<MainGame.PlayerItem> items, List<string> orderedItems)
		{
			// Crazy dictionary copy operation due to Mono's inability to support reflection in certain cases like this one
			var itemDictionary = new Dictionary<string, MainGame.PlayerItem>();
			foreach (var item in items)
			{
				// Keyed by item key; when a key appears twice, the last entry wins.
				itemDictionary[item.Key] = item;
			}

			for (int index = 0; index < _items.Count; index++)
			{
				MainGame.PlayerItem playerItem = null;

				string placeholderItem = null;
				// Slots past the end of the ordered list get neither a placeholder nor an item.
				// Keys with no matching player item pass null, which Item.init turns into a greyed
				// placeholder.
				if (index < orderedItems.Count)
				{
					placeholderItem = orderedItems[index];
					itemDictionary.TryGetValue(placeholderItem, out playerItem);
				}

				_items[index].init(playerItem, placeholderItem);
			}
		}

		public override void onEnter(bool fromBackground)
		{
			base.onEnter(fromBackground);

			if (!fromBackground)
			{
				if (Scene.Current() != null)
				{
					// Only a fresh entry pauses the scene and pushes a sound group; returns from
					// the background skip it, so each push is matched by exactly one pop in a
					// fresh onExit.
					Scene.Current().triggerOnPause();
				}

				SingletonBehavior<SoundManager>.Instance.pushSoundGroup();
			}

			// Unlike the pause, the timed analytics event starts on every entry, including returns
			// from the background.
			FlurryAnalytics.LogTimedEvent(AppText.Analytics_InventoryMenu_View);
		}

		public override void onExit(bool toBackground)
		{
			base.onExit(toBackground);

			if (!toBackground)
			{
				if (Scene.Current() != null)
				{
					Scene.Current().triggerOnResume();
				}

				SingletonBehavior<SoundManager>.Instance.popSoundGroup();
			}

			FlurryAnalytics.EndTimedEvent(AppText.Analytics_InventoryMenu_View);
		}
	}
}
