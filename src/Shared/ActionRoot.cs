/*
 * Drives the single ActionBehavior on its GameObject and gives the ActionTargets in its tree a
 * name-to-object map. Start finds the behavior and plays it when _autoPlay is set. play builds the
 * map from the serialized list, then resets and begins the behavior. Once the behavior is done,
 * Update hands the whole tree back to ActionPool, unless _destroyOnDone is off or the root was
 * reset and not yet started again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared
{
    public class ActionRoot : MonoBehaviour
    {
        [SerializeField]
        bool _autoPlay = true;
        [SerializeField]
        bool _destroyOnDone = true;

        [SerializeField]
        List<ActionObjectData> _objects = new List<ActionObjectData>();

        /// <summary>
        /// Built only when needed and null until play or setObject, so getObject returns null
        /// before then.
        /// </summary>
        Dictionary<string, UnityEngine.Object> _objectMap = null;

        ActionBehavior _behavior = null;

        /// <summary>
        /// True between reset and the next Start, so a pooled root is not returned to the pool in
        /// that gap.
        /// </summary>
        bool _didReset = false;

        public void Start()
        {
            _didReset = false;

            initBehavior();

            if (_autoPlay)
            {
                play();
            }
        }

        /// <summary>
        /// Called by ActionPool on reuse. It restores the settings to their field defaults and
        /// drops the serialized list and the map, so objects from the earlier use are not carried
        /// over; the reused root gets objects only through setObject.
        /// </summary>
        public void reset()
        {
            _didReset = true;

            _autoPlay = true;
            _destroyOnDone = true;
            _objects = null;
            _objectMap = null;

            _behavior = null;
        }

        void initBehavior()
        {
            if (_behavior == null)
            {
                _behavior = GetComponent<ActionBehavior>();
            }
        }

        public ActionBehavior getBehavior()
        {
            initBehavior();

            return _behavior;
        }

        public void play()
        {
            // Does nothing in edit mode.
            if (Application.isPlaying)
            {
                initObjectMap();
                initBehavior();

                if (_behavior != null)
                {
                    _behavior.resetAction();
                    _behavior.beginAction();
                }
            }
        }

        void initObjectMap()
        {
            // The list is consumed once and then set to null, so a later play keeps the map and
            // any entries added by setObject. If a name appears twice, the later entry wins: two
            // door entries map door to the second object.
            if (_objects != null)
            {
                if (_objects.Count > 0)
                {
                    if (_objectMap == null)
                    {
                        _objectMap = new Dictionary<string, UnityEngine.Object>();
                    }

                    foreach (ActionObjectData objectData in _objects)
                    {
                        _objectMap[objectData.Name] = objectData.Object;
                    }
                }

                _objects = null;
            }
        }

        public void Update()
        {
            if (_destroyOnDone
                && !_didReset)
            {
                // A root with no ActionBehavior is pooled on its first Update.
                if (_behavior == null 
                    || _behavior.IsDone)
                {
                    ActionPool.Instance.destroyActionRoot(this);
                }
            }
        }

        public UnityEngine.Object getObject(string name)
        {
            UnityEngine.Object o = null;
            if (_objectMap != null)
            {
                _objectMap.TryGetValue(name, out o);
            }
            return o;
        }

        public void setObject(string name, UnityEngine.Object obj)
        {
            if (_objectMap == null)
            {
                _objectMap = new Dictionary<string, UnityEngine.Object>();
            }
            _objectMap[name] = obj;
        }

        public T getAction<T>(string name) where T : ActionBehavior
        {
            T action = null;
            initBehavior();

            if (_behavior != null)
            {
                action = _behavior.getAction<T>(name);
            }

            return action;
        }

        public void skipToAction(ActionBehavior behavior)
        {
            initBehavior();

            if (_behavior != null && behavior != null)
            {
                skipToAction(_behavior.gameObject, behavior.gameObject);
            }
        }

        /// <summary>
        /// Searches depth-first for targetAction and removes every branch passed on the way, so the
        /// target becomes the first remaining action. Returns true once the target is reached.
        /// </summary>
        bool skipToAction(GameObject currentAction, GameObject targetAction)
        {
            bool didSkip = false;

            if (currentAction == targetAction)
            {
                didSkip = true;
            }
            else if (currentAction != null)
            {
                Transform currentTransform = currentAction.transform;
                while (currentTransform != null
                    && currentTransform.childCount > 0)
                {
                    // The loop always reads child 0. A subtree without the target is removed with
                    // DestroyImmediate, which lowers childCount at once so the next sibling moves
                    // to index 0; Destroy waits until the end of the frame and would leave the
                    // same child in place.
                    GameObject go = currentTransform.GetChild(0).gameObject;

                    if (go == targetAction)
                    {
                        didSkip = true;
                        break;
                    }
                    else
                    {
                        // For example, with children A and then B, where B holds the target, A is
                        // searched, its children are destroyed and then A itself. B becomes child
                        // 0 and the search goes into B. Siblings after the target's branch remain.
                        didSkip = skipToAction(go, targetAction);
                        if (didSkip)
                        {
                            break;
                        }

                        DestroyImmediate(go);
                    }
                }
            }

            return didSkip;
        }
    }
}
