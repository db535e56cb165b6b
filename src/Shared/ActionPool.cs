/*
 * Recycles action GameObjects instead of destroying them. destroyActionRoot walks an action tree
 * and, for each object, keeps the first ActionBehavior only if it implements IActionPoolObject.
 * That behavior is queued by concrete type in the root pool or the behavior pool. Other objects
 * are stripped to a bare GameObject and queued for reuse. createAction, createActionRoot and
 * createGameObject draw from these queues first and build new objects only when a queue is empty.
 * Pooled objects sit inactive under this singleton, which is not kept across scenes.
 */
using UnityEngine;
using Shared.TransformExtensions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Shared
{
    public class ActionPool : SingletonBehavior<ActionPool>
    {
        /// <summary>
        /// Holds behaviors from the object that carried the ActionRoot. _actionBehaviorPool holds
        /// behaviors from other objects in a tree.
        /// </summary>
        Dictionary<Type, Queue<ActionBehavior>> _actionRootPool = new Dictionary<Type, Queue<ActionBehavior>>();
        Dictionary<Type, Queue<ActionBehavior>> _actionBehaviorPool = new Dictionary<Type, Queue<ActionBehavior>>();
        /// <summary>
        /// Holds bare objects that have only their Transform left.
        /// </summary>
        Queue<GameObject> _gameObjectPool = new Queue<GameObject>();

        protected override bool getIsCrossSceneBehavior()
        {
            return false;
        }

        Queue<ActionBehavior> getActionRootPool(Type type)
        {
            Queue<ActionBehavior> pool;
            if (!_actionRootPool.TryGetValue(type, out pool))
            {
                pool = new Queue<ActionBehavior>();
                _actionRootPool[type] = pool;
            }
            return pool;
        }

        Queue<ActionBehavior> getActionBehaviorPool(Type type)
        {
            Queue<ActionBehavior> pool;
            if (!_actionBehaviorPool.TryGetValue(type, out pool))
            {
                pool = new Queue<ActionBehavior>();
                _actionBehaviorPool[type] = pool;
            }
            return pool;
        }

        public GameObject createGameObject()
        {
            GameObject go = null;
            if (_gameObjectPool.Count > 0)
            {
                go = _gameObjectPool.Dequeue();
                // Reset so the object matches a newly built one: no parent, default layer, local
                // transform reset, and active.
                go.transform.parent = null;
                go.layer = 0;

                go.transform.ResetLocalTransform ();

                go.SetActive(true);
            }
            else
            {
                go = new GameObject();
            }
            return go;
        }

        public T createAction<T>() where T : ActionBehavior
        {
            T action = null;
            Queue<ActionBehavior> pool = getActionBehaviorPool(typeof(T));
            if (pool.Count > 0)
            {
                // Entries are queued under their GetType, so they match T. A queued behavior that
                // has since been destroyed compares equal to null, and a fresh object is built
                // instead.
                action = pool.Dequeue() as T;
            }

            if (action == null)
            {
                GameObject go = createGameObject();
                // A new object gets only T, with no ActionRoot.
                action = go.AddComponent<T>();
            }
            else
            {
                resetActionBehavior(action);
            }
            return action;
        }

        void resetActionBehavior(ActionBehavior actionBehavior)
        {
            GameObject go = actionBehavior.gameObject;
            // Detached and reset like a reused plain object.
            go.transform.parent = null;
            go.layer = 0;
            go.transform.ResetLocalTransform();

            actionBehavior.resetAction();

            // Every pooled behavior implements IActionPoolObject, because poolActionBehavior
            // queues no other kind, so this cast holds for anything dequeued.
            IActionPoolObject actionPoolObject = actionBehavior as IActionPoolObject;
            actionPoolObject.onRemoveFromPool();

            // The object is activated last, after resetAction and onRemoveFromPool have run on the
            // inactive object.
            go.SetActive(true);
        }

        public T createActionRoot<T>() where T : ActionBehavior
        {
            T action = null;
            Queue<ActionBehavior> pool = getActionRootPool(typeof(T));
            if (pool.Count > 0)
            {
                action = pool.Dequeue() as T;

                // Start the action root after the end of the frame.
                if (action != null)
                {
                    resetActionBehavior(action);

                    ActionRoot actionRoot = action.GetComponent<ActionRoot>();
                    // reset sets _didReset, so the root's Update does not send it back to the pool
                    // before it is started again.
                    actionRoot.reset();

                    // Unity calls Start only once per component, and this root already started
                    // before it was pooled, so Start is queued to run again. The null check covers
                    // a root destroyed before the queued call runs.
                    LateUpdateManager.Instance.addAction(
                        delegate ()
                    {
                        if (actionRoot != null)
                        {
                            actionRoot.Start();
                        }
                    });
                }
            }

            if (action == null)
            {
                GameObject go = createGameObject();
                // A new root gets its ActionRoot before T, and Unity's own Start call then plays
                // it.
                go.AddComponent<ActionRoot>();
                action = go.AddComponent<T>();
            }
            return action;
        }

        public void destroyActionRoot(ActionRoot actionRoot)
        {
            if (actionRoot != null)
            {
                // The result includes the root's own object and inactive descendants. The array is
                // a snapshot, so moving objects into the pool during the loop does not change it.
                Component[] components = actionRoot.GetComponentsInChildren<Transform>(true);
                foreach (Transform transform in components)
                {
                    if (transform.gameObject == actionRoot.gameObject)
                    {
                        // Only the root's own object passes the ActionRoot. That keeps the
                        // ActionRoot component and sends the behavior to the root pool.
                        poolActionBehavior(actionRoot.gameObject, actionRoot);
                    }
                    else
                    {
                        poolActionBehavior(transform.gameObject, null);
                    }
                }
            }
        }

        void poolActionBehavior(GameObject go, ActionRoot actionRoot)
        {
            IActionPoolObject actionPoolObject = null;
            ActionBehavior actionBehavior = null;

            // For example, with Transform, a renderer, a poolable behavior X and a behavior Y, the
            // renderer is destroyed, X is kept and Y is destroyed.
            Component[] components = go.GetComponents<Component>();
            foreach (Component component in components)
            {
                // Destroy unrecognized components.
                if (!(component is Transform)
                    && component != actionRoot)
                {
                    if (actionBehavior == null)
                    {
                        actionBehavior = component as ActionBehavior;
                        if (actionBehavior == null)
                        {
                            Destroy(component);
                        }
                        else
                        {
                            actionPoolObject = actionBehavior as IActionPoolObject;
                            if (actionPoolObject == null)
                            {
                                // Destroy takes effect at the end of the frame, so disabling the
                                // behavior stops it updating until then.
                                actionBehavior.enabled = false;
                                Destroy(component);
                            }
                        }
                    }
                    else
                    {
                        Destroy(component);
                    }
                }
            }

            // With no poolable behavior, the ActionRoot is removed too and the object joins the
            // plain GameObject pool.
            if (actionPoolObject == null)
            {
                Destroy(actionRoot);
                poolGameObject(go);
            }
            else
            {
                // The object keeps its behavior, sits under the pool while inactive, and later
                // goes back out through createAction or createActionRoot.
                go.transform.parent = transform;
                go.SetActive(false);

                Queue<ActionBehavior> pool;
                if (actionRoot == null)
                {
                    pool = getActionBehaviorPool(actionBehavior.GetType());
                }
                else
                {
                    pool = getActionRootPool(actionBehavior.GetType());
                }
                pool.Enqueue(actionBehavior);
            }
        }

        void poolGameObject(GameObject go)
        {
            // Renamed to a fixed name, since createGameObject hands the object out again as if it
            // were new.
            go.name = "GameObject";
            go.transform.parent = transform;
            go.SetActive(false);
            _gameObjectPool.Enqueue(go);
        }
    }
}
