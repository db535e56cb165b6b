/*
 * Drives one row of the music menu: it shows a track title and duration, swaps between play and
 * pause icons, and while playing shows the elapsed time read each frame from the sound's
 * AudioSource. play and stop are guarded by a flag, so repeated calls do nothing. Stopping
 * destroys the sound and resets the display to the full length.
 */
using System;
using UnityEngine;
using Shared;

namespace MusicMenu
{
    public class Music : UiObject
    {
        [SerializeField]
        TMPro.TextMeshPro _titleText;

        [SerializeField]
        TMPro.TextMeshPro _timeText;

        [SerializeField]
        tk2dSprite _statusIcon;

        [SerializeField]
        GameObject _background;

        string _soundName;
        bool _isPlaying;
        /// <summary>
        /// Clip length in seconds; stays 0 when no clip is found, so the row shows 00:00.
        /// </summary>
        float _soundLength;

        Sound _sound;

        public void init(string soundName, string title)
        {
            _soundName = soundName;

            _titleText.text = title;

            _background.SetActive(false);

            AudioClip clip = SingletonBehavior<SoundManager>.Instance.getAudioClip(SoundType.UnmuteableMusic, _soundName);
            if (clip != null)
            {
                _soundLength = clip.length;
            }

            setTime(_soundLength);
        }

        /// <summary>
        /// Adds the seconds to a zero DateTime and prints minutes and seconds only: 125.7 s shows
        /// 02:05, and as hours are dropped, 3725 s also shows 02:05.
        /// </summary>
        void setTime(float time)
        {
            DateTime date = new DateTime();
            date = date.AddSeconds(time);

            _timeText.text = string.Format("{0:mm:ss}", date);
        }

        public void play()
        {
            if (!_isPlaying)
            {
                _isPlaying = true;

                _background.SetActive(true);
                _statusIcon.SetSprite("PauseSymbol");

                // Kept so stop can destroy it and Update can read its playback time.
                _sound = SingletonBehavior<SoundManager>.Instance.playSound(SoundType.UnmuteableMusic, _soundName);
            }
        }

        public void stop()
        {
            if (_isPlaying)
            {
                _isPlaying = false;

                _background.SetActive(false);
                _statusIcon.SetSprite("PlaySymbol");

                _sound.destroy();
                _sound = null;

                setTime(_soundLength);
            }
        }

        public override void Update()
        {
            base.Update();

            if (_isPlaying && _sound != null)
            {
                // Shows elapsed time in the same mm:ss form as the length.
                setTime(_sound.GetComponent<AudioSource>().time);
            }
        }
    }
}
