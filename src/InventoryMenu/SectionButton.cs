/*
 * A tab-like toggle among sibling section buttons: clicking one enables it and disables every
 * button in its _otherSections list. The enabled and disabled colours are read once in Start, from
 * this button's text and from the first other section's text. This needs at least one other
 * section, starting in the opposite state. An enabled section turns off its collider so it cannot
 * be clicked again. A new indicator shows while any item in its section (information or
 * chronicles) is not completed; it is refreshed on Start and on return from the background.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Shared;
using Debug = Shared.Debug;

using InventoryMenu;

namespace InventoryMenu
{
    public class SectionButton : UiObject
    {
        [SerializeField] private List<SectionButton> _otherSections = null;
        [SerializeField] private bool _isEnabled = false;
        [SerializeField] private bool _isInformationSection = false;
        [SerializeField] private TextMeshPro _textMesh = null;
        [SerializeField] private tk2dBaseSprite _backgroundSprite = null;
        [SerializeField] private tk2dBaseSprite _newIndicatorSprite = null;

        private Color32? _disabledColor = null;
        private Color32? _enabledColor = null;

        public override void Start()
        {
            base.Start();

            Debug.Assert(_textMesh != null);
            Debug.Assert(_backgroundSprite != null);
            Debug.Assert(_newIndicatorSprite != null);

            if (_isEnabled)
            {
                _enabledColor = _textMesh.color;
                // Each button learns both colours from the scene: its own text gives the colour
                // for its current state, and the first other section's text gives the opposite
                // one.
                _disabledColor = _otherSections[0]._textMesh.color;
            }
            else
            {
                _disabledColor = _textMesh.color;
                _enabledColor = _otherSections[0]._textMesh.color;
            }

            var item = new UiItem(this.GetComponent<tk2dUIItem>());

            initUiItem(item);
            item.OnClickEvent += onClickSection;
            updateNewIndicator();
        }

        private void setEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
            // With the collider off, the section already shown ignores clicks.
            GetComponent<Collider>().enabled = !_isEnabled;

            // Both nullable colours are set in Start, so setEnabled must not run before Start.
            Color color = (_isEnabled ? _enabledColor.Value : _disabledColor.Value);
            _textMesh.color = color;
            _backgroundSprite.color = color;
        }

		private void onClickSection(UiItem button)
		{
			SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_ButtonClick);

			setEnabled(true);
			foreach (SectionButton section in _otherSections)
			{
				section.setEnabled(false);
			}
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            if (fromBackground)
            {
                updateNewIndicator();
            }
        }

        private void updateNewIndicator()
        {
			var playerStatus = SingletonBehavior<MainGame.PlayerStatus>.Instance;
			var itemList = _isInformationSection ? playerStatus.getInformationItems() : playerStatus.getChronicleItems();
			// An empty list counts as all completed, so the indicator stays hidden.
			bool didCompleteAll = true;
			foreach (var item in itemList)
			{
				if (!item.DidComplete)
				{
					didCompleteAll = false;
					break;
				}
			}
            _newIndicatorSprite.gameObject.SetActive(!didCompleteAll);
        }
    }
}
