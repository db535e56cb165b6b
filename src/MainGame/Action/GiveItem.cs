/*
 * Action that awards the item named by _itemKey: it shows the item-collected room, then waits
 * frame by frame until the player status holds the item before ending. Items that are not
 * documents count as games and raise WaitForCollection.CollectableCount.
 */
using System.Collections;
using UnityEngine;
using Shared;

using InventoryMenu;

namespace MainGame.Action
{
    public class GiveItem : ActionBehavior
    {
        [SerializeField] private string _itemKey = null;

        protected override IEnumerator updateAction()
        {
            bool isGame = false;
            if (!Item.GetIsDocument(_itemKey))
            {
                isGame = true;
                WaitForCollection.CollectableCount++;
            }

            // The second argument is true only for documents.
            ItemCollectedUi.SetCollectedItemName(_itemKey, !isGame);
            RoomLoadData roomLoadData = new RoomLoadData(AppText.Scene_MainGame, "ItemCollected", Shared.DefaultUiScene.OnUiRoomLoaded);
            SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);

            PlayerStatus playerStatus = SingletonBehavior<PlayerStatus>.Instance;
            // Polls once per frame; if the item never appears in the player status, the action
            // never ends.
            while (playerStatus.getItem(_itemKey) == null)
            {
                yield return null;
            }

            endAction(true);
        }
    }
}
