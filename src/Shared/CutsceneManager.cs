/*
 * Plays queued cutscenes one at a time and tracks whether a cutscene sequence is on. playCutscene
 * appends to a queue and starts playback only when no cutscene is current. Each cutscene's finish
 * event, or stopCutscene, clears the current cutscene, unsubscribes the handler and starts the
 * next queued one. When a cutscene ends and the queue is empty, a black camera covers the screen
 * for two frames. The sequence flag keeps the screen awake while on and is pushed to listeners,
 * who also get the current value as soon as they subscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Shared {
    public class CutsceneManager : SingletonBehavior<CutsceneManager> {
        public delegate void CutsceneToggleDelegate(bool isEnabled);
        public delegate void CutsceneDelegate(CinemaDirector.Cutscene cutscene);

        /// <summary>
        /// The add accessor calls the new handler at once with the current flag, so a late
        /// subscriber starts with the right state instead of waiting for the next toggle.
        /// </summary>
        public event CutsceneToggleDelegate OnToggleCutsceneSequence {
            add {
                _onToggleCutsceneSequence += value;
                if (value != null) {
                    value(_isCutsceneSequenceEnabled);
                }
            }
            remove {
                _onToggleCutsceneSequence -= value;
            }
        }
        public event CutsceneDelegate OnPlayCutscene;

        public string CurrentEvent {
            get;
            set;
        }

        /// <summary>
        /// FIFO of cutscenes waiting to play; created in init, and playNextCutscene always takes
        /// index 0.
        /// </summary>
        private List<CinemaDirector.Cutscene> _cutsceneQueue;
        /// <summary>
        /// Non-null from the moment playNextCutscene starts a cutscene until onCutsceneFinished
        /// runs; playCutscene uses null here to decide whether to start playback.
        /// </summary>
        private CinemaDirector.Cutscene _currentCutscene;
        private bool _isCutsceneSequenceEnabled;

        private event CutsceneToggleDelegate _onToggleCutsceneSequence;

        protected override bool getIsCrossSceneBehavior() {
            return true;
        }

        public CinemaDirector.Cutscene getCurrentCutscene() {
            return _currentCutscene;
        }

        protected override void init() {
            base.init();
            _cutsceneQueue = new List<CinemaDirector.Cutscene>();
        }

        public override void OnDestroy() {
            base.OnDestroy();
            _onToggleCutsceneSequence = null;
        }

        /// <summary>
        /// Only an actual change acts: enabling sets NeverSleep at once, disabling restores the
        /// system setting after a delay, and listeners are told only on a change.
        /// </summary>
        public void setIsCutsceneSequenceEnabled(bool isEnabled) {
            if (isEnabled != _isCutsceneSequenceEnabled) {
                _isCutsceneSequenceEnabled = isEnabled;
                if (_isCutsceneSequenceEnabled) {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                } else {
                    StartCoroutine(delayRevertingSleepTimeout());
                }

                if (_onToggleCutsceneSequence != null) {
                    _onToggleCutsceneSequence(isEnabled);
                }
            }
        }

        /// <summary>
        /// After 5 seconds the system sleep setting is restored only if the sequence is still off,
        /// so a quick off-then-on toggle leaves NeverSleep in place.
        /// </summary>
        private IEnumerator delayRevertingSleepTimeout() {
            yield return new WaitForSeconds(5.0f);
            if (!_isCutsceneSequenceEnabled) {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }

        public bool getIsCutsceneSequenceEnabled() {
            return _isCutsceneSequenceEnabled;
        }

        /// <summary>
        /// Returns a new list, empty for a null cutscene or when no ShotTrack sits under
        /// DirectorGroup; only timeline items that are CinemaShot are kept, in track order.
        /// </summary>
        public static List<CinemaDirector.CinemaShot> GetShots(CinemaDirector.Cutscene cutscene) {
            List<CinemaDirector.CinemaShot> shots = new List<CinemaDirector.CinemaShot>();
            if (cutscene != null) {
                CinemaDirector.ShotTrack shotTrack = cutscene.DirectorGroup.GetComponentInChildren<CinemaDirector.ShotTrack>();
                if (shotTrack != null) {
                    CinemaDirector.TimelineItem[] timelineItems = shotTrack.GetTimelineItems();
                    foreach (var timelineItem in timelineItems) {
                        CinemaDirector.CinemaShot shot = timelineItem as CinemaDirector.CinemaShot;
                        if (shot != null) {
                            shots.Add(shot);
                        }
                    }
                }
            }

            return shots;
        }

        public Camera getCutsceneCamera() {
            Camera camera = null;

            List<CinemaDirector.CinemaShot> shots = GetShots(_currentCutscene);
            // Sorted by fire time, the camera is that of the last shot started before the running
            // time, the final shot included; null before the first shot.
            if (shots.Count > 0) {
                shots.Sort((CinemaDirector.CinemaShot a, CinemaDirector.CinemaShot b) => {
                    return a.Firetime.CompareTo(b.Firetime);
                });

                // Example: shots firing at 0, 4 and 9 with running time 5 take the cameras at 0
                // and then 4, break at 9, and return the camera of the 4 shot; a shot whose fire
                // time equals the running time counts as started.
                for (int arrayIndex = 0; arrayIndex < shots.Count; ++arrayIndex) {
                    if (shots[arrayIndex].Firetime > _currentCutscene.RunningTime) {
                        break;
                    }
                    camera = shots[arrayIndex].shotCamera;
                }
            }
            return camera;
        }

        /// <summary>
        /// A paused cutscene is resumed in place rather than queued; any other cutscene is
        /// appended, so adding the same one twice queues it twice.
        /// </summary>
        public void playCutscene(CinemaDirector.Cutscene cutscene) {
            if (cutscene != null) {
                if (cutscene.State == CinemaDirector.Cutscene.CutsceneState.Paused) {
                    cutscene.Play();
                }
                else {
                    _cutsceneQueue.Add(cutscene);

                    // Playback starts only when no cutscene is playing; otherwise the finish
                    // handler plays it later.
                    if (_currentCutscene == null) {
                        playNextCutscene();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no cutscene is current.
        /// </summary>
        public void playCutscene() {
            playCutscene(_currentCutscene);
        }

        /// <summary>
        /// Inactive cutscenes are ignored; the finish handler is then called directly with the
        /// cutscene as sender, which clears the current cutscene and starts the next queued one.
        /// </summary>
        public void stopCutscene(CinemaDirector.Cutscene cutscene) {
            if (cutscene != null && cutscene.State != CinemaDirector.Cutscene.CutsceneState.Inactive) {
                cutscene.Stop();

                // propogate to clean-up for hide-on-play objects
                onCutsceneFinished(cutscene, null);
            }
        }

        /// <summary>
        /// Builds a camera that renders no layers (cullingMask 0) over a solid black clear, so the
        /// frame it draws is plain black.
        /// </summary>
        private IEnumerator addBlankCamera() {
            GameObject blankCameraObject = new GameObject("BlankCamera");
            Camera blankCamera = blankCameraObject.AddComponent<Camera>();
            blankCamera.clearFlags = CameraClearFlags.SolidColor;
            blankCamera.backgroundColor = Color.black;
            blankCamera.cullingMask = 0;

            // Raises the blank camera above whatever it has met so far; with depths 1 then 3 it
            // goes to 2, then 4, ending above every other camera.
            foreach (var other in Camera.allCameras) {
                if (other != blankCamera && other.depth > blankCamera.depth) {
                    blankCamera.depth = other.depth + 1;
                }
            }

            // Two yields keep the black camera for two frames before it is destroyed.
            yield return null;
            yield return null;

            GameObject.Destroy(blankCameraObject.gameObject);
        }

        /// <summary>
        /// Null or inactive cutscenes are ignored.
        /// </summary>
        public void pauseCutscene(CinemaDirector.Cutscene cutscene) {
            if (cutscene != null && cutscene.State != CinemaDirector.Cutscene.CutsceneState.Inactive) {
                cutscene.Pause();
            }
        }

        public void pauseCutscene() {
            pauseCutscene(_currentCutscene);
        }

        /// <summary>
        /// The finish handler is attached before Play so a finish during Play is still seen. An
        /// empty queue starts the blank camera instead; since playCutscene calls this only right
        /// after adding, that happens only after a cutscene ends.
        /// </summary>
        private void playNextCutscene() {
            if (_cutsceneQueue.Count > 0) {
                _currentCutscene = _cutsceneQueue[0];
                _cutsceneQueue.RemoveAt(0);

                _currentCutscene.CutsceneFinished += onCutsceneFinished;
                _currentCutscene.Play();

                if (OnPlayCutscene != null) {
                    OnPlayCutscene(_currentCutscene);
                }
            }
            else {
                StartCoroutine(addBlankCamera());
            }
        }

        /// <summary>
        /// sender may be null or another object (stopCutscene passes e as null); the current
        /// cutscene and CurrentEvent are cleared either way before the next one is started.
        /// </summary>
        private void onCutsceneFinished(System.Object sender, CinemaDirector.CutsceneEventArgs e) {
            _currentCutscene = null;
            CurrentEvent = null;

            CinemaDirector.Cutscene cutscene = sender as CinemaDirector.Cutscene;
            if (cutscene != null) {
                cutscene.CutsceneFinished -= onCutsceneFinished;
            }

            playNextCutscene();
        }
    }
}
