/*
 * A menu with two episode buttons. The episode 1 button loads the main game through
 * EpisodeSelectMenuUi.LoadMainGame, which resumes from the episode's save point or starts at
 * "Intro". A timed analytics event spans onEnter to onExit.
 */
using UnityEngine;
using Shared;

namespace EpisodesMenu
{
	public class EpisodesMenuUi : Shared.UiObject
	{
        #region Editor Fields
        [SerializeField] private UiItem _episode1Button = null;
        [SerializeField] private UiItem _episode2Button = null;
        #endregion
        
		public override void Start()
		{
			base.Start();

            initUiItem(_episode1Button);
            _episode1Button.OnClickEvent += onClickEpisode1Button;
            
            initUiItem(_episode2Button);
            _episode2Button.OnClickEvent += onClickEpisode2Button;
		}
        
        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);
            
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_EpisodesMenu_View);
        }
        
        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);
            
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_EpisodesMenu_View);
        }
        
        private void onClickEpisode1Button(UiItem button)
        {
            // Reusing the carousel's static loader means this path logs the same play event and
            // uses the same save point lookup.
            EpisodeSelectMenu.EpisodeSelectMenuUi.LoadMainGame(AppText.Key_Episode.format(1));
        }
        
        private void onClickEpisode2Button(UiItem button)
        {
        }
	}
}
