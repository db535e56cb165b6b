/*
 * Builds a native alert from Title, Message and the buttons added before Start. When the native
 * side reports that the alert closed, onClose reads the clicked index, runs that button's
 * callback, and destroys the component, which deletes the native alert. Buttons added after Start
 * are not shown, because the label array is built only once.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Shared {
    public class AlertView : MonoBehaviour {
        [DllImport("shared")]
        private static extern IntPtr Shared_AlertView_New(IntPtr onCloseCallback, string title, string message, string[] buttons);

        [DllImport("shared")]
        private static extern void Shared_AlertView_Delete(IntPtr nativeHandle);

        [DllImport("shared")]
        private static extern int Shared_AlertView_GetClickedButtonIndex(IntPtr nativeHandle);

        private IntPtr _nativeHandle;
        private List<AlertViewButton> _buttons = new List<AlertViewButton>();

        public string Title { get; set; }
        public string Message { get; set; }

        public void Start() {
            // One extra slot holds a null terminator; for example, two buttons give ["OK",
            // "Cancel", null].
            string[] buttons = new string[_buttons.Count + 1];
            for (int i = 0; i < _buttons.Count; ++i) {
                buttons[i] = _buttons[i].Name;
            }

            buttons[_buttons.Count] = null;
            NativeCallback callback = NativeCallback.Create(onClose);
            _nativeHandle = Shared_AlertView_New(callback.Handle, Title, Message, buttons);
        }

        private void onClose() {
            int clickedButtonIndex = Shared_AlertView_GetClickedButtonIndex(_nativeHandle);
            // An index outside 0..Count-1 runs no callback, but the alert is still destroyed.
            if ((clickedButtonIndex >= 0) && (clickedButtonIndex < _buttons.Count)) {
                AlertViewButton.Delegate callback = _buttons[clickedButtonIndex].Callback;
                if (callback != null) {
                    callback(this, clickedButtonIndex);
                }
            }

            Destroy(this);
        }

        public void OnDestroy() {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_AlertView_Delete(_nativeHandle);
            }
        }

        public void addButton(string name, AlertViewButton.Delegate callback = null) {
            AlertViewButton button = new AlertViewButton(name, callback);
            _buttons.Add(button);
        }
    }
}
