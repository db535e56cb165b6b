/*
 * Swings a target GameObject around a pivot object to a given world position, easing both its
 * distance from the pivot and its direction from the pivot. Each frame the target is placed at the
 * pivot's current position plus the blended direction times the blended distance, so the path is
 * an arc rather than a straight line. It succeeds when the easer finishes and fails if either
 * object is missing or is destroyed first.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Shared.Action
{
    public class RotatePosition : ActionBehavior
    {
        #region Fields

        [SerializeField]
        private ActionTarget _target = ActionTarget.Create<GameObject>();

        [SerializeField]
        private ActionTarget _pivotObject = ActionTarget.Create<GameObject>();

        [SerializeField]
        private Vector3 _position;

        [SerializeField]
        private float _duration;

        [SerializeField]
        private EaseType _easeType;

        #endregion

        #region Getters & Setters

        public GameObject Target
        {
            get { return _target.getObject<GameObject>(this); }
            set { _target.setObject(value); } 
        }
        
        public GameObject PivotObject
        {
            get { return _pivotObject.getObject<GameObject>(this); }
            set { _pivotObject.setObject(value); }
        }
        
        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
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

        #endregion

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            GameObject target = Target;
            GameObject pivotObject = PivotObject;
            if (target != null && pivotObject != null)
            {
                VectorEaser easer = new VectorEaser(_duration, _easeType, 2);

                // The end distance is measured from the pivot's position at the start. The pivot
                // is re-read every frame, however, so a moving pivot carries the target with it.
                Vector3 pivotToPosition = _position - pivotObject.transform.position;
                float startDistance = (pivotObject.transform.position - target.transform.position).magnitude;

                // Index 0 eases the distance from the pivot; index 1 eases a 0 to 1 blend between
                // the start and end directions.
                easer.addValue(startDistance, pivotToPosition.magnitude);
                easer.addValue(0.0f, 1.0f);
                Transform targetTransform = target.transform;
                Quaternion startPositionRotation = Quaternion.LookRotation((targetTransform.position - pivotObject.transform.position).normalized);
                Quaternion endPositionRotation = Quaternion.LookRotation(pivotToPosition.normalized);

                while (target != null && pivotObject != null)
                {
                    float distance = easer.getValueAtIndex(0);
                    float slerpTime = easer.getValueAtIndex(1);
                    // Example: with the pivot at the origin, the target at (0, 0, 5) and the
                    // position at (5, 0, 0), both distances are 5. At a blend of 0.5 the direction
                    // has turned 45 degrees, placing the target near (3.54, 0, 3.54).
                    Quaternion positionRotation = Quaternion.Slerp(startPositionRotation, endPositionRotation, slerpTime);
                    targetTransform.position = pivotObject.transform.position + (positionRotation * Vector3.forward) * distance;

                    if (easer.getIsDone())
                    {
                        didSucceed = true;
                        break;
                    }

                    // The easer is updated after the yield, so the first placement uses the
                    // easer's values before its first update.
                    yield return null;
                    easer.update();
                }
            }
            endAction(didSucceed);
        }

        #endregion
    }
}
