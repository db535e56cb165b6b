/*
 * Replaces direct collection with a barcode mini-game. A tap hides the item and loads the game's
 * UI room, which is set up from the item key and then pushed. When that UI exits, the item is
 * granted and destroyed only if the game was completed; otherwise the item stays in the scene.
 */
using UnityEngine;
using System;
using Shared;
using MiniGame.BarcodeGame;

namespace MainGame
{
    public class BarcodeItem : TapItem
    {

        protected override void giveItem()
        {
            gameObject.SetActive(false);
            RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_BarcodeGame, "Ui", onBarcodeRoomLoaded));
        }

        void onBarcodeRoomLoaded(Room room)
        {
            BarcodeGameUi barcodeUi = room.GetComponent<BarcodeGameUi>();

            // The key needs a number after its first '_', e.g. "barcode_3" gives index 3.
            string barcodeIndex = ItemKey.Split('_')[1];
            barcodeUi.initBarcode(Int32.Parse(barcodeIndex));

            barcodeUi.OnExit += delegate (UiObject uiObject) {
                if (barcodeUi.DidComplete)
                {
                    base.giveItem();

                    Destroy(gameObject);
                }
            };

            // Show the game 
            gameObject.SetActive(true);
            UiManager.Instance.pushObject(barcodeUi, new UiHideTransition());
        }
    }
}
