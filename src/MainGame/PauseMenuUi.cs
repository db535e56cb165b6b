/*
 * Runs the pause menu. On first entry it pauses the current scene, pushes a sound group and plays
 * pause music; on final exit it resumes the scene, and the sound group is popped when the object
 * is destroyed. Resume pops the menu, the settings and main-menu buttons load rooms through one
 * shared handler, and confirming the quit popup loads the main menu scene.
 */
using Popup;
using Shared;
using UnityEngine;

namespace MainGame
{
  public class PauseMenuUi : UiObject
  {
    [SerializeField]
    private UiItem _resumeButton = null;

    [SerializeField]
    private UiItem _mainMenuButton = null;

    [SerializeField]
    private UiItem _settingsButton = null;

    public override void Start()
    {
      base.Start();

      initUiItem(_resumeButton);
      _resumeButton.OnClickEvent += onClickResumeButton;

      initUiItem(_mainMenuButton);
      _mainMenuButton.OnClickEvent += onClickMainMenuButton;

      initUiItem(_settingsButton);
      _settingsButton.OnClickEvent += onClickSettingsButton;
    }

    public override void OnDestroy()
    {
      base.OnDestroy();

      SoundManager soundManager = Shared.SingletonBehavior<Shared.SoundManager>.Instance;
      // Pairs with the push in onEnter; the sound group is restored on destruction, not on exit.
      soundManager.popSoundGroup();
    }

    private void onClickResumeButton(UiItem button)
    {
      Shared.SingletonBehavior<UiManager>.Instance.popObject(false);
    }

    private void onClickMainMenuButton(UiItem button)
    {
      var roomLoadData = new RoomLoadData(
        AppText.Scene_Popup, "Confirmation", onUiRoomLoaded
      );

      Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
    }

    private void onClickSettingsButton(UiItem button)
    {
      var roomLoadData = new RoomLoadData(
        AppText.Scene_SettingsMenu, "Ui", onUiRoomLoaded
      );
      Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
    }

    public override void onEnter(bool fromBackground)
    {
      base.onEnter(fromBackground);

      // Returning from the background skips pausing and the music push, so the single pop in
      // OnDestroy matches one push.
      if (!fromBackground)
      {
        if (Scene.Current() != null)
        {
          Scene.Current().triggerOnPause();
        }

        Shared.SingletonBehavior<Shared.SoundManager>.Instance.pushSoundGroup();
        Shared.SingletonBehavior<Shared.SoundManager>.Instance.playSound(
          SoundType.Music, AppText.Music_Pause
        );
      }

      // The timed analytics event starts on every entry and ends on every exit, including moves to
      // and from the background.
      FlurryAnalytics.LogTimedEvent(AppText.Analytics_PauseMenu_View);
    }

    public override void onExit(bool toBackground)
    {
      base.onExit(toBackground);

      if (!toBackground && Scene.Current() != null)
      {
        Scene.Current().triggerOnResume();
      }

      FlurryAnalytics.EndTimedEvent(AppText.Analytics_PauseMenu_View);
    }

    private void onUiRoomLoaded(Room room)
    {
      var uiObject = room.GetComponent<UiObject>();

      // Only the confirmation popup needs setup; the settings UI is pushed as it was loaded.
      if (uiObject is ConfirmationUi)
      {
        var confirmationUi = uiObject as ConfirmationUi;
        confirmationUi.init(
          Shared.Singleton<TextManager>.Instance.getText("Popup/QuitMessage"),
          onConfirmQuit
        );
      }

      // Every loaded room is pushed above the pause menu, which is how fromBackground and
      // toBackground become true.
      Shared.SingletonBehavior<UiManager>.Instance.pushObject(uiObject, new UiHideTransition());
    }

    private void onConfirmQuit(UiItem button)
    {
      Shared.SingletonBehavior<SceneLoader>.Instance.loadScene(
        AppText.Scene_MainMenu, false
      );
    }
  }
}
