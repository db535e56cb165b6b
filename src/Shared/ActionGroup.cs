/*
 * Base for actions that run their child actions. updateAction repeats the subclass's updateActions
 * for MaxLoopCount loops and resets each direct child action before every loop. It then ends with
 * the combined success. Subclasses report each loop's result through endGroupAction, which can
 * turn the group's success from true to false but never back. Create builds a group from the pool,
 * as a root or a plain object, and addAction attaches children under it.
 */
using System.CodeDom;
using System.Collections;
using UnityEngine;

namespace Shared
{
    public abstract class ActionGroup : ActionBehavior
    {
        /// <summary>
        /// Zero or less means loop forever.
        /// </summary>
        [SerializeField] private int _maxLoopCount = 1;
        [SerializeField] private int _currentLoopCount;

        private bool _didGroupSucceed;

        #region Properties

        public int MaxLoopCount
        {
            get { return _maxLoopCount; }
            set { _maxLoopCount = value; }
        }

        public int CurrentLoopCount
        {
            get { return _currentLoopCount; }
        }

        #endregion

        /// <summary>
        /// With isRoot, a pooled ActionRoot object is used; otherwise the component is added to a
        /// fresh pooled GameObject. A loopCount of 0 or -1 makes the group repeat without end.
        /// </summary>
        public static T Create<T>(GameObject parent, bool isRoot = true, int loopCount = 1) where T : ActionGroup
        {
            T result = null;
            if (isRoot)
            {
                result = SingletonBehavior<ActionPool>.Instance.createActionRoot<T>();
            }
            else
            {
                var groupObject = SingletonBehavior<ActionPool>.Instance.createGameObject();
                result = groupObject.AddComponent<T>();
            }
            result.name = typeof(T).Name;
            result.MaxLoopCount = loopCount;
            if (parent != null)
            {
                result.transform.parent = parent.transform;
            }
            return result;
        }

        public T addAction<T>(string name = null) where T : ActionBehavior
        {
            return CreateAction<T>(transform, name);
        }

        #region ActionBehavior

        protected abstract IEnumerator updateActions();

        protected override IEnumerator updateAction()
        {
            var actionCoroutine = updateLoopActions();
            while (actionCoroutine.MoveNext())
            {
                yield return actionCoroutine.Current;
            }
        }

        protected void endGroupAction(bool didSucceed)
        {
            _didGroupSucceed = _didGroupSucceed && didSucceed;
        }

        /// <summary>
        /// Walks direct children in order. An inactive action is activated and counts as triggered.
        /// An active SequenceGroup gets the same request recursively, and any other active action
        /// is passed over. Stops at the first success and returns false when nothing was triggered.
        /// </summary>
        public bool triggerNextAction()
        {
            bool result = false;
            foreach (Transform child in transform)
            {
                var action = child.GetComponent<ActionBehavior>();
                if (action != null)
                {
                    if (action.gameObject.activeSelf)
                    {
                        var sequenceGroup = action as SequenceGroup;
                        if (sequenceGroup != null)
                        {
                            result = sequenceGroup.triggerNextAction();
                        }
                    }
                    else
                    {
                        action.gameObject.SetActive(true);
                        result = true;
                    }

                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Success starts at true for each run, so that endGroupAction can only lower it.
        /// </summary>
        public override void resetAction()
        {
            base.resetAction();
            _currentLoopCount = 0;
            _didGroupSucceed = true;
        }

        #region Private

        private IEnumerator updateLoopActions()
        {
            // For example, MaxLoopCount 3 runs loops with counts 0, 1 and 2. MaxLoopCount -1 never
            // leaves this loop, so endAction is reached only for a finite count.
            while (_currentLoopCount < _maxLoopCount || _maxLoopCount <= 0)
            {
                // Reset all children actions
                for (int i = 0; i < transform.childCount; ++i)
                {
                    var child = transform.GetChild(i);
                    var action = child.GetComponent<ActionBehavior>();
                    if (action != null)
                    {
                        action.resetAction();
                    }
                }

                // Update our current loop
                var loopCoroutine = updateActions();
                // Recorded so that a loop which finished without yielding can be detected below.
                var loopStartFrameCount = Time.frameCount;
                while (loopCoroutine.MoveNext())
                {
                    yield return loopCoroutine.Current;
                }

                _currentLoopCount += 1;

                // Surround ourselves in yield return so that infinite loops with no wait actions are still playable
                if (_maxLoopCount <= 0 && loopStartFrameCount == Time.frameCount)
                {
                    yield return null;
                }
            }

            endAction(_didGroupSucceed);
        }
        #endregion

        #endregion
    }
}
