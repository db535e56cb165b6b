/*
 * A single letter tile in the letters menu. Clicking it flips its ping-pong state action, and the
 * tile counts as disabled while that action's direction is positive. The tile then asks its menu
 * to recheck the spelled answer. The menu drives its win effects: playFadeOutAction for tiles left
 * disabled and playCorrectAction to move kept tiles to a target position.
 */
using Shared;
using TMPro;
using UnityEngine;
using Debug = Shared.Debug;

namespace MiniGame.ExtraLettersGame {
    public class ButtonTile : UiObject {
        [SerializeField] private UiItem _button;
        [SerializeField] private TextMeshPro _textMesh;
        [SerializeField] private tk2dBaseSprite _backgroundSprite;
        [SerializeField] private PingPongGroup _toggleStateAction;
        [SerializeField] private ActionRoot _fadeOutAction;
        [SerializeField] private ActionRoot _correctAction;
        [SerializeField] private ActionRoot _onEnterAction;

        private LettersMenuUi _lettersMenu;

        /// <summary>
        /// A positive ping-pong direction means disabled. Each click negates it, so clicks
        /// alternate between the two states.
        /// </summary>
        public bool IsDisabled {
            get { return _toggleStateAction.Direction > 0; }
        }

        public ActionRoot OnEnterAction {
            get { return _onEnterAction; }
        }
        
        public override void Awake() {
            base.Awake();
            Debug.Assert(_textMesh != null);
            Debug.Assert(_backgroundSprite != null);
            Debug.Assert(_fadeOutAction != null);
            Debug.Assert(_correctAction != null);
            Debug.Assert(_toggleStateAction != null);
            Debug.Assert(_onEnterAction != null);
            initUiItem(_button);
            _button.OnClickEvent += onClickButton;
        }

        /// <summary>
        /// Must be called before the first click, since onClickButton reports to the stored menu.
        /// </summary>
        public void init(LettersMenuUi lettersMenu, char letter) {
            _lettersMenu = lettersMenu;
            _textMesh.text = letter.ToString();
        }

        public string getLetter() {
            return _textMesh.text;
        }

        private void onClickButton(UiItem button) {
            _toggleStateAction.Direction *= -1;
            _lettersMenu.onTileChangedState();
            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_ButtonClick);
        }

        public void playFadeOutAction() {
            _fadeOutAction.play();
        }

        /// <summary>
        /// Sets the target on the correct action's MoveTo before playing, so the tile moves to the
        /// given position.
        /// </summary>
        public void playCorrectAction(Vector3 position) {
            _correctAction.GetComponentInChildren<Shared.Action.MoveTo>().Position = position;
            _correctAction.play();
        }
    }
}
