/*
 * Runs the end-of-game reward sequence as a chain of timed callbacks. One second after Start it
 * shows the item-collected room for a hard-coded item key, closes that room after 5.4 seconds,
 * waits another second, then loads the credits screen room. When the credits room loads, the item
 * is marked completed and saved, and the close button is enabled. Exiting the credits screen opens
 * the document mini game room for the same key, and leaving that loads the main menu scene. The
 * item key set in Start is shared by every later step, and the cutscene sequence is switched on
 * while this screen is in the foreground.
 */
using UnityEngine;
using Shared;

using GameCredits;

namespace GameCredits
{
    public class GameCreditsUi : UiObject
    {
        [SerializeField] private UiItem _closeButton = null;

        /// <summary>
        /// Set in Start before any step of the chain can run; every later callback reads it as the
        /// item key.
        /// </summary>
        private string _itemKey = null;

        public override void Start()
        {
            base.Start();

            _itemKey = "KoleChronicle";

            initUiItem(_closeButton);
            _closeButton.OnClickEvent += onClickCloseButton;
            // Kept disabled until the credits room has loaded, so the screen cannot be popped
            // partway through the chain.
            _closeButton.IsEnabled = false;

            // The sequence runs its actions in order on this object: wait 1 second, then fire
            // giveItem.
            var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);
            actionGroup.addAction<Shared.Action.WaitForDuration>().Duration = 1f;
            actionGroup.addAction<Shared.Action.TriggerEvent>().Event += giveItem;
        }

        private void onClickCloseButton(UiItem button)
        {
            SingletonBehavior<UiManager>.Instance.popObject(false);
        }

        private void giveItem()
        {
            MainGame.ItemCollectedUi.SetCollectedItemName(_itemKey, true);
            // The room load completes later; onItemCollectedUiLoaded continues the chain once the
            // ItemCollected room exists.
            var roomLoadData = new RoomLoadData(AppText.Scene_MainGame, "ItemCollected", onItemCollectedUiLoaded);
            SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
        }

        private void onItemCollectedUiLoaded(Room room)
        {
            var itemCollectedUi = room.GetComponent<MainGame.ItemCollectedUi>();
            // Subscribing before the close is scheduled ties the next step of the chain to this
            // room's exit.
            itemCollectedUi.OnExit += onItemCollectedUiClose;

            DefaultUiScene.OnUiRoomLoaded(room);

            // The timer is created on the item-collected room's object, so it lives with that
            // room; after 5.4 seconds it closes the room, which raises OnExit.
            var actionGroup = ActionGroup.Create<SequenceGroup>(itemCollectedUi.gameObject, true);
            actionGroup.addAction<Shared.Action.WaitForDuration>().Duration = 5.4f;
            actionGroup.addAction<Shared.Action.TriggerEvent>().Event += itemCollectedUi.close;
        }

        private void onItemCollectedUiClose(UiObject uiObject)
        {
            // A one second pause after the item room closes, before the credits screen is
            // requested.
            var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);
            actionGroup.addAction<Shared.Action.WaitForDuration>().Duration = 1f;
            actionGroup.addAction<Shared.Action.TriggerEvent>().Event +=
                delegate
                {
                    var roomLoadData = new RoomLoadData(AppText.Scene_CreditsScreen, "Ui", onCreditsScreenUiLoaded);
                    SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
                };
        }

        public void onCreditsScreenUiLoaded(Room room)
        {
            var playerStatus = SingletonBehavior<MainGame.PlayerStatus>.Instance;
            var kole = playerStatus.getItem(_itemKey);
            // Marks the item finished and no longer new, then saves the chronicles so the change
            // persists.
            kole.DidComplete = true;
            kole.IsNew = false;
            playerStatus.saveChronicles();

            var creditsScreen = room.GetComponent<UiObject>();
            creditsScreen.OnExit +=
                delegate
                {
                    var roomLoadData = new RoomLoadData("DocumentGame", "Ui", onChronicleLoaded);
                    roomLoadData.IsOrdered = true;
                    SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
                };

            // Perform additional Credits-related setup
            var headerUi = room.GetComponentInChildren<MainMenu.HeaderUi>();
            headerUi.gameObject.SetActive(false);

            DefaultUiScene.OnUiRoomLoaded(room);
            // Only now can the player close this screen, after the whole chain has run.
            _closeButton.IsEnabled = true;
        }

        private void onChronicleLoaded(Room room)
        {
            // Initialize Mini Game
            var item = new MainGame.PlayerItem();
            // The mini game gets a new PlayerItem that carries only the key, not the saved entry
            // read in onCreditsScreenUiLoaded.
            item.Key = _itemKey;

            var miniGame = room.GetComponent<MiniGame.MiniGameUi>();
            miniGame.init(item);

            DefaultUiScene.OnUiRoomLoaded(room);

            // Handle exit
            var uiObject = room.GetComponent<UiObject>();
            uiObject.OnExit +=
                delegate
                {
                    // Leaving the mini game ends the whole sequence by loading the main menu
                    // scene.
                    SingletonBehavior<SceneLoader>.Instance.loadScene(AppText.Scene_MainMenu, false);
                };
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            // Only a fresh entry turns the cutscene sequence on, and onExit turns it off only on a
            // real exit, so screens pushed on top and popped again leave it unchanged.
            if (!fromBackground)
                SingletonBehavior<CutsceneManager>.Instance.setIsCutsceneSequenceEnabled(true);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);

            if (!toBackground)
                SingletonBehavior<CutsceneManager>.Instance.setIsCutsceneSequenceEnabled(false);
        }
    }
}
