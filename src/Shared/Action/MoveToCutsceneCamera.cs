/*
 * Glides the main camera to where a cutscene's first shot places its camera. The cutscene is
 * briefly seeked so the shot camera's world position and rotation can be read. Its running time
 * and the main camera's transform are then put back. A ParallelGroup holding a RotateToQuaternion
 * and a MoveTo, both aimed at the main camera with this action's duration and ease, performs the
 * glide. The group's object is destroyed once it finishes.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;
using System;

namespace Shared.Action 
{
    public class MoveToCutsceneCamera : ActionBehavior 
	{
        #region Fields

        [SerializeField]
        private float _duration;

        [SerializeField]
        private EaseType _easeType;

        [SerializeField]
        private ActionTarget _cutscene = ActionTarget.Create<Cutscene>();

        #endregion

        #region Methods

        /// <summary>
        /// Sorts the cutscene's child shots by CutTime in ascending order and returns the first
        /// one. Returns null when the cutscene is null or has no shots.
        /// </summary>
        private CinemaShot getFirstShot(Cutscene cutscene)
        {
            CinemaShot shot = null;
            if (cutscene != null)
            {
                CinemaShot[] shots = cutscene.GetComponentsInChildren<CinemaShot>();
                if(shots.Length > 0)
                {
                    Array.Sort(shots, delegate(CinemaShot a, CinemaShot b) 
                    {
                        return a.CutTime.CompareTo(b.CutTime); 
                    });
                    shot = shots[0];
                }   
            }
            return shot;
        }

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            Cutscene cutscene = _cutscene.getObject<Cutscene>(this);
            if (cutscene != null && Camera.main != null)
            {
                TransformWrapper storedCamera = new TransformWrapper(Camera.main.transform);
                storedCamera.saveTransform();

                float storedRunningTime = cutscene.RunningTime;
                // An inactive cutscene is set to time zero before the first shot's camera is read.
                if (cutscene.State == Cutscene.CutsceneState.Inactive)
                {
                    cutscene.SetRunningTime(0.0f);
                }
                bool didGetTransform = false;
                Vector3 targetPosition = Vector3.zero;
                Quaternion targetRotation = Quaternion.identity;
                CinemaShot shot = getFirstShot(cutscene);
                if (shot != null)
                {
                    Camera cutsceneCamera = shot.shotCamera;

                    didGetTransform = true;
                    targetPosition = cutsceneCamera.transform.position;
                    targetRotation = cutsceneCamera.transform.rotation;
                }
                // The running time saved earlier is restored, and a cutscene that was inactive is
                // stopped again after the sampling.
                cutscene.SetRunningTime(storedRunningTime);
                if (cutscene.State == Cutscene.CutsceneState.Inactive)
                {
                    cutscene.Stop();
                }
                                
                // The main camera's saved transform is restored before the tween, so both tweens
                // start from where the camera stood when this action began.
                storedCamera.loadTransform();

                if (didGetTransform)
                {
                    GameObject actionTarget = Camera.main.gameObject;
                    ActionGroup action = ActionGroup.Create<ParallelGroup>(this.gameObject);
                    
                    RotateToQuaternion rotateAction = action.addAction<RotateToQuaternion>();
                    rotateAction.Duration = _duration;
                    rotateAction.EaseType = _easeType;
                    rotateAction.Target = actionTarget;
                    rotateAction.Rotation = targetRotation;

                    MoveTo moveAction = action.addAction<MoveTo>();
                    moveAction.Duration = _duration;
                    moveAction.EaseType = _easeType;
                    moveAction.Target = actionTarget;
                    moveAction.Position = targetPosition;

                    // Unity objects compare equal to null after destruction. If the group is
                    // destroyed elsewhere, the wait ends and the action reports failure.
                    while (action != null && !action.IsDone)
                    {
                        yield return null;
                    }

                    if (action != null)
                    {
                        Destroy(action.gameObject);
                        didSucceed = true;
                    }
                }
            }
            endAction(didSucceed);
            yield break;
        }

        #endregion
    }
}
