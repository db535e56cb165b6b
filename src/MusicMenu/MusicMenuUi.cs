/*
 * Builds a scrollable list of Music rows from the MusicTracks text assets and lets one track play
 * at a time. Rows are cloned from a template, stacked downward by row height plus spacing and
 * wrapped as clickable items; the template is then destroyed and the scroll length measured.
 * Clicking the playing row stops it, and clicking another stops the current one and starts the new
 * one. Entering the menu logs a timed view, pushes a sound group and keeps the screen awake;
 * leaving ends the view and restores both.
 */
using System;
using UnityEngine;
using Shared;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;

namespace MusicMenu
{
    public class MusicMenuUi : UiObject
    {
        [SerializeField]
        GameObject _musicObjectPrefab;

        /// <summary>
        /// Gap between rows; Start adds the template height, so afterwards it holds the full step.
        /// </summary>
        [SerializeField]
        float _musicSpacing;

        [SerializeField]
        tk2dUIScrollableArea _scrollArea;
        
        /// <summary>
        /// Row that is playing, or null when nothing plays.
        /// </summary>
        UiItem _currentMusicItem;

        public override void Start()
        {
            base.Start();

            TextAsset[] textAssets = Singleton<TextManager>.Instance.getTextAssets("MusicTracks");

            _musicSpacing += _musicObjectPrefab.GetBounds().size.y;

            for (int i = 0; i < textAssets.Length; i++)
            {
                TextAsset textAsset = textAssets[i];

                // The sound name is the part after the first underscore of the asset name, so
                // "01_Theme" gives "Theme"; the asset's text becomes the title.
                string soundName = textAsset.name.Split('_')[1];

                GameObject instance = UnityEngine.Object.Instantiate(_musicObjectPrefab) as GameObject;
                Music music = instance.GetComponent<Music>();
                music.transform.parent = _musicObjectPrefab.transform.parent;
                music.transform.ResetLocalTransform();
                // Row i sits i full steps below the template; height 1 and spacing 0.5 place row 2
                // three units lower.
                music.transform.position = _musicObjectPrefab.transform.position + (Vector3.down * _musicSpacing * i);
                music.init(soundName, textAsset.text);

                tk2dUIItem item = music.GetComponent<tk2dUIItem>();
                UiItem uiItem = new UiItem(item);
                initUiItem(uiItem);

                uiItem.OnClickEvent += onClickMusicButton;
            }

            // The template is removed once all rows exist, then the scroll length is measured from
            // the content.
            UnityEngine.Object.Destroy(_musicObjectPrefab);

            _scrollArea.ContentLength = _scrollArea.MeasureContentLength();
        }

        void stopCurrentMusic()
        {
            if (_currentMusicItem != null)
            {
                Music music = _currentMusicItem.Tk2dUiItem.GetComponent<Music>();
                music.stop();

                _currentMusicItem = null;
            }
        }

        void onClickMusicButton(UiItem button)
        {
            // Clicking the same row again toggles playback off.
            if (_currentMusicItem == button)
            {
                stopCurrentMusic();
            }
            else
            {
                stopCurrentMusic();
                _currentMusicItem = button;

                Music music = _currentMusicItem.Tk2dUiItem.GetComponent<Music>();
                music.play();
            }
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            FlurryAnalytics.LogTimedEvent(AppText.Analytics_MusicMenu_View);

            // The sound group pushed here is popped in onExit, so the two must stay paired.
            SingletonBehavior<SoundManager>.Instance.pushSoundGroup();

            // Screen sleep is turned off while the menu is shown; onExit restores the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);

            FlurryAnalytics.EndTimedEvent(AppText.Analytics_MusicMenu_View);

            SingletonBehavior<SoundManager>.Instance.popSoundGroup();

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
