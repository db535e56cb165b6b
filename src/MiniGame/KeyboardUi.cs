/*
 * An on-screen keyboard that edits one text string and reports changes to whoever is subscribed.
 * Start wraps every key object under the character container, inactive ones included, and makes
 * each key append its own GameObject name. The delete and close keys get their own handlers. Every
 * edit goes through setText, which normalises and caps the text and raises OnTextChanged only on a
 * real change. Open state is the PingPongGroup direction: openKeyboard sets it to 1 and
 * closeKeyboard reverses it.
 */
using UnityEngine;
using System;
using Shared;
using Shared.Action;

namespace MiniGame
{
    public class KeyboardUi : UiObject
    {
		public event Action<KeyboardUi> OnTextChanged;
        public event Action<KeyboardUi> OnClosed;

        [SerializeField]
        private PingPongGroup _pingPongAction;

        [SerializeField]
        private GameObject _characterContainer;

        [SerializeField]
        private UiItem _deleteKey;

        [SerializeField]
        private UiItem _closeKey;

        private string _text = string.Empty;
        public int? MaxCharacters { get; set; }
        public bool IsOpened { get { return _pingPongAction.Direction == 1; } }

        public override void Start()
        {
            base.Start();

            tk2dUIItem[] items = _characterContainer.GetComponentsInChildren<tk2dUIItem>(true);
            foreach (tk2dUIItem item in items)
            {
                UiItem uiItem = new UiItem(item);
                initUiItem(uiItem);
                uiItem.OnClickEvent += onClickLetterKey;
            }

            initUiItem(_deleteKey);
            _deleteKey.OnClickEvent += onClickDeleteKey;

            initUiItem(_closeKey);
            _closeKey.OnClickEvent += onClickCloseKey;
        }

        /// <summary>
        /// Drops every subscriber to both events. A caller reusing the keyboard for a new target
        /// clears first, so handlers bound to the old target stop firing.
        /// </summary>
        public void clearEvents()
        {
            OnTextChanged = null;
            OnClosed = null;
        }

        public void onClickLetterKey(UiItem button)
        {
            // The key's GameObject name is the text it types: a key named "a" appends "a", and
            // setText then applies the length cap.
            setText(_text + button.Tk2dUiItem.name);
        }

        public void onClickDeleteKey(UiItem button)
        {
            if (_text.Length > 0)
            {
                setText(_text.Substring(0, _text.Length - 1));
            }
        }

        public void onClickCloseKey(UiItem button)
        {
            closeKeyboard();
        }

        public void closeKeyboard() 
		{
            // Only an open keyboard is reversed and raises OnClosed, so repeated close calls fire
            // the event once.
            if (_pingPongAction.Direction == 1)
            {
                _pingPongAction.Direction = -1;
                if (OnClosed != null)
                {
                    OnClosed(this);
                }
            }
        }

        public void openKeyboard()
        {
            _pingPongAction.Direction = 1;
        }

        public string getText()
        {
            return _text;
        }

        public void setText(string text)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            if(MaxCharacters != null)
            {
                // Example: with MaxCharacters 3, "cats" is cut to "cat"; a null MaxCharacters
                // means no cap.
                if(text.Length > MaxCharacters)
                {
                    text = text.Substring(0, (int)MaxCharacters);
                }
            }

            if (_text != text)
            {
                _text = text;
                if (OnTextChanged != null)
                {
                    OnTextChanged(this);
                }
            }
        }
    }
}
