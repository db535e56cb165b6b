/*
 * A two-button on/off switch. Its colours come from the buttons' starting sprite colours. Each
 * button press calls setIsOn, which recolours both buttons, disables the collider of the side
 * already selected and can raise OnToggle. Subscribers are dropped when the object is destroyed.
 */
using Shared;
using TMPro;
using UnityEngine;

namespace SettingsMenu
{
    public class BinaryToggle : UiObject
    {
        public delegate void OnToggleDelegate(bool isOn);
        public event OnToggleDelegate OnToggle;

        [SerializeField] private UiItem _onButton;
        [SerializeField] private UiItem _offButton;

        private Color _enabledColor;
        private Color _disabledColor;

        public override void Awake()
        {
            base.Awake();

            // The prefab's starting colours become the palette: the On button's colour marks the
            // selected side and the Off button's colour marks the unselected one.
            _enabledColor = _onButton.Tk2dUiItem.GetComponentInChildren<tk2dBaseSprite>().color;
            _disabledColor = _offButton.Tk2dUiItem.GetComponentInChildren<tk2dBaseSprite>().color;
        }

        public override void Start()
        {
            base.Start();

            initUiItem(_onButton);
            _onButton.OnClickEvent += onClickOnButton;
            initUiItem(_offButton);
            _offButton.OnClickEvent += onClickOffButton;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            OnToggle = null;
        }

        private void onClickOnButton(UiItem button)
        {
            setIsOn(true, true);
        }

        private void onClickOffButton(UiItem button)
        {
            setIsOn(false, true);
        }

        /// <summary>
        /// The selected side's collider is disabled, so pressing it again does nothing. For
        /// example, isOn true disables On and enables Off. Pass shouldTriggerEvent false to only
        /// sync the visuals, as when loading saved settings.
        /// </summary>
        public void setIsOn(bool isOn, bool shouldTriggerEvent)
        {
            _onButton.Tk2dUiItem.GetComponent<Collider>().enabled = !isOn;
            _offButton.Tk2dUiItem.GetComponent<Collider>().enabled = isOn;

            if (isOn)
            {
                setButtonColor(_onButton, _enabledColor);
                setButtonColor(_offButton, _disabledColor);
            }
            else
            {
                setButtonColor(_offButton, _enabledColor);
                setButtonColor(_onButton, _disabledColor);
            }

            if (shouldTriggerEvent && OnToggle != null)
            {
                OnToggle(isOn);
            }
        }

        /// <summary>
        /// Sprite and label are both tinted, and each is found as the first matching component
        /// under the button.
        /// </summary>
        private void setButtonColor(UiItem button, Color color)
        {
            var buttonGameObject = button.Tk2dUiItem.gameObject;
            var sprite = buttonGameObject.GetComponentInChildren<tk2dBaseSprite>();
            var text = buttonGameObject.GetComponentInChildren<TextMeshPro>();
            sprite.color = color;
            text.color = color;
        }
    }
}
