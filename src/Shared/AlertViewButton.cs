/*
 * Immutable pair of a button label and an optional callback, which AlertView calls with itself and
 * the clicked index.
 */
using System;
using UnityEngine;

namespace Shared {
    public class AlertViewButton {
        public delegate void Delegate(AlertView alertView, int buttonIndex);

        public AlertViewButton(string name, Delegate callback) {
            Name = name;
            Callback = callback;
        }

        public string Name { get; private set; }
        public Delegate Callback { get; private set; }
    }
}
