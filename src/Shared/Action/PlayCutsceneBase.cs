/*
 * Runs a cutscene as an action. A subclass supplies the prefab, which is cloned under the current
 * scene, prepared and handed to CutsceneManager. The action then waits until the cutscene has
 * started and stopped again. handleChanges runs before the clone is destroyed, on a normal finish
 * and on cancel. While the action object is disabled, a playing cutscene is paused, and
 * re-enabling the object resumes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CinemaDirector;
using Shared;
using Shared.TransformExtensions;
using UnityEngine;

namespace Shared.Action
{
    public abstract class PlayCutsceneBase : ActionBehavior
    {
        protected CinemaDirector.Cutscene _cutscene;
        /// <summary>
        /// Set only when OnDisable paused a playing cutscene, so OnEnable resumes that cutscene and
        /// never starts one that was not running.
        /// </summary>
        bool _didPause = false;

        public override void OnEnable ()
        {
            base.OnEnable ();

            if( _cutscene != null && _didPause )
            {
                _didPause = false;
                CutsceneManager.Instance.playCutscene (_cutscene);
            }
        }

        public override void OnDisable ()
        {
            base.OnDisable ();

            if( _cutscene != null && _cutscene.State == Cutscene.CutsceneState.Playing )
            {
                _didPause = true;
                CutsceneManager.Instance.pauseCutscene (_cutscene);
            }
        }

        protected override void onCancelAction()
        {
            if (_cutscene != null)
            {
                // A cancel stops playback, applies the subclass's end state, then destroys the
                // clone. The wait loops in updateAction see the destroyed cutscene as null and end
                // without success.
                CutsceneManager.Instance.stopCutscene (_cutscene);

                handleChanges ();

                Destroy (_cutscene.gameObject);
            }
        }

        protected override void onDestroyAction()
        {
            // Clears the shared current event that WaitForCutsceneEvent compares against, but only
            // while SceneLoader reports that a load is in progress.
            if (SceneLoader.GetIsLoading (true))
            {
                CutsceneManager.Instance.CurrentEvent = null;
            }
        }

        protected abstract void handleChanges();

        protected abstract GameObject getCutscenePrefab();

        public void prepareCutscene()
        {
            // Hide the UI in cutscenes.
            List<CinemaDirector.CinemaShot> shots = CutsceneManager.GetShots(_cutscene);
            // For example, for layer 5, 1 << 5 is 32, and ANDing with ~32 clears just that bit
            // from each shot camera's mask.
            int mask = ~(1 << LayerMask.NameToLayer("UI"));
            foreach (CinemaDirector.CinemaShot shot in shots)
            {
                shot.shotCamera.cullingMask &= mask;
            }

            // The true argument includes inactive children, so GUIText components under disabled
            // objects are removed as well.
            GUIText[] bleepingGuiText = _cutscene.GetComponentsInChildren<GUIText>(true);
            foreach (GUIText text in bleepingGuiText)
            {
                Destroy(text);
            }

            // Every AudioListener in the clone, including inactive ones, is removed, so the
            // cutscene brings none of its own.
            AudioListener[] listeners = _cutscene.GetComponentsInChildren<AudioListener>(true);
            foreach (AudioListener listener in listeners)
            {
                Destroy(listener);
            }

            // Running time is reset to 0 and the cutscene is stopped, so the playback that
            // CutsceneManager starts begins from the start.
            _cutscene.SetRunningTime(0f);
            _cutscene.Stop();
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;

            GameObject cutscenePrefab = getCutscenePrefab();
            if (cutscenePrefab != null)
            {
                GameObject cutsceneObject = Instantiate(cutscenePrefab) as GameObject;
                cutsceneObject.name = cutscenePrefab.name; // Remove "(Clone)" from the name.
                cutsceneObject.transform.parent = Scene.Current ().transform;
                cutsceneObject.transform.ResetLocalTransform();
                cutsceneObject.SetActive(true);
                _cutscene = cutsceneObject.GetComponent<CinemaDirector.Cutscene>();

                if (_cutscene != null)
                {
                    prepareCutscene();

                    CutsceneManager.Instance.playCutscene(_cutscene);

                    // The first wait lets the cutscene reach Playing. Without it, the second loop
                    // would end at once while the cutscene is still Inactive. A cutscene destroyed
                    // by a cancel compares equal to null and ends both loops.
                    while (_cutscene != null 
                        && _cutscene.State != Cutscene.CutsceneState.Playing)
                    {
                        yield return null;
                    }

                    while (_cutscene != null 
                        && _cutscene.State != Cutscene.CutsceneState.Inactive)
                    {
                        yield return null;
                    }

                    // Reached with a live cutscene only after a normal finish; otherwise
                    // didSucceed stays false.
                    if (_cutscene != null)
                    {
                        handleChanges();

                        Destroy(_cutscene.gameObject);
                        didSucceed = true;
                    }
                }
            }

            endAction(didSucceed);
        }
    }
}
