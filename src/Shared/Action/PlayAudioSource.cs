/*
 * Plays an existing AudioSource through the SoundManager singleton under a SoundType, passing an
 * AudioParent object along. The action either waits for the Sound to report it is done or ends as
 * soon as playback starts. The resulting Sound is kept so that reset or destroy can remove it.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action 
{
    public class PlayAudioSource : ActionBehavior 
	{
        #region Fields

        [SerializeField]
		private SoundType _soundType;

        [SerializeField]
        private ActionTarget _audioSource = ActionTarget.Create<AudioSource>();

        [SerializeField]
        private ActionTarget _audioParent = ActionTarget.Create<GameObject>();

        [SerializeField]
		private bool _waitForSoundDone = true;

        [SerializeField]
        private bool _stopSoundOnDestroy = true;

        private Sound _sound;

        #endregion

        #region Getters && Setters

        public AudioSource AudioSource
        {
            get { return _audioSource.getObject<AudioSource>(this); }
            set { _audioSource.setObject(value); }
        }

        public GameObject AudioParent
        {
            get { return _audioParent.getObject<GameObject>(this); }
            set { _audioParent.setObject(value); }
        }

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            AudioSource source = AudioSource;
            if (source && _soundType)
            {
                if (_waitForSoundDone)
                {
                    _sound = SingletonBehavior<SoundManager>.Instance.playSound(_soundType, source, AudioParent);
                    // This subscription is what ends the action in waiting mode; nothing else on
                    // that path calls endAction.
                    _sound.OnSoundDone += this.onSoundDone;
                }
                else
                {
                    _sound = SingletonBehavior<SoundManager>.Instance.playSound(_soundType, source, AudioParent);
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

        protected override void onDestroyAction()
        {
            stopSound();
        }

        public override void resetAction()
        {
            base.resetAction();
            stopSound();
        }

        /// <summary>
        /// Destroys the sound only while StopSoundOnDestroy is set, and keeps the reference
        /// afterwards.
        /// </summary>
        private void stopSound()
        {
            if (_stopSoundOnDestroy && _sound != null)
            {
                _sound.destroy();
            }
        }

        /// <summary>
        /// Unlike stopSound, this ignores StopSoundOnDestroy and clears the field, so a second call
        /// does nothing.
        /// </summary>
        public void destroySound()
        {
            if(_sound != null)
            {
                _sound.destroy();
                _sound = null;
            }
        }

        #endregion
    }
}
