/*
 * Plays the AudioSource on a referenced Sound if it is not playing, then ends at once. Success
 * only means the Sound was found.
 */
using UnityEngine;
using System.Collections;

namespace Shared.Action
{
    public class ResumeSound : ActionBehavior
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
                AudioSource source = sound.GetComponent<AudioSource>();
                if (!source.isPlaying)
                {
                    // Any source that is not playing is played, whether it was paused or stopped.
                    source.Play();
                }
            }
            endAction(didSucceed);
            return null;
        }

        #endregion
    }
}
