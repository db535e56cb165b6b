/*
 * Lets the player solve one extra-letters answer by toggling letter tiles. init builds one tile
 * per wrong-answer letter, spaces and centers them, animates them in and then replays stored
 * hints. Clicking a tile triggers onTileChangedState. When the enabled tiles spell the correct
 * answer (case-insensitive), the win animation runs, the result goes back to ExtraLettersGameUi,
 * and the menu closes. Hints remove unneeded tiles and are counted on the shared AnswerInfo. When
 * loaded without init, Start builds the menu from the serialized strings instead.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Debug = Shared.Debug;

namespace MiniGame.ExtraLettersGame {
    public class LettersMenuUi : UiObject {
        [SerializeField] private UiItem _hintButton;
        /// <summary>
        /// Serialized answers used only when the menu starts without init; init overwrites both
        /// from the AnswerInfo.
        /// </summary>
        [SerializeField] private string _correctAnswer;
        [SerializeField] private string _wrongAnswer;
        [SerializeField] private GameObject _tilePrefab;
        [SerializeField] private GameObject _foreground;
        [SerializeField] private float _tileSpacing;

        private ExtraLettersGameUi _gameUi;
        private AnswerInfo _answerInfo;
        private List<ButtonTile> _tiles;

        public override void Start() {
            base.Start();
            Debug.Assert(_tilePrefab != null);

            // When the room callback has already called init, _answerInfo is set and this branch
            // is skipped.
            if(_answerInfo == null) {
                //-- Loaded directly for testing.
                _answerInfo = gameObject.AddComponent<AnswerInfo>();
                _answerInfo.CorrectAnswer = _correctAnswer;
                _answerInfo.WrongAnswer = _wrongAnswer;
                init(null, _answerInfo);
            } else {
                //-- Loaded from `onClickAnswerButton`.
            }

            initUiItem(_hintButton);
            _hintButton.OnClickEvent += onClickHintButton;
        }

        public void onClickHintButton(UiItem button) {
            // The count is stored on the shared AnswerInfo so init can replay the same hints the
            // next time this answer is opened.
            _answerInfo.HintCount += 1;
            applyHint(true);
        }

        /// <summary>
        /// Removes the first tile whose letter differs (case-insensitive) from the correct letter
        /// at the same position, or the first tile past the answer's length. Example: correct "cat"
        /// with tiles c, x, a, t removes x. Three tiles remain, which equals the answer length, so
        /// the hint button is disabled.
        /// </summary>
        private void applyHint(bool shouldAnimate) {
            ButtonTile tileToRemove = null;
            for(var i = 0; i < _tiles.Count; ++i) {
                var tile = _tiles[i];
                if(i < _correctAnswer.Length) {
                    if(tile.getLetter().ToLower() != _correctAnswer[i].ToString().ToLower()) {
                        //-- Remove the first tile that doesn't match the answer.
                        tileToRemove = tile;
                        break;
                    } else {
                        //-- Skip tiles that are already filled in correctly.
                        continue;
                    }
                } else {
                    //-- Use this tile since it's an extra tile.
                    tileToRemove = tile;
                    break;
                }
            }
            if(tileToRemove != null) {
                _tiles.Remove(tileToRemove);
                Destroy(tileToRemove.gameObject);
                // Removing a tile can leave the enabled tiles spelling the answer, so the check
                // runs here too.
                onTileChangedState();
            } else {
                //-- No tiles to remove.
            }

            if(_tiles.Count <= _correctAnswer.Length) {
                disableHintButton(shouldAnimate);
            }
        }

        /// <summary>
        /// Joins the letters of enabled tiles in order. With tiles c, x, a, t and x disabled, the
        /// result is "cat".
        /// </summary>
        public void onTileChangedState() {
            var answer = string.Empty;
            foreach(var tile in _tiles) {
                if(!tile.IsDisabled) {
                    answer += tile.getLetter();
                }
            }
            if(answer.ToLower() == _answerInfo.CorrectAnswer.ToLower()) {
                //-- Correctly guessed the answer.
                onAnsweredCorrectly();
            }
        }

        private void onAnsweredCorrectly() {
            // Reactivates the foreground that init hid after the tiles entered, before the win
            // sequence starts half a second later.
            _foreground.SetActive(true);
            var winSequence = ActionGroup.Create<SequenceGroup>(gameObject);
            var initialDelay = winSequence.addAction<WaitForDuration>();
            initialDelay.Duration = 0.5f;
            var triggerWinAnimation = winSequence.addAction<TriggerEvent>();
            triggerWinAnimation.Event += showWinAnimation;
        }

        private void showWinAnimation() {
            // Clones the first tile's text, sets it to the lowercase answer and forces a mesh
            // update to read per-character positions. It then hides the clone, since only its
            // layout is used.
            var sampleText = Instantiate(_tiles[0].GetComponentInChildren<TextMeshPro>().gameObject) as GameObject;
            sampleText.transform.parent = _tiles[0].transform.parent.parent;
            sampleText.transform.ResetLocalTransform();
            var textMesh = sampleText.GetComponent<TextMeshPro>();
            textMesh.text = _answerInfo.CorrectAnswer.ToLower();
            textMesh.ForceMeshUpdate();
            sampleText.SetActive(false);

            var characterInfo = textMesh.characterInfo;
            var characterInfoIndex = 0;
            // Disabled tiles fade out. The n-th enabled tile moves to the center of the n-th
            // character of the laid-out answer.
            foreach(var tile in _tiles) {
                if(tile.IsDisabled) {
                    tile.playFadeOutAction();
                } else {
                    var info = characterInfo[characterInfoIndex];
                    var position = (info.bottomLeft + info.topRight) / 2.0f;
                    tile.playCorrectAction(position);
                    ++characterInfoIndex;
                }
            }
            disableHintButton(true);

            // After 2.5 seconds, the answer is reported to the game UI when there is one, and the
            // menu is popped.
            var closeSequence = ActionGroup.Create<SequenceGroup>(gameObject);
            var delay = closeSequence.addAction<WaitForDuration>();
            delay.Duration = 2.5f;
            var closeMenu = closeSequence.addAction<TriggerEvent>();
            closeMenu.Event += () => {
                if(_gameUi != null) {
                    _gameUi.onCompletedAnswer(_answerInfo);
                } else {
                    //-- Loaded directly for testing.
                }
                SingletonBehavior<UiManager>.Instance.popObject(false);
            };
        }

        /// <summary>
        /// The animated path reverses the hint button's ping-pong group. The immediate path
        /// deactivates the button, for use while init replays hints.
        /// </summary>
        private void disableHintButton(bool shouldAnimate) {
            if(shouldAnimate) {
                var hintPingPong = _hintButton.Tk2dUiItem.GetComponentInChildren<PingPongGroup>();
                if(hintPingPong != null) {
                    hintPingPong.Direction = -1;
                } else {
                    //-- This ping pong group does not exist during testing.
                }
            } else {
                _hintButton.Tk2dUiItem.gameObject.SetActive(false);
            }
        }

        public void init(ExtraLettersGameUi gameUi, AnswerInfo answerInfo) {
            _gameUi = gameUi;
            _answerInfo = answerInfo;
            if(_answerInfo != null) {
                _correctAnswer = _answerInfo.CorrectAnswer;
                _wrongAnswer = _answerInfo.WrongAnswer;

                _tiles = new List<ButtonTile>();
                var tileRoot = _tilePrefab.transform.parent.gameObject;
                // Tiles are placed one step apart, where a step is the spacing plus the prefab
                // collider's width.
                var tileSize = _tilePrefab.GetComponent<Collider>().bounds.size.x;
                var tileStep = _tileSpacing + tileSize;
                var text = _answerInfo.WrongAnswer;
                for(var i = 0; i < text.Length; ++i) {
                    var tile = Instantiate(_tilePrefab.gameObject) as GameObject;
                    tile.transform.parent = tileRoot.transform;
                    tile.transform.ResetLocalTransform();
                    var buttonTile = tile.GetComponentInChildren<ButtonTile>();
                    _tiles.Add(buttonTile);
                    buttonTile.init(this, text[i]);
                    tile.transform.position += Vector3.right * (tileStep * i);
                    //-- Animate the tiles onto the screen.
                    var onEnterAction = buttonTile.OnEnterAction;
                    var initialDelay = onEnterAction.getAction<WaitForDuration>("InitDelay");
                    // Tiles enter one after another, each 0.075 seconds after the previous one.
                    initialDelay.Duration = 0.075f * i;
                    // Only the last tile's entry end hides the foreground and shows the hint
                    // button.
                    if(i + 1 >= text.Length) {
                        //-- Show UI after all the tiles are introduced.
                        var afterEnterActions = onEnterAction.getAction<TriggerEvent>("OnEnterDone");
                        afterEnterActions.CallOnceEvent += () => {
                            _foreground.SetActive(false);
                            _hintButton.Tk2dUiItem.gameObject.SetActive(true);
                        };
                    } else {
                        //-- Just wait for all the tiles to enter.
                    }
                }
                // The template is destroyed after all instances are made from it, leaving only the
                // real tiles under the tile root.
                Destroy(_tilePrefab.gameObject);
                //-- Center the parent tile.
                var centerOffset = tileStep * (text.Length - 1) / 2.0f;
                tileRoot.transform.position -= Vector3.right * centerOffset;

                //-- Apply hints to the UI.
                for(var i = 0; i < _answerInfo.HintCount; ++i) {
                    applyHint(false);
                }
            }
        }

        /// <summary>
        /// Reports the answer to the game UI when present, then pops the menu. This is the same
        /// closing step as the end of showWinAnimation, without its delay.
        /// </summary>
        private void completeAndClose() {
            if(_gameUi != null) {
                _gameUi.onCompletedAnswer(_answerInfo);
            } else {
                //-- Loaded directly for testing.
            }

            SingletonBehavior<UiManager>.Instance.popObject(false);
        }
    }
}
