/*
 * Shows a message with Yes and No buttons. Yes runs the caller's handler and No pops the top UI
 * object.
 */
using Shared;
using TMPro;
using UnityEngine;

namespace Popup
{
    public class ConfirmationUi : UiObject
    {
        [SerializeField] private TextMeshPro _message;
        [SerializeField] private UiItem _yesButton;
        [SerializeField] private UiItem _noButton;

        public void init(string message, UiItem.UiItemDelegate onConfirm)
        {
            _message.text = message;

            initUiItem(_yesButton);
            _yesButton.OnClickEvent += onConfirm;
            initUiItem(_noButton);
            _noButton.OnClickEvent += onClickNoButton;
        }

        /// <summary>
        /// Only the No button closes the popup here. Yes runs only the onConfirm handler, so
        /// closing on confirm is left to that handler.
        /// </summary>
        private void onClickNoButton(UiItem button)
        {
            SingletonBehavior<UiManager>.Instance.popObject(false);
        }
    }
}
