/*
 * Eases a target GameObject's rotation toward a given quaternion over a duration, in world or
 * local space. In plain mode each frame writes the slerp between the starting rotation and the
 * goal. In additive mode only the change between this frame's slerp and the previous frame's is
 * applied on top of the current rotation, so rotations made by others during the tween are kept.
 * The class can be pooled, and leaving the pool clears its settings.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Shared.Action 
{
    #region RotateToQuaternion

    public class RotateToQuaternion : ActionBehavior, IActionPoolObject
    {
        #region Fields

        [SerializeField]
        private ActionTarget _target = ActionTarget.Create<GameObject>();

        [SerializeField]
        private float _duration;

        [SerializeField]
        private EaseType _easeType;

        [SerializeField]
        private Quaternion _rotation;

        [SerializeField]
        private bool _isLocal;

        [SerializeField]
        private bool _isAdditive;

        #endregion

        #region Getters & Setters

        public GameObject Target
        {
            get { return _target.getObject<GameObject>(this); }
            set { _target.setObject(value); } 
        }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        public Quaternion Rotation
        {
            get { return _rotation; }
            set { _rotation = value;}
        }

        public bool IsLocal
        {
            get { return _isLocal; }
            set { _isLocal = value; }
        }

        public bool IsAdditive
        {
            get { return _isAdditive; }
            set { _isAdditive = value; }
        }

        #endregion

		#region IActionPoolObject

		/// <summary>
		/// Clears the target, duration, goal and both flags so that a reused instance starts from
		/// defaults.
		/// </summary>
		public void onRemoveFromPool ()
		{
            Target = null;
            _duration = 0f;
            _rotation = Quaternion.identity;
            _isLocal = false;
            _isAdditive = false;
		}
		
		#endregion
	
		#region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            GameObject target = Target;
            if (target != null)
            {
                Transform targetTransform = target.transform;
                Quaternion startRotation = Quaternion.identity;
                if (_isLocal)
                {
                    startRotation = targetTransform.localRotation;
                }
                else
                {
                    startRotation = targetTransform.rotation;
                }

                // A single eased value running from 0 to 1 serves as the slerp factor.
                VectorEaser easer = new VectorEaser(_duration, _easeType, 1);
                easer.addValue(0.0f, 1.0f);

                // previousTime trails currentTime by one pass, so additive mode can take the
                // difference between consecutive steps.
                float previousTime = 0.0f;
                float currentTime = 0.0f;
                // Loops until the easer finishes. If the target's transform is destroyed, the loop
                // ends and the action fails.
                while (targetTransform != null)
                {
                    easer.update();
                    previousTime = currentTime;
                    currentTime = easer.getValueAtIndex(0);
                    Quaternion newRotation = Quaternion.Slerp(startRotation, _rotation, currentTime);
                    if (IsAdditive)
                    {
                        Quaternion previousRotation = Quaternion.Slerp(startRotation, _rotation, previousTime);
                        // Example: moving from 0.25 to 0.5 of a 90 degree turn, the delta is the
                        // step from 22.5 to 45 degrees. That 22.5 degree step is multiplied onto
                        // whatever the rotation is now.
                        Quaternion deltaRotation = newRotation * Quaternion.Inverse(previousRotation);
                        if (_isLocal)
                        {
                            newRotation = deltaRotation * targetTransform.localRotation;
                            targetTransform.localRotation = newRotation;
                        }
                        else
                        {
                            newRotation = deltaRotation * targetTransform.rotation;
                            targetTransform.rotation = newRotation;
                        }
                    }
                    else if (_isLocal)
                    {
                        targetTransform.localRotation = newRotation;
                    }
                    else
                    {
                        targetTransform.rotation = newRotation;
                    }

                    // The check comes after the write, so the last eased value is applied before
                    // success is reported.
                    if (easer.getIsDone())
                    {
                        didSucceed = true;
                        break;
                    }

                    yield return null;
                }
            }
            endAction(didSucceed);
        }

        #endregion
    }

    #endregion
}
