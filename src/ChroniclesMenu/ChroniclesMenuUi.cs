/*
 * Builds the chronicles screen by borrowing the item container from the inventory menu room and
 * offers a button that opens the family tree mini-game. Start wires the button and then asks
 * RoomManager for the inventory room. When that room arrives, its container is moved under this
 * object and lowered, and the rest of the inventory UI is destroyed. A timed analytics event runs
 * from onEnter to onExit.
 */
using UnityEngine;
using Shared.TransformExtensions;
using Shared;

namespace ChroniclesMenu
{
	public class ChroniclesMenuUi : Shared.UiObject
	{
		#region Editor Fields
		[SerializeField] private UiItem _familyTreeButton = null;
		#endregion
		
		public override void Start()
		{
			base.Start();
            
            initUiItem(_familyTreeButton);
            _familyTreeButton.OnClickEvent += onClickFamilyTreeButton;
            
            RoomLoadData loadData = new RoomLoadData(AppText.Scene_InventoryMenu, "Ui", onInventoryMenuLoaded);
            SingletonBehavior<RoomManager>.Instance.loadRoom(loadData);
		}
        
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_ChroniclesMenu_View);
        }
        
        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_ChroniclesMenu_View);
        }
        
        private void onInventoryMenuLoaded(Room room)
        {
            InventoryMenu.InventoryMenuUi ui = room.GetComponent<InventoryMenu.InventoryMenuUi>();
            // The information section is switched off before the container is taken, so only the
            // item list comes along.
            ui.setInformationSectionEnabled(false);
            
            GameObject container = ui.ItemContainer;
            // Reparenting must come before the Destroy below: Unity destroys a GameObject's
            // children with it, so the container survives only because it no longer sits in the
            // destroyed hierarchy.
            container.transform.parent = transform;
            
            Vector3 pos = container.transform.localPosition;
            // Only y is overwritten, to -0.38 local units below this object's origin. Reparenting
            // keeps the world position, so x and z keep whatever offset that leaves.
            pos.y = -0.38f;
            container.transform.localPosition = pos;
            
            Destroy(ui.gameObject);
        }
        
        private void onClickFamilyTreeButton(UiItem button)
        {
            RoomLoadData loadData = new RoomLoadData("DocumentGame", "Ui", onFamilyTreeLoaded);
            loadData.IsOrdered = true;
            SingletonBehavior<RoomManager>.Instance.loadRoom(loadData);
        }
        
        private void onFamilyTreeLoaded(Room room) 
        {
            MiniGame.MiniGameUi ui = room.GetComponent<MiniGame.MiniGameUi>();
            MainGame.PlayerItem item = new MainGame.PlayerItem();
            // The mini-game is given a bare PlayerItem whose only set field is the "FamilyTree"
            // key. init runs before OnUiRoomLoaded, so the UI is configured before the room is
            // shown.
            item.Key = "FamilyTree";
            ui.init(item);
            
            DefaultUiScene.OnUiRoomLoaded(room);
        }
	}
}
