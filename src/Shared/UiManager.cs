/*
 * Keeps a per-scene stack of UI screens and runs each push and pop through the same steps.
 * pushObject points the new object's camera anchors at the stored UI camera, runs the optional
 * transition, sends onExit(true) to the current top's UiObjects, reparents the new object under
 * the scene's root UI, pushes it, and sends onEnter(false). popObject undoes the entry's
 * transition, sends onEnter(true) to the topmost live entry, exits the popped object and may
 * destroy it. Entries whose object was destroyed stay in the list, and most lookups skip them. The
 * stack is cleared whenever a scene is about to load, and the tk2d asset platform is chosen once
 * at the first init.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;

namespace Shared
{
    public class UiManager : SingletonBehavior<UiManager>
    {

        // Variables.
        private static bool DidInit = false;
        /// <summary>
        /// Ordered bottom to top, so the last element is the top. An entry can hold a UiObject that
        /// Unity reports as null after it was destroyed.
        /// </summary>
        private List<UiObjectPushInfo> _objectStack = new List<UiObjectPushInfo>();
        private tk2dCamera _uiCamera = null;

        // Protected.
        protected override bool getIsCrossSceneBehavior()
        {
            return false;
        }

        protected override void init()
        {
            base.init();

            // DidInit is static, so platform selection happens once per process even if init runs
            // again for a later instance.
            if (!DidInit)
            {
                DidInit = true;

                this.initPlatform();
            }

            // Listen for when scenes changed so the stack can be cleared.
            SingletonBehavior<SceneLoader>.Instance.OnSceneWillLoad += delegate ()
            {
                // Passing false runs onExit(false) on live objects but does not destroy them.
                this.clearStack(false);
            };

            this.addToggleUiDebugButton();
        }

        // Public.
        public void addToggleUiDebugButton()
        {
            // Toggle UI off/on within layers.
            if (DebugManager.Instance.IsDebug)
            {
                // didToggle is captured by the delegate and so persists across presses: the first
                // press moves objects to the "Ignore" layer, the next moves them back to "UI".
                bool didToggle = false;
                SingletonBehavior<DebugManager>.Instance.setDebugButton("Toggle UI", delegate ()
                {
                // Toggle.
                for (int i = 0; i < _objectStack.Count - 1; ++i)
                    {
                        // The loop stops before Count - 1, so the top object is never moved and
                        // stays visible; with 3 entries only indices 0 and 1 toggle.
                        UiObject uiObject = _objectStack[i].UiObject;
                        if (uiObject != null)
                        {
                            uiObject.gameObject.SetLayer(didToggle ? "UI" : "Ignore", true);
                        }
                    }

                    didToggle = !didToggle;
                });
            }
        }

        public void cancelButtonPresses()
        {
            // Called without includeInactive, so only active tk2dUIItems under the root UI get
            // Exit.
            tk2dUIItem[] uiItemList = Scene.Current().getRootUi().GetComponentsInChildren<tk2dUIItem>();
            foreach (tk2dUIItem item in uiItemList)
            {
                item.Exit();
            }
        }

        private void clearStack(bool shouldDestroyObjects)
        {
            // Walks from top to bottom so the topmost object exits first; destroyed entries are
            // skipped.
            for (int i = _objectStack.Count - 1; i >= 0; --i)
            {
                UiObject uiObject = _objectStack[i].UiObject;
                if (uiObject != null)
                {
                    uiObject.onExit(false);

                    if (shouldDestroyObjects == true)
                    {
                        // This destroys the UiObject component itself, whereas popObject destroys
                        // the whole game object.
                        GameObject.Destroy(uiObject);
                    }
                }
            }

            _objectStack.Clear();
        }

        public void setUiCamera(tk2dCamera uiCamera)
        {
            _uiCamera = uiCamera;
        }

        public tk2dCamera getUiCamera()
        {
            return _uiCamera;
        }

        public UiObject getTopObject()
        {
            // On an empty stack the index is -1, which getObjectAtIndex turns into null; a
            // destroyed top also yields null.
            return getObjectAtIndex(_objectStack.Count - 1);
        }

        public T getObject<T>() where T : UiObject
        {
            T uiObject = null;

            // Searching from the top down returns the topmost T; the result is null when no live
            // entry is a T.
            for (int i = _objectStack.Count - 1; i >= 0; --i)
            {
                uiObject = _objectStack[i].UiObject as T;
                if (uiObject != null)
                {
                    break;
                }
            }

            return uiObject;
        }

        public int getObjectCount()
        {
            return _objectStack.Count;
        }

        public UiObject getObjectAtIndex(int index)
        {
            UiObject uiObject = null;
            // Only negative indices are guarded, so callers must keep the index below
            // getObjectCount() or the list throws.
            if (index >= 0)
            {
                uiObject = _objectStack[index].UiObject;
            }
            return uiObject;
        }

        public void setInputEnabled(bool enabled)
        {
            //Enable/Disable input on tk2d for all objects
            tk2dUIManager.Instance.InputEnabled = enabled;
        }

        private List<UiObjectPushInfo> getValidObjectStack()
        {
            // Builds a new list that keeps stack order; transitions receive this filtered copy
            // rather than _objectStack itself.
            var validStack = new List<UiObjectPushInfo>();

            foreach (UiObjectPushInfo pushInfo in _objectStack)
            {
                if (pushInfo.UiObject != null)
                {
                    validStack.Add(pushInfo);
                }
            }

            return validStack;
        }

        public void pushObject(UiObject uiObject, UiTransition transition)
        {
            // Set the top object anchor camera.
            tk2dCameraAnchor[] anchors = uiObject.GetComponentsInChildren<tk2dCameraAnchor>(true);
            // Requires setUiCamera to have been called first, because a null _uiCamera throws
            // here.
            var unityCamera = _uiCamera.GetComponent<UnityEngine.Camera>();
            foreach (tk2dCameraAnchor anchor in anchors)
            {
                anchor.AnchorCamera = unityCamera;
            }

            // Do the transition.
            if (transition != null)
            {
                // The transition runs before the new entry is added, so the last element it sees
                // is the current top.
                transition.doTransition(this.getValidObjectStack());
            }

            // Exit the current object.
            UiObject topObject = this.getTopObject();
            if (topObject != null)
            {
                // onExit(true) marks each UiObject under the old top as going to the background,
                // so their OnExit events are not raised.
                UiObject[] objectList = topObject.GetComponentsInChildren<UiObject>(true);
                foreach (UiObject obj in objectList)
                {
                    obj.onExit(true);
                }
            }

            // Parent the new object to the ui content.
            var transformWrapper = new TransformWrapper(uiObject.transform);
            // Setting transform.parent keeps the world position and changes the local values, so
            // the saved transform is reapplied after reparenting.
            transformWrapper.saveTransform();
            uiObject.transform.parent = Scene.Current().getRootUi().transform;
            transformWrapper.loadTransform(false, true, true, true);

            // Add the new object to the top of the stack.
            _objectStack.Add(new UiObjectPushInfo(uiObject, transition));

            // Enter the object.
            UiObject[] objects = uiObject.GetComponentsInChildren<UiObject>(true);
            // onEnter(false) marks a fresh push, so OnEnterForeground is not raised.
            foreach (UiObject obj in objects)
            {
                obj.onEnter(false);
            }
        }

        public void popObjectOrLoadScene(string sceneName, bool skipCallback = false)
        {
            // With one entry or none, a pop would leave nothing on screen, so the scene loads
            // instead: a Count of 1 loads sceneName, and a Count of 2 pops to the bottom screen.
            if (_objectStack.Count <= 1)
            {
                SingletonBehavior<SceneLoader>.Instance.loadScene(sceneName, false);
            }
            else
            {
                this.popObject(skipCallback);
            }
        }

        public T popToObject<T>(bool skipCallback = false) where T : UiObject
        {
            // If the top is already a T, nothing is popped. A destroyed top casts to null and is
            // popped too. The result is null once the stack empties without a T.
            T topObject = this.getTopObject() as T;

            // Pop until the first of the top objects is found.
            while (topObject == null && _objectStack.Count > 0)
            {
                this.popObject(skipCallback);
                topObject = this.getTopObject() as T;
            }

            return topObject;
        }

        public bool popObject<T>()
        {
            bool didPop = false;
            // `is T` is false for a null top, so a destroyed top entry is not popped by this
            // overload.
            if (this.getTopObject() is T)
            {
                this.popObject(false);
                didPop = true;
            }
            return didPop;
        }

        public void popObject(bool skipCallback = false)
        {
            int stackCount = _objectStack.Count;
            if (stackCount >= 1)
            {
                // The entry is removed before undoTransition runs, so the transition sees the
                // stack without it.
                UiObjectPushInfo info = _objectStack[stackCount - 1];
                _objectStack.RemoveAt(stackCount - 1);

                // Undo the transition.
                if (info.Transition != null)
                {
                    info.Transition.undoTransition(this.getValidObjectStack());
                }

                // Enter the new top object, the topmost one not destroyed. Popping a destroyed
                // entry enters nothing, since the pop goes on to the entry below it.
                List<UiObjectPushInfo> validStack = this.getValidObjectStack();
                // skipCallback suppresses only the onEnter(true) calls; the popped object's onExit
                // still runs below.
                if (skipCallback == false && validStack.Count > 0 && info.UiObject != null)
                {
                    UiObjectPushInfo newTopObjectInfo = validStack[validStack.Count - 1];
                    UiObject newTopObject = newTopObjectInfo.UiObject;
                    UiObject[] objectList = newTopObject.GetComponentsInChildren<UiObject>(true);
                    foreach (UiObject obj in objectList)
                    {
                        obj.onEnter(true);
                    }
                }

                // Check if the UI object was destroyed to free up memory.
                // Recursively pop past the object.
                UiObject uiObject = info.UiObject;
                if (uiObject == null)
                {
                    // One call can remove several entries: with [A, B, destroyed], popping removes
                    // the destroyed entry without entering anything, then recurses to pop B,
                    // entering A and exiting B.
                    this.popObject(skipCallback);
                }
                else
                {
                    // Exit the object.
                    UiObject[] objectList = uiObject.GetComponentsInChildren<UiObject>(true);
                    foreach (UiObject obj in objectList)
                    {
                        obj.onExit(false);
                    }

                    // The base UiObject returns true, so objects are destroyed on pop unless a
                    // subclass overrides getDestroyOnPop.
                    if (uiObject.getDestroyOnPop() == true)
                    {
                        GameObject.Destroy(uiObject.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Destroyed entries fail the `is` test, so they never count as present.
        /// </summary>
        public bool checkIsInStack<T>() where T : UiObject
        {
            bool exists = false;
            foreach (UiObjectPushInfo info in _objectStack)
            {
                if (info.UiObject is T)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        private void initPlatform()
        {
            string deviceModel = SystemInfo.deviceModel;
            Debug.Log("Device model: " + deviceModel);

            // In the editor the currently set tk2d platform is left as it is.
            if (Application.isEditor == true)
            {
                // Do nothing.
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // Android always uses "2x"; the quality level changes only when the platform
                // actually changes.
                if (tk2dSystem.CurrentPlatform != "2x")
                {
                    tk2dSystem.CurrentPlatform = "2x";
                    QualitySettings.SetQualityLevel(1, true);
                }
            }
            else
            {
                int rawWidth = Screen.currentResolution.width;
                int rawHeight = Screen.currentResolution.height;
                // For a 1536x2048 screen the largest edge is 2048, which selects "4x".
                int largestEdge = rawHeight > rawWidth ? rawHeight : rawWidth;

                if (largestEdge >= 2048) // Example, the iPad Pro is 2732.
                {
                    if (tk2dSystem.CurrentPlatform != "4x")
                    {
                        tk2dSystem.CurrentPlatform = "4x";
                        QualitySettings.SetQualityLevel(1, true);
                    }
                }
                // iPhone6, iPhone6 Plus, etc.
                else if (deviceModel.IndexOf("iPhone7") >= 0)
                {
                    // Unlike the other branches, this one sets the platform and quality level even
                    // when "4x" is already set.
                    tk2dSystem.CurrentPlatform = "4x";
                    QualitySettings.SetQualityLevel(1, true);

                    if (deviceModel == "iPhone7,2")
                    {
                        Debug.Log("Using iPhone 6");
                    }
                    else
                    {
                        Debug.Log("Using iPhone 6 Plus");
                    }
                }
                else if (tk2dSystem.CurrentPlatform != "2x")
                {
                    // Every other device falls back to "2x", again changing quality only on an
                    // actual platform change.
                    tk2dSystem.CurrentPlatform = "2x";
                    QualitySettings.SetQualityLevel(1, true);
                }
            }
            Debug.Log("TK2D platform: " + tk2dSystem.CurrentPlatform);
        }

    }

}
