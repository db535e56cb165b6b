/*
 * Runs the main menu. Each button loads a UI room and pushes that room's UiObject, except that
 * Play starts episode 1 directly when it has no save point. Start also plays the menu music and
 * may show a rating popup whose state lives in game-wide storage: a done flag and a next-show time
 * in seconds since TimeTool.EpochTime, where -1 means never. onEnter and onExit start and end one
 * timed analytics event, so each visit is measured separately.
 */
using System;
using UnityEngine;
using Shared;

namespace MainMenu
{
    /// <summary>
    /// 
    /// Main Menu UI
    ///         
    /// </summary>
    public class MainMenuUi : UiObject
    {
        [SerializeField]
        private UiItem _playButton;
        [SerializeField]
        private UiItem _episodesButton;
        [SerializeField]
        private UiItem _settingsButton;
        [SerializeField]
        private UiItem _extrasButton;

        #region Mono Behaviour / Events

        public override void Start()
        {
            base.Start();

            initUiItem(_playButton);
            _playButton.OnClickEvent += new UiItem.UiItemDelegate(onClickPlayButton);

            initUiItem(_episodesButton);
            _episodesButton.OnClickEvent += new UiItem.UiItemDelegate(onClickEpisodesButton);
            
            initUiItem(_settingsButton);
            _settingsButton.OnClickEvent += new UiItem.UiItemDelegate(onClickSettingsButton);

            initUiItem(_extrasButton);
            _extrasButton.OnClickEvent += new UiItem.UiItemDelegate(onClickExtrasButton);

            // This runs only from Start, so the popup check happens once each time this UI is
            // created, not on each return to the menu.
            showReviewPopup();

            SoundManager.Instance.playSound(SoundType.Music, AppText.Music_RepositoryRoom);
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            FlurryAnalytics.LogTimedEvent(AppText.Analytics_MainMenu_View);
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);

            FlurryAnalytics.EndTimedEvent(AppText.Analytics_MainMenu_View);
        }

        #endregion

        #region Event Handling

        private void onClickPlayButton(UiItem item)
        {
            // An empty save point name means episode 1 has no saved progress, so the game starts
            // directly; otherwise the episode select menu opens.
            string savePoint = MainGame.PlayerStatus.GetSavePointName(AppText.Key_Episode.format(1));
            if (string.IsNullOrEmpty(savePoint))
            {
                EpisodeSelectMenu.EpisodeSelectMenuUi.LoadMainGame(AppText.Key_Episode.format(1));
            }
            else
            {
                RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_EpisodeSelectMenu, "Ui", onUiRoomLoaded));
            }
        }

        private void onClickEpisodesButton(UiItem item)
        {
            RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_EpisodesMenu, "Ui", onUiRoomLoaded));
        }

        private void onClickSettingsButton(UiItem item)
        {
            RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_SettingsMenu, "Ui", onUiRoomLoaded));
        }

        private void onClickExtrasButton(UiItem item)
        {
            RoomManager.Instance.loadRoom(new RoomLoadData(AppText.Scene_ExtrasMenu, "Ui", onUiRoomLoaded));
        }

        /// <summary>
        /// Shared load callback for every menu button; it expects the loaded room to carry a
        /// UiObject component and pushes it with a hide transition.
        /// </summary>
        void onUiRoomLoaded(Room room)
        {
            // Get UI object
            UiObject uiObject = room.GetComponent<UiObject>();
            UiManager.Instance.pushObject(uiObject, new UiHideTransition());
        }

        private void showReviewPopup()
        {
            bool doShowPopup = false;

            LocalStorage storage = GameManager.Instance.getLocalStorage();
            bool didReview = storage.getBool(AppText.Key_DidReviewApp, false);
            if (!didReview)
            {
                // 0 means no time is scheduled yet, a positive value is the earliest second to
                // show the popup again, and -1 is set by Cancel.
                int timePopupAgain = storage.getInt(AppText.Key_NextReviewPopupTime, 0);

                // -1 = don't do prompt
                if (timePopupAgain >= 0)
                {
                    // Check if player was already in chronicles (if they are, they've been playing for a while and now
                    // SceneLoader.PreviousScene is Shared.AppText.Scene_GameCredits)
                    if (SceneLoader.Instance.PreviousScene == AppText.Scene_GameCredits.ToString())
                    {
                        doShowPopup = true;
                    }
                    else
                    {
                        // Outside the credits path a zero value never shows the popup, so it first
                        // appears after returning from the credits, and afterwards once the time
                        // stored by Later has passed.
                        if (timePopupAgain > 0)
                        {
                            DateTime utcNow = DateTime.UtcNow;
                            // Same unit that Later stores, e.g. a stored 1,086,400 shows the popup
                            // once currentTime reaches that value.
                            int currentTime = (int)utcNow.Subtract(TimeTool.EpochTime).TotalSeconds; 
                            if (currentTime >= timePopupAgain)
                            {
                                doShowPopup = true;
                            }
                        }
                    }
                }
            }

            // Check if it's time to prompt user for review
            if (doShowPopup)
            {
                // The alert is added as a component on this menu object; each button handler
                // writes its choice to storage and saves at once.
                AlertView alert = this.gameObject.AddComponent<AlertView>();

                TextManager textManager = Singleton<TextManager>.Instance;
                alert.Title = textManager.getText("ReviewPopup/Title");
                alert.Message = textManager.getText("ReviewPopup/Message");

                // Cancel stores -1, which the check above treats as never prompting again.
                alert.addButton(textManager.getText("ReviewPopup/Cancel"), delegate (AlertView a, int i)
                {
                    // Cancel
                    storage.setInt(AppText.Key_NextReviewPopupTime, -1);
                    storage.save();
                });

                alert.addButton(textManager.getText("ReviewPopup/Review"), delegate (AlertView a, int i)
                {
                    // Review app
                    NativeTool.OpenAppStore("com.pribefen.rewind");

                    // Setting this flag stops every later check before any time is read.
                    storage.setBool(AppText.Key_DidReviewApp, true);
                    storage.save();
                });

                alert.addButton(textManager.getText("ReviewPopup/Later"), delegate (AlertView a, int i)
                {
                    // Popup later
                    DateTime utcNow = DateTime.UtcNow;
                    // Later schedules the next popup one day ahead, e.g. now = 1,000,000 s gives
                    // 1,086,400.
                    DateTime tomorrow = utcNow.AddDays(1);
                    int time = (int)tomorrow.Subtract(TimeTool.EpochTime).TotalSeconds;

                    storage.setInt(AppText.Key_NextReviewPopupTime, time);
                    storage.save();
                });
            }
        }

        #endregion
    }
}
