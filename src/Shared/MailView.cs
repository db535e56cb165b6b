/*
 * Composes a native mail view. Subject, body, recipients and attachments are gathered before
 * Start. Start builds the native view with a null-terminated recipient array, replays the queued
 * attachments against the new handle, and shows the view. When the native side reports close,
 * Status is read if a listener exists, OnClose is raised, and the component destroys itself, which
 * deletes the native view.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Shared {
    public class MailView : MonoBehaviour {
        public delegate void Delegate(MailView view);
        public event Delegate OnClose;

        [DllImport("shared")]
        private static extern IntPtr Shared_MailView_New(IntPtr onCloseCallback, string subject, string body, string[] recipients);

        [DllImport("shared")]
        private static extern void Shared_MailView_Delete(IntPtr nativeHandle);

        [DllImport("shared")]
        private static extern void Shared_MailView_Show(IntPtr nativeHandle);

        [DllImport("shared")]
        private static extern void Shared_MailView_AddAttachment(IntPtr nativeHandle,
                                                                 string fileName,
                                                                 string mimeType,
                                                                 byte[] data,
                                                                 int dataLength
        );

        [DllImport("shared")]
        private static extern int Shared_MailView_GetStatus(IntPtr nativeHandle);

        private IntPtr _nativeHandle;
        private List<string> _recipients = new List<string>();
        /// <summary>
        /// Attachments are queued as closures because the native handle only exists after Start;
        /// each closure captures its file name, MIME type and data.
        /// </summary>
        private List<System.Action> _attachments = new List<System.Action>();
        private MailViewStatus _status;

        public string Subject { get; set; }
        public string Body { get; set; }
        public MailViewStatus Status { get { return _status; } }

        public void Start() {
            // The null terminator is appended at Start, so two recipients are sent as [r1, r2,
            // null]; recipients added later are never sent.
            _recipients.Add(null);
            NativeCallback callback = NativeCallback.Create(onClose);
            // A null Subject or Body is sent as an empty string.
            _nativeHandle = Shared_MailView_New(callback.Handle, Subject != null ? Subject : string.Empty, Body != null ? Body : string.Empty, _recipients.ToArray());
            foreach (System.Action attachment in _attachments) {
                attachment();
            }

            show();
        }

        public void OnDestroy() {
            if (_nativeHandle != IntPtr.Zero) {
                Shared_MailView_Delete(_nativeHandle);
            }

            OnClose = null;
        }

        private void onClose() {
            if (OnClose != null) {
                // Status is only read when a listener is subscribed; otherwise it keeps its
                // default value.
                _status = (MailViewStatus)Shared_MailView_GetStatus(_nativeHandle);
                OnClose(this);
            }

            Destroy(this);
        }

        public void addRecipient(string recipient) {
            // Null or empty recipients are ignored, so they cannot end the array early.
            if (!string.IsNullOrEmpty(recipient)) {
                _recipients.Add(recipient);
            }
        }

        public void addAttachment(string fileName, string mimeType, byte[] data) {
            _attachments.Add(() => {
                // The byte count is passed explicitly as data.Length, because the native side gets
                // only the array contents.
                Shared_MailView_AddAttachment(_nativeHandle, fileName, mimeType, data, data.Length);
            });
        }

        private void show() {
            Shared_MailView_Show(_nativeHandle);
        }
    }
}
