/*
 * Plays another TimedAction backwards by driving its update with a time that runs from the point
 * the target had reached down to zero. On begin it picks that point: the full duration if the
 * target succeeded, the elapsed fraction if the target was still running (the target is then ended
 * and this run shortened to match), or zero otherwise. Its own Duration is either copied from the
 * target or restored from the value kept between runs.
 */
using UnityEngine;
using System;

namespace Shared.Action
{
    public class ReverseTimedAction : TimedAction
    {
        #region Fields

        [SerializeField]
        private ActionTarget _timedAction = ActionTarget.Create<TimedAction>();

        [SerializeField]
        private bool _useActionTime;

        /// <summary>
        /// Fraction of the target's duration to reverse from: 1 for a target that succeeded,
        /// elapsed over duration for one that was running, and 0 otherwise.
        /// </summary>
        private float _targetActionPercentDone;

        // The duration as set, kept while a run shortens Duration.
        private float _setDuration = -1.0f;

        #endregion

        #region Getters & Setters

        public TimedAction Action
        {
            get { return _timedAction.getObject<TimedAction>(this); }
            set { _timedAction.setObject(value); }
        }

        public bool UseActionTime
        {
            get { return _useActionTime; }
            set { _useActionTime = value; }
        }

        #endregion

        #region TimedAction

        public override bool beginTimedAction()
        {
            bool didSucceed = false;
            TimedAction timedAction = this.Action;
            _targetActionPercentDone = 0.0f;
            // A reference to itself would make updateTimedAction call itself, so that case fails.
            if (timedAction != null && timedAction != this)
            {
                didSucceed = true;
                if (_useActionTime)
                {
                    Duration = timedAction.Duration;
                }
                else if (_setDuration >= 0.0f)
                {
                    Duration = _setDuration;
                }
                _setDuration = Duration;

                if(timedAction.DidSucceed)
                {
                    _targetActionPercentDone = 1.0f;
                }
                else if(timedAction.IsRunning)
                { 
                    // A running target is stopped mid-way and this run's duration shortened to
                    // match: 2 of 4 seconds elapsed gives 0.5, so an 8 second duration becomes 4.
                    if(timedAction.Duration != 0.0f)
                    {
                        _targetActionPercentDone = timedAction.ElapsedTime / timedAction.Duration;
                        Duration -= Duration * _targetActionPercentDone;
                    }
                    timedAction.endAction(false);
                }
            }
            return didSucceed;
        }

        public override bool updateTimedAction(float time)
        {
            bool didSucceed = false;
            TimedAction timedAction = this.Action;
            if (timedAction != null)
            {
                if (Duration <= 0.0f)
                {
                    time = 0.0f;
                }
                else
                {
                    // Maps this run's time onto a target time that counts down. With a 4 second
                    // target, a fraction of 1 and a 4 second run, time 1 gives 4 × 1 × (1 − 0.25)
                    // = 3.
                    time = timedAction.Duration * _targetActionPercentDone * (1.0f - (time / Duration));
                }
                didSucceed = timedAction.updateTimedAction(time);
            }
            return didSucceed;
        }

        /// <summary>
        /// Ends without touching the target, which stays at the last time it was given.
        /// </summary>
        public override bool endTimedAction()
        {
            return true;
        }

        #endregion
    }
}
