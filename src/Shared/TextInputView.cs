/*
 * Wraps Unity's TouchScreenKeyboard for text entry. open starts a coroutine that opens the
 * keyboard and copies its text into the view each frame through setText. setText trims the text to
 * MaxCharacters and raises OnTextChanged only when the text changes. When the keyboard is not
 * active right after opening, as in the editor, the coroutine reads typed keys from
 * Input.inputString until Enter. Either path ends in close, which raises OnClosed and drops the
 * keyboard. Destroying the view also closes it and clears events, unless the app is quitting.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Shared {
    public class TextInputView : MonoBehaviour {
        public delegate void TextInputDelegate(TextInputView view);
        public event TextInputDelegate OnTextChanged;
        public event TextInputDelegate OnClosed;

        private TouchScreenKeyboard _keyboard;
        private string _text = string.Empty;

        public int? MaxCharacters { get; set; }
        /// <summary>
        /// True from open until close.
        /// </summary>
        public bool IsOpened { get { return (_keyboard != null); } }

        public void OnDestroy() {
            // While AppTool.IsQuitting is true, neither close nor clearEvents runs, so OnClosed is
            // not raised.
            if (!AppTool.IsQuitting) {
                close();
                clearEvents();
            }
        }

        public void clearEvents() {
            OnTextChanged = null;
            OnClosed = null;
        }

        private void close() {
            if (_keyboard != null) {
                // OnClosed fires while _keyboard is still set, so a handler can call
                // getWasCanceled; after close, _keyboard is null.
                if (OnClosed != null) {
                    OnClosed(this);
                }
                
                _keyboard.active = false;
                _keyboard = null;
            }
        }

        public void open(string defaultText) {
            // Ignored while already open; defaultText is stored in _text, which the coroutine
            // passes to the keyboard.
            if (_keyboard == null) {
                _text = defaultText;
                StartCoroutine(open());
            }
        }

        private IEnumerator open() {
            _keyboard = TouchScreenKeyboard.Open(_text, TouchScreenKeyboardType.Default);
            if (_keyboard.active) {
                // Polls once per frame until the keyboard closes.
                while (_keyboard.active) {
                    setText(_keyboard.text);
                    yield return null;
                }
            } else {
                Debug.Log("Keyboard is working but can't be shown in the editor. Type to enter text.");
                bool shouldClose = false;
                while (!shouldClose) {
                    // Backspace removes the last character, newline ends entry, letters and digits
                    // are appended, and every other character is dropped. Example: from "ab",
                    // input "c\b\bd" gives "abc", "ab", "a", then "ad".
                    if (Input.inputString.Length > 0) {
                        string text = _text;
                        foreach (char character in Input.inputString) {
                            if (character == '\b') {
                                if (text.Length > 0) {
                                    text = text.Substring(0, text.Length - 1);
                                }
                            } else if (character == '\n') {
                                // The rest of this frame's characters are still processed, and
                                // setText runs before the loop exits.
                                shouldClose = true;
                            } else if (Char.IsLetterOrDigit(character)) {
                                text += character;
                            }
                        }

                        setText(text);
                    }

                    yield return null;
                }
            }

            // Reached by both paths, so OnClosed fires once the keyboard closes or Enter is
            // pressed.
            close();
        }

        public bool getWasCanceled() {
            return _keyboard.wasCanceled;
        }

        public string getText() {
            return _text;
        }

        public void setText(string text) {
            // A null value is stored as an empty string.
            if (text == null) {
                text = string.Empty;
            }

            // Example: with MaxCharacters 5, "abcdefg" becomes "abcde".
            if (MaxCharacters != null) {
                if (text.Length > MaxCharacters.Value) {
                    text = text.Substring(0, MaxCharacters.Value);
                }
            }

            // The check runs after trimming, so extra typed characters beyond the limit raise no
            // event.
            if (_text != text) {
                _text = text;
                // Written back so an open keyboard shows the truncated text.
                if (_keyboard != null) {
                    _keyboard.text = text;
                }

                if (OnTextChanged != null) {
                    OnTextChanged(this);
                }
            }
        }
    }
}
