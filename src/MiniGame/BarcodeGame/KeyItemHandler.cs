/*
 * Plays the barcode key-click sound effect whenever a handled item is clicked.
 */
using Shared;

namespace MiniGame.BarcodeGame {
    public class KeyItemHandler : UiItemHandler {

        public override void onClick(UiItem item) {
            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_BarcodeGame_KeyClick);
        }
    }
}
