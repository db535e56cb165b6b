/*
 * Eases a plain number from 0 to 1 over Duration and hands each sampled value to OnUpdate
 * subscribers, who map it onto whatever they animate. Subscribers are dropped when the action is
 * destroyed.
 */
using UnityEngine;
using System;

namespace Shared.Action
{
    public class TweenValue : TimedAction
    {
        public delegate void TweenDelegate(float value);
        public event TweenDelegate OnUpdate;

        [SerializeField]
        EaseType _easeType;

        VectorEaser _easer;

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        protected override void onDestroyAction()
        {
            OnUpdate = null;
        }

        public override bool beginTimedAction()
        {
            _easer = new VectorEaser(Duration, _easeType, 1);
            _easer.addValue(0, 1);
            return true;
        }

        public override bool updateTimedAction(float time)
        {
            _easer.setCurrentTime(time);

            // Without subscribers the easer still advances, and the update still succeeds.
            if (OnUpdate != null)
                OnUpdate(_easer.getValueAtIndex(0));

            return true;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
