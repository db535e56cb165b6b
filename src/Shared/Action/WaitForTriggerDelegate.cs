/*
 * Sits on the trigger collider's GameObject and latches DidTrigger once a collider enters it or,
 * if initialised for exit, leaves it. The collider counts only if every GameObjectFilter on the
 * same GameObject includes its object. forceTrigger sets the flag directly.
 */
using UnityEngine;

namespace Shared.Action
{
    public class WaitForTriggerDelegate : MonoBehaviour
    {
        bool _isTriggerEnter;

        public bool DidTrigger { get; private set; }

        public void forceTrigger()
        {
            DidTrigger = true;
        }

        public void init(bool isTriggerEnter)
        {
            _isTriggerEnter = isTriggerEnter;
        }

        public void OnTriggerEnter(Collider other)
        {
            if (_isTriggerEnter && checkIsTarget(other.gameObject))
                DidTrigger = true;
        }

        public void OnTriggerExit(Collider other)
        {
            if (!_isTriggerEnter && checkIsTarget(other.gameObject))
                DidTrigger = true;
        }

        bool checkIsTarget(GameObject other)
        {
            // Starts true, so with no filters any collider counts; the loop stops at the first
            // filter that rejects.
            bool didSucceed = true;
            GameObjectFilter[] filters = GetComponents<GameObjectFilter>();
            foreach (GameObjectFilter filter in filters)
            {
                if (!filter.checkIsIncluded(other))
                {
                    didSucceed = false;
                    break;
                }
            }

            return didSucceed;
        }
    }
}
