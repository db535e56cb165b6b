/*
 * Serves as the base behaviour for screens pushed on UiManager's stack. onExit raises OnExit only
 * on a real exit, not when the object goes to the background, and onEnter raises OnEnterForeground
 * only when the object returns from the background. Items are registered through initUiItem; when
 * one that captures touches is pressed, the scene's TouchManager is cancelled and disabled until
 * that item's up event or until this object is destroyed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Shared;

namespace Shared
{
    public class UiObject : MonoBehaviour
    {

        // Types.
        public delegate void Delegate(UiObject uiObject);

        // Variables.
        private bool _didDisableTouch = false;
        /// <summary>
        /// Each item in this list was init'ed here and is uninit'ed in OnDestroy.
        /// </summary>
        private List<UiItem> _uiItems = new List<UiItem>();

        // Events.
        public event Delegate OnExit;
        public event Delegate OnEnterForeground;

        // Public.
        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
            this.attachAnchors();
        }

        public virtual void OnDestroy()
        {
            this.clearUiItems();
            // Clearing the events drops every subscriber so none is invoked after destruction.
            this.OnExit = null;
            this.OnEnterForeground = null;

            // Re-enable scene input.
            if (_didDisableTouch == true)
            {
                // This covers destruction between a press and its release, when the up callback
                // would never run to re-enable input.
                SingletonBehavior<TouchManager>.Instance.enabled = true;
            }
        }

        public virtual void Update()
        {
        }

        public virtual void onEnter(bool fromBackground)
        {
            // Entering from the background so call the delegates.
            if (fromBackground == true && this.OnEnterForeground != null)
            {
                this.OnEnterForeground.Invoke(this);
            }
        }

        public virtual void onExit(bool toBackground)
        {
            // Only exit if not going to the background, otherwise it's just sleeping in the stack.
            if (toBackground == false && this.OnExit != null)
            {
                this.OnExit(this);
            }
        }

        private void attachAnchors()
        {
            // Set the top object anchor camera.
            tk2dCameraAnchor[] anchors = base.gameObject.GetComponentsInChildren<tk2dCameraAnchor>(true);
            // These anchors use the tk2dCamera.Instance camera.
            var unityCamera = tk2dCamera.Instance.GetComponent<UnityEngine.Camera>();
            for (int i = 0; i < anchors.Length; ++i)
            {
                anchors[i].AnchorCamera = unityCamera;
            }
        }

        public void initUiItem(UiItem item)
        {
            Debug.Assert(item != null);

            // Duplicates are logged and ignored, so init never runs twice and the down handler is
            // not subscribed twice.
            if (_uiItems.Contains(item))
            {
                Debug.LogError("Trying to initialize UI item more than once: " + item.Tk2dUiItem.name);
                return;
            }

            item.init();
            _uiItems.Add(item);
            // Each registered item disables scene input on press through
            // disableSceneInputCallback.
            item.OnDownEvent += this.disableSceneInputCallback;
        }

        private void clearUiItems()
        {
            foreach (UiItem item in _uiItems)
            {
                item.uninit();
            }

            _uiItems.Clear();
        }

        private void disableSceneInputCallback(UiItem item)
        {
            var touchManager = SingletonBehavior<TouchManager>.Instance;

            // Scene input won't be cancelled unless the button can capture touches.
            if (item.getWillCaptureTouches() && touchManager.enabled)
            {
                // The touch already in progress is cancelled before disabling, so the scene does
                // not keep acting on it.
                touchManager.cancelCurrentTouch();
                touchManager.enabled = false;
                // The up handler is added per press and removes itself when it runs, so it fires
                // once per press.
                item.OnUpEvent += this.enableSceneInputCallback;
                _didDisableTouch = true;
            }
        }

        private void enableSceneInputCallback(UiItem item)
        {
            item.OnUpEvent -= this.enableSceneInputCallback;
            SingletonBehavior<TouchManager>.Instance.enabled = true;
            _didDisableTouch = false;
        }

        public virtual bool getDestroyOnPop()
        {
            // Returning true makes UiManager.popObject destroy the game object; a subclass returns
            // false to keep it for reuse.
            return true;
        }

    }

}
