/*
 * Eases a Sound's Volume from its value when the action begins to the configured Volume over
 * Duration. Begin builds a one-channel easer from those two values, and each update samples it at
 * the given time and writes the result back.
 */
using UnityEngine;
using Shared;

namespace Shared.Action
{
    public class TweenSoundVolume : TimedAction
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<Sound>();
        [SerializeField]
        EaseType _easeType;
        [SerializeField]
        float _volume;

        VectorEaser _easer;

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        public Sound Target
        {
            get { return _target.getObject<Sound>(this); }
            set { _target.setObject(value); }
        }

        public float Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        public override bool beginTimedAction()
        {
            bool didSucceed = false;
            Sound sound = Target;

            if (sound != null)
            {
                didSucceed = true;
                _easer = new VectorEaser(Duration, _easeType, 1);
                // The start value is captured at begin, so the fade starts from the live volume: a
                // sound at 0.8 with Volume 0 fades from 0.8 to 0.
                _easer.addValue(sound.Volume, _volume);
            }

            return didSucceed;
        }

        public override bool updateTimedAction(float time)
        {
            bool didSucceed = false;
            Sound sound = Target;

            // The Sound is resolved on every update, so if it is removed mid-tween, update reports
            // failure instead of touching it.
            if (sound != null)
            {
                didSucceed = true;
                _easer.setCurrentTime(time);
                sound.Volume = _easer.getValueAtIndex(0);
            }

            return didSucceed;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
