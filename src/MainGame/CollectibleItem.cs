/*
 * Collects the tap item through the base class, names it for the item-collected UI, loads that UI
 * room, and destroys the tapped object.
 */
using UnityEngine;
using Shared;

namespace MainGame
{
    public class CollectibleItem : TapItem
    {

        protected override void giveItem()
        {
            base.giveItem();

            ItemCollectedUi.SetCollectedItemName(ItemKey, true);

            RoomManager.Instance.loadRoom(
                new RoomLoadData(AppText.Scene_MainGame,
                "ItemCollected",
                DefaultUiScene.OnUiRoomLoaded));

            Destroy(gameObject);
        }
    }
}
