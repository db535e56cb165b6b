/*
 * Plays its child actions one after another in a direction that can be reversed while running, so
 * a sequence can play forward and then rewind. Timed actions are rewound by stepping their elapsed
 * time backward; other actions simply run again. After a pass, a continuous group flips direction
 * itself for the next loop. A non-continuous group sets IsWaiting and holds until Direction is
 * changed from outside. getNextAction picks each step from child order, direction and any pending
 * direction change.
 */
using System;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

namespace Shared
{
    public class PingPongGroup : ActionGroup
    {
        [SerializeField] private bool _isContinuous;

        private ActionBehavior _currentAction;
        private bool _didDirectionChange;
        /// <summary>
        /// Always 1 or -1, because the setter normalizes any value.
        /// </summary>
        private int _direction = 1;

        #region Properties

        public bool IsContinuous
        {
            get { return _isContinuous; }
            set { _isContinuous = value; }
        }

        public int Direction
        {
            get { return _direction; }
            set
            {
                // Each real change toggles the pending flag, so two flips before the group reacts
                // cancel out; for example, setting -1 and then 1 leaves no pending change.
                var newDirection = value >= 0 ? 1 : -1;
                if (newDirection != _direction)
                {
                    _direction = newDirection;
                    _didDirectionChange = !_didDirectionChange;
                }
            }
        }

        public ActionBehavior CurrentAction
        {
            get { return _currentAction; }
        }

        public bool IsWaiting { get; private set; }

        #endregion

        /// <summary>
        /// With no current action, returns the first child action from the end the direction points
        /// at. After a direction change, returns the current action again so it replays the other
        /// way. Otherwise returns the next sibling action in that direction, skipping children
        /// without one, or null past either end.
        /// </summary>
        private ActionBehavior getNextAction(ActionBehavior currentAction)
        {
            ActionBehavior result = null;
            if (currentAction == null)
            {
                // Start action
                for (int i = 0; i < transform.childCount; ++i)
                {
                    int index = _direction > 0 ? i : transform.childCount - i - 1;
                    var child = transform.GetChild(index);
                    result = child.GetComponent<ActionBehavior>();
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            else if (_didDirectionChange)
            {
                _didDirectionChange = false;
                result = _currentAction;
            }
            else
            {
                int index = currentAction.transform.GetSiblingIndex() + _direction;
                while (index < transform.childCount && index >= 0)
                {
                    result = transform.GetChild(index).GetComponent<ActionBehavior>();
                    if (result != null)
                    {
                        break;
                    }
                    index += _direction;
                }
            }

            return result;
        }

        #region ActionBehavior

        public override void resetAction()
        {
            base.resetAction();
            _currentAction = null;
            _didDirectionChange = false;
        }

        #endregion

        #region ActionGroup

        protected override IEnumerator updateActions()
        {
            bool didSucceed = true;

            // Skip the first loop if we start in reverse order
            int direction = Direction;
            // Starting in reverse on the first loop has nothing to rewind, so the group goes
            // straight to the wait below.
            if (direction > 0 || CurrentLoopCount != 0)
            {
                float? currentActionElapsedTime = null;
                // The bool cast uses Unity's object check, so a null or destroyed action ends the
                // pass.
                while ((bool)(_currentAction = getNextAction(_currentAction)))
                {
                    var timedAction = _currentAction as ITimedAction;
                    // Non-timed actions cannot be stepped backward, so they run forward even in
                    // reverse.
                    if (_direction > 0 || timedAction == null)
                    {
                        // End loop on failure, but not if the loop was ended from a change in direction
                        while (true)
                        {
                            // A reversal during a timed action stops it and keeps its elapsed
                            // time, so the next step rewinds from that point rather than from its
                            // full duration.
                            if (_didDirectionChange && timedAction != null)
                            {
                                currentActionElapsedTime = timedAction.ElapsedTime;
                                _currentAction.endAction(true);
                            }
                            else
                            {
                                _didDirectionChange = false;
                                _currentAction.beginAction();
                            }

                            // Bail if at any point the action was finished or the direction changed
                            if (_currentAction == null || _currentAction.IsDone)
                            {
                                break;
                            }

                            yield return null;
                        }

                        // Bail if the action was unsuccessful
                        if (!_currentAction.DidSucceed)
                        {
                            didSucceed = false;
                            break;
                        }

                        // Reset the current action
                        if (_currentAction != null)
                        {
                            _currentAction.resetAction();
                        }
                    }
                    else
                    {
                        // Go backward until the last timed action is complete
                        float time;
                        // For example, with Duration 2, elapsed 1.5 at reversal and deltaTime 0.5,
                        // the times are 1.0, 0.5 and 0.0, ending in three frames. Without a saved
                        // time the rewind starts from the full duration.
                        if (currentActionElapsedTime == null)
                        {
                            time = timedAction.Duration;
                        }
                        else
                        {
                            time = currentActionElapsedTime.Value;
                            currentActionElapsedTime = null;
                        }

                        while (true)
                        {
                            time += (Time.deltaTime * _direction);
                            time = Mathf.Clamp(time, 0, timedAction.Duration);

                            // End loop on failure
                            didSucceed = timedAction != null && timedAction.updateTimedAction(time);
                            var doneGoingBackward = _direction < 0 && time <= 0;
                            // Covers a second reversal mid-rewind, where the time climbs back up
                            // toward Duration.
                            var doneGoingForward = _direction > 0 && time >= timedAction.Duration;
                            if (!didSucceed || doneGoingBackward || doneGoingForward)
                            {
                                break;
                            }

                            yield return null;
                        }

                        _didDirectionChange = false;
                    } // End backward update
                } // End loop per action
            } // End if direction > 0 || not the first loop

            // Pause until the ping-pong is finished
            if (_isContinuous)
            {
                // Set directly rather than through Direction, so no pending change is raised.
                _direction *= -1;
            }
            else
            {
                IsWaiting = true;
                // Only a change of Direction from outside ends this wait.
                while (!_didDirectionChange)
                {
                    yield return null;
                }
                IsWaiting = false;
            }

            // End current loop/action
            endGroupAction(didSucceed);
        }

        #endregion
    }
}
