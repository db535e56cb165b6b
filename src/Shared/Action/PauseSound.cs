/*
 * Pauses the AudioSource on a referenced Sound if it is playing, then ends at once. Success only
 * means a Sound was found: a source that was already paused or stopped is left alone and still
 * counts as success.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class PauseSound : ActionBehavior
    {
        #region Fields

        [SerializeField]
        private ActionTarget _target = ActionTarget.Create<Sound>();

        #endregion

        #region Getters & Setters

        public Sound Target
        {
            get { return _target.getObject<Sound>(this); }
            set { _target.setObject(value); }
        }

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            Sound sound = Target;
            if (sound != null)
            {
                didSucceed = true;
                if(sound.GetComponent<AudioSource>().isPlaying)
                {
                    sound.GetComponent<AudioSource>().Pause();
                }
            }
            endAction(didSucceed);
            return null;
        }

        #endregion
    }
}
