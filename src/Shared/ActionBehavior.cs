/*
 * Base for coroutine-driven actions in a tree of GameObjects. beginAction starts the subclass's
 * updateAction enumerator once. endAction stops it and records done and success, and resetAction
 * clears both so the action can run again. Groups call beginAction repeatedly, some every frame,
 * which is why it ignores calls while running or done. Re-enabling a deactivated GameObject
 * resumes the same enumerator. Destroying an unfinished action calls the cancel or skip hook
 * before the destroy hook.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace Shared
{
    /// <summary>
    /// Unity callbacks also run in the editor, which is why OnDestroy checks Application.isPlaying
    /// before skipping.
    /// </summary>
    [ExecuteInEditMode]
    public abstract class ActionBehavior : MonoBehaviour
    {
        [SerializeField] private bool _shouldLog;

        private bool _isDone;
        private bool _didSucceed;
        private bool _didDisableCoroutine;

        private IEnumerator _actionCoroutine;

        #region Properties

        public bool DidSucceed { get { return _didSucceed; } }
        public bool IsDone { get { return _isDone; } }

        public bool IsRunning
        {
            get { return _actionCoroutine != null; }
        }

        #endregion

        /// <summary>
        /// Takes a pooled action, names it after its type unless a name is given, and reparents it
        /// under parent so groups find it as a child.
        /// </summary>
        public static T CreateAction<T>(Transform parent, string name = null) where T : ActionBehavior
        {
            var action = SingletonBehavior<ActionPool>.Instance.createAction<T>();
            var actionGameObject = action.gameObject;
            actionGameObject.name = name ?? typeof(T).Name;
            actionGameObject.transform.parent = parent;
            return action;
        }

        #region Unity Callbacks

        public virtual void Awake()
        {
            
        }

        public virtual void Start()
        {
            
        }

        public void OnDestroy()
        {
            // While a scene is loading, neither the cancel nor the skip hook runs. Otherwise a
            // running action is cancelled, and one not yet finished is skipped in play mode only.
            // onDestroyAction runs in every case.
            if (!SceneLoader.GetIsLoading(true))
            {
                if (IsRunning)
                {
                    onCancelAction();
                }
                else if (!IsDone && Application.isPlaying)
                {
                    onSkipAction();
                }
            }

            onDestroyAction();
        }

        #endregion

        #region ActionBehavior

        #region Overridable

        protected abstract IEnumerator updateAction();
        protected virtual void onSkipAction()
        {}

        protected virtual void onCancelAction()
        {}

        protected virtual void onDestroyAction()
        {}

        #endregion

        #region Query

        /// <summary>
        /// GetComponentsInParent starts at this object and walks upward, so the first entry is the
        /// nearest ActionRoot, possibly this one. Returns null when there is none.
        /// </summary>
        public ActionRoot getRoot()
        {
            ActionRoot root = null;
            var roots = GetComponentsInParent<ActionRoot>(true);
            if (roots.Length > 0)
            {
                root = roots[0];
            }
            return root;
        }

        public ActionBehavior getAction(string name)
        {
            return getAction<ActionBehavior>(name);
        }

        /// <summary>
        /// Searches this object and all descendants, inactive ones included, and returns the first
        /// with a matching name, or null.
        /// </summary>
        public T getAction<T>(string name) where T : ActionBehavior
        {
            T result = null;
            var actions = GetComponentsInChildren<T>(true);
            foreach (T child in actions)
            {
                if (child.name == name)
                {
                    result = child;
                    break;
                }
            }

            return result;
        }

        #endregion

        #region Perform

        /// <summary>
        /// Unity stops a GameObject's coroutines when it is deactivated. Restarting the saved
        /// enumerator here resumes the action where it left off instead of starting over.
        /// </summary>
        public virtual void OnEnable()
        {
            if (_didDisableCoroutine)
            {
                _didDisableCoroutine = false;
                if (_actionCoroutine != null)
                {
                    StartCoroutine(_actionCoroutine);
                }
            }
        }

        public virtual void OnDisable()
        {
            if (_actionCoroutine != null)
            {
                _didDisableCoroutine = true;
            }
        }

        private void triggerBreakpoint(ActionBreakpointType currentState)
        {
        }

        public void beginAction()
        {
            // Starts only once per reset and only while active in the hierarchy, so repeated calls
            // from a parent group are harmless.
            if (_actionCoroutine == null && !_isDone && gameObject.activeInHierarchy)
            {
                logAction("Beginning action");

                triggerBreakpoint(ActionBreakpointType.OnBegin);
                _actionCoroutine = updateAction();
                // A null enumerator counts as an immediate success.
                if (_actionCoroutine == null)
                {
                    endAction(true);
                }
                else
                {
                    StartCoroutine(_actionCoroutine);
                }
            }
        }

        public void endAction(bool didSucceed = true)
        {
            // this != null uses Unity's check for a destroyed object. The _isDone test makes any
            // later call a no-op, so the first result sticks.
            if (this != null && !_isDone)
            {
                if (_actionCoroutine != null)
                {
                    StopCoroutine(_actionCoroutine);
                    _actionCoroutine = null;
                }

                _isDone = true;
                _didSucceed = didSucceed;

                if (!_didSucceed)
                {
                    Debug.Log("Action failed: " + getTypedPath());
                }

                logAction("Ending action");

                triggerBreakpoint(ActionBreakpointType.OnEnd);
            }
        }

        /// <summary>
        /// Stops any running coroutine and clears the flags so beginAction will start a fresh
        /// enumerator.
        /// </summary>
        public virtual void resetAction()
        {
            _isDone = false;
            _didSucceed = false;
            _didDisableCoroutine = false;
            if (_actionCoroutine != null)
            {
                StopCoroutine(_actionCoroutine);
                _actionCoroutine = null;
            }
        }

        #endregion

        #region Private

        private void logAction(string message)
        {
            if (_shouldLog)
            {
                Debug.Log(getTypedPath() + ": " + message);
            }
        }

        /// <summary>
        /// Builds the path from the root down, using the type name for any object that holds an
        /// action. For example, an object Door with a child Open holding a MoveBy gives
        /// /Door/MoveBy.
        /// </summary>
        private string getTypedPath()
        {
            var builder = new StringBuilder();
            for (var parent = transform; parent != null; parent = parent.parent)
            {
                var path = parent.name;
                var typedParent = parent.GetComponent<ActionBehavior>();
                if (typedParent != null)
                {
                    path = typedParent.GetType().Name;
                }

                builder.Insert(0, "/" + path);
            }

            return builder.ToString();
        }

        #endregion

        #endregion
    }
}
