/*
 * A hub with four buttons, each loading its own room: chronicles, music, credits or info. All four
 * pass the same "Ui" argument and the same callback, onUiRoomLoaded, which takes the room's
 * UiObject and pushes it onto UiManager with a hide transition. A timed analytics event spans
 * onEnter to onExit.
 */
using UnityEngine;
using Shared;

namespace ExtrasMenu
{
    public class ExtrasMenuUi : Shared.UiObject
    {
        #region Editor Fields
        [SerializeField] private UiItem _chroniclesButton = null;
        [SerializeField] private UiItem _musicButton = null;
        [SerializeField] private UiItem _creditsButton = null;
        [SerializeField] private UiItem _infoButton = null;
        #endregion
        
        public override void Start()
        {
            base.Start();
            
            initUiItem(_chroniclesButton);
            _chroniclesButton.OnClickEvent += onClickChroniclesButton;
            
            initUiItem(_musicButton);
            _musicButton.OnClickEvent += onClickMusicButton;
            
            initUiItem(_creditsButton);
            _creditsButton.OnClickEvent += onClickCreditsButton;
            
            initUiItem(_infoButton);
            _infoButton.OnClickEvent += onClickInfoButton;
        }
        
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_ExtrasMenu_View);
        }
        
        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_ExtrasMenu_View);
        }
        
        private void onClickChroniclesButton(UiItem item)
        {
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_ChroniclesMenu, "Ui", onUiRoomLoaded));
        }
        
        private void onClickMusicButton(UiItem item)
        {
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_MusicMenu, "Ui", onUiRoomLoaded));
        }
        
        private void onClickCreditsButton(UiItem item)
        {
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_CreditsScreen, "Ui", onUiRoomLoaded));
        }
        
        private void onClickInfoButton(UiItem item)
        {
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_InfoScreen, "Ui", onUiRoomLoaded));
        }
        
        private void onUiRoomLoaded(Room room)
        {
            // GetComponent<UiObject> also matches subclasses such as CreditsScreenUi, so any
            // loaded room whose root carries a UiObject-derived component can be pushed.
            UiObject ui = room.GetComponent<UiObject>();
            SingletonBehavior<UiManager>.Instance.pushObject(ui, new UiHideTransition());
        }

    }
}
