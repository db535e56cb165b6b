/*
 * Settings screen that links three on/off toggles to music, effects and subtitles. It also opens
 * the controls menu as a separate room. The toggles are synced from the current settings without
 * raising events. User changes then write the setting and log an analytics event. Screen time is
 * tracked between onEnter and onExit.
 */
using Shared;

namespace SettingsMenu
{
    public class SettingsMenuUi : UiObject
    {
        [UnityEngine.SerializeField] private UiItem _controlsButton;
        [UnityEngine.SerializeField] private BinaryToggle _musicToggle;
        [UnityEngine.SerializeField] private BinaryToggle _sfxToggle;
        [UnityEngine.SerializeField] private BinaryToggle _subtitlesToggle;

        public override void Start()
        {
            base.Start();
            initUiItem(_controlsButton);
            _controlsButton.OnClickEvent += onClickControlsButton;

            // Handlers are attached before syncing, but the sync below passes false, so the
            // startup state neither rewrites the settings nor logs an event.
            _musicToggle.OnToggle += onToggleMusic;
            _sfxToggle.OnToggle += onToggleSfx;
            _subtitlesToggle.OnToggle += onToggleSubtitles;

            _musicToggle.setIsOn(!SoundType.Music.IsMuted, false);
            _sfxToggle.setIsOn(!SoundType.Effects.IsMuted, false);
            _subtitlesToggle.setIsOn(MainGame.CutsceneUi.SubtitlesOn, false);
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_SettingsMenu_View);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_SettingsMenu_View);
        }

        private void onToggleMusic(bool isOn)
        {
            SoundType.Music.IsMuted = !isOn;
            FlurryAnalytics.LogEvent(AppText.Analytics_SettingsMenu_SetMusic, AppText.Analytics_SettingsMenu_IsOn, isOn);
        }

        private void onToggleSfx(bool isOn)
        {
            // The sound-effects toggle covers three sound types together, so all effect categories
            // mute and unmute as one.
            SoundType.Effects.IsMuted = !isOn;
            SoundType.GameEffects.IsMuted = !isOn;
            SoundType.LoopingEffects.IsMuted = !isOn;
            FlurryAnalytics.LogEvent(AppText.Analytics_SettingsMenu_SetSfx, AppText.Analytics_SettingsMenu_IsOn, isOn);
        }

        private void onToggleSubtitles(bool isOn)
        {
            MainGame.CutsceneUi.SubtitlesOn = isOn;
            FlurryAnalytics.LogEvent(AppText.Analytics_SettingsMenu_SetSubtitles, AppText.Analytics_SettingsMenu_IsOn, isOn);
        }

        private void onClickControlsButton(UiItem item)
        {
            // Loads the ControlsMenu room from the settings scene, then pushes its UI once the
            // load callback fires.
            SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_SettingsMenu, "ControlsMenu", onUiRoomLoaded));
        }

        private void onUiRoomLoaded(Room room)
        {
            var ui = room.GetComponent<UiObject>();
            SingletonBehavior<UiManager>.Instance.pushObject(ui, new UiHideTransition());
        }
    }
}
