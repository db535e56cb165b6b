/*
 * Plays an audio clip through the SoundManager singleton under a given SoundType. Depending on
 * WaitForSoundDone, the action either finishes when the sound reports it is done or finishes as
 * soon as playback starts. The played Sound is kept so that resetting or destroying the action can
 * destroy it, which happens only while StopSoundOnDestroy is set. When the action is skipped, a
 * clip whose type is marked IsRequiredInActions is still played.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class PlayAudioClip : ActionBehavior 
	{
        #region Fields

        [SerializeField]
        private SoundType _soundType;

        [SerializeField]
        private ActionTarget _audioClip = ActionTarget.Create<AudioClip>();

        [SerializeField]
        private bool _waitForSoundDone = true;

        [SerializeField]
        private bool _stopSoundOnDestroy = true;

        private Sound _sound;

        #endregion

        #region Getters & Setters

        public AudioClip AudioClip
        {
            get { return _audioClip.getObject<AudioClip>(this); }
        }

        public SoundType SoundType 
        {
            get { return _soundType; }
        }

        public bool WaitForSoundDone 
        {
            get { return _waitForSoundDone; }
            set { _waitForSoundDone = value; }
        }
        public bool StopSoundOnDestroy 
        {
            get { return _stopSoundOnDestroy; }
            set { _stopSoundOnDestroy = value; }
        }

        #endregion

        #region Methods

		public void setAudioClip(SoundType soundType, AudioClip clip)
		{
            _audioClip.setObject(clip);
            _soundType = soundType;
		}

        /// <summary>
        /// Looks the clip up by name through the SoundManager for that type, then stores it with
        /// the overload above.
        /// </summary>
        public void setAudioClip(SoundType soundType, string soundName)
        {
            AudioClip clip = SingletonBehavior<SoundManager>.Instance.getAudioClip(soundType, soundName);
            setAudioClip(soundType, clip);
        }

        /// <summary>
        /// The AppText is converted with ToString and used as the sound name.
        /// </summary>
        public void setAudioClip(SoundType soundType, AppText soundName)
        {
            setAudioClip(soundType, soundName.ToString());
        }

        #endregion

        #region IAction

        protected override void onDestroyAction()
        {
            stopSound();
        }

        /// <summary>
        /// Skipping plays the clip without keeping the Sound, so neither reset nor destroy can stop
        /// that playback.
        /// </summary>
        protected override void onSkipAction()
        {
            if (_soundType != null && _soundType.IsRequiredInActions)
            {
                AudioClip soundClip = AudioClip;
                if (soundClip != null)
                {
                    SingletonBehavior<SoundManager>.Instance.playSound(_soundType, soundClip);
                }
            }
        }

        public override void resetAction()
        {
            base.resetAction();
            stopSound();
        }

        /// <summary>
        /// Shared by destroy and reset. With StopSoundOnDestroy false, the sound keeps playing
        /// after either.
        /// </summary>
        private void stopSound()
        {
            if (_stopSoundOnDestroy && _sound != null)
            {
                _sound.destroy();
            }
        }

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            AudioClip audioClip = AudioClip;
            // Both a clip and a sound type are needed; otherwise the action fails without playing
            // anything.
            if (audioClip && _soundType)
            {
                if (_waitForSoundDone)
                {
                    _sound = SingletonBehavior<SoundManager>.Instance.playSound(_soundType, audioClip);
                    // In waiting mode the action stays unfinished until the sound raises
                    // OnSoundDone, which reaches onSoundDone below.
                    _sound.OnSoundDone += this.onSoundDone;
                }
                else
                {
                    _sound = SingletonBehavior<SoundManager>.Instance.playSound(_soundType, audioClip);
                    endAction(true);
                }
            }
            else
            {
                endAction(false);
            }
            yield return null;
        }

		private void onSoundDone(Sound sound)
		{
			endAction(true);
		}

        #endregion
    }
}
