/*
 * Runs the barcode mini game. The player types digits into an answer line under a loaded barcode,
 * then presses Scan to check it. Start wires the buttons and keys and calls initBarcode, which
 * loads the barcode room. When that room arrives, onBarcodeLoaded stores its answer text as the
 * target and blanks the line. Each key press edits the line at _cursorIndex. Scan records whether
 * the line matches and starts the scan toggle, whose completion event either runs the win sequence
 * or resets the line. onEnter and onExit pause and resume the current scene and the sound group in
 * matching pairs.
 */
using Shared;
using Shared.Action;
using Shared.TransformExtensions;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using Debug = Shared.Debug;

namespace MiniGame.BarcodeGame {
    public class BarcodeGameUi : UiObject {
        [SerializeField] private UiItem _backButton;
        [SerializeField] private UiItem _hintButton;
        [SerializeField] private TextMeshPro _instructionText;
        /// <summary>
        /// Serialized barcode number, used by Start when nothing has called initBarcode earlier. It
        /// selects the barcode room to load and fills the instruction text and analytics.
        /// </summary>
        [SerializeField] private int _number;
        [SerializeField] private GameObject _barcodeContainer;
        [SerializeField] private List<UiItem> _keys;
        [SerializeField] private ToggleEvent _scanStartToggle;
        [SerializeField] private TriggerEvent _scanCompleteEvent;
        [SerializeField] private ActionRoot _winAction;

        private bool _didInit;
        private Barcode _barcode;
        /// <summary>
        /// The line the player must type, read from the loaded barcode's answer mesh before it is
        /// blanked.
        /// </summary>
        private string _answer;
        /// <summary>
        /// Next position in the answer line to fill, kept between 0 and the answer length.
        /// </summary>
        private int _cursorIndex;

        /// <summary>
        /// Set on every Scan press and read later, when the scan complete event fires.
        /// </summary>
        public bool DidComplete { get; private set; }

        public override void Start() {
            base.Start();
            Debug.Assert(_barcodeContainer != null);
            Debug.Assert(_scanStartToggle != null);
            Debug.Assert(_winAction != null);
            _scanCompleteEvent.Event += onScanComplete;
            initUiItem(_backButton);
            _backButton.OnClickEvent += onClickBackButton;
            initUiItem(_hintButton);
            _hintButton.OnClickEvent += onClickHintButton;
            initKeys();
            // If initBarcode was already called, this call does nothing, so the number given by
            // the earlier caller is kept.
            initBarcode(_number);
            SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_BarcodeGame_Popup);
            // DestroyImmediate removes this child of the hint button within this call rather than
            // at the end of the frame.
            Object.DestroyImmediate(_hintButton.Tk2dUiItem.GetComponentInChildren<DisableGameObject>().gameObject);
            // Opens a timed analytics event that OnDestroy closes.
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_BarcodeGame_View, AppText.Analytics_BarcodeGame_View_Name,
                    _number);
        }
        public override void OnDestroy() {
            base.OnDestroy();
            FlurryAnalytics.EndTimedEvent(AppText.Analytics_BarcodeGame_View);
        }

        /// <summary>
        /// Fires after the scan toggle finishes and relies on DidComplete having been set by the
        /// Scan press that started it.
        /// </summary>
        private void onScanComplete() {
            if(DidComplete) {
                FlurryAnalytics.LogEvent(AppText.Analytics_MiniGame_Win, AppText.Analytics_MiniGame_Win_GameType,
                        "Barcode", AppText.Analytics_MiniGame_Win_Name, _number);
                // Deactivating the scan event's root keeps further scans from starting once the
                // game is won.
                _scanCompleteEvent.getRoot().gameObject.SetActive(false);
                // Queues the close step: after 8 seconds the UI is popped, the barcode's item key
                // is passed to the item-collected screen, and the main game loads its
                // ItemCollected room.
                var sequence = ActionGroup.Create<SequenceGroup>(gameObject);
                var delay = sequence.addAction<WaitForDuration>();
                delay.Duration = 8.0f;
                var close = sequence.addAction<TriggerEvent>();
                close.Event += () => {
                    SingletonBehavior<UiManager>.Instance.popObject();
                    MainGame.ItemCollectedUi.SetCollectedItemName(_barcode.ItemKey);
                    SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_MainGame,
                            "ItemCollected", DefaultUiScene.OnUiRoomLoaded));
                };
                _winAction.play();
                showAnswer();
            } else {
                SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_WrongAnswer);
                // A wrong scan plays the error sound and clears the line back to underscores with
                // the cursor at 0.
                resetBarcode();
            }
        }

        /// <summary>
        /// Builds a sequence that enables the hidden answer object and tweens its colors to clear.
        /// It then tweens them to opaque black over one second with InOutSine easing, both times
        /// limited to the Alpha component.
        /// </summary>
        private void showAnswer() {
            var answerObject = _barcode.AnswerObject;
            // Moving the answer object up to the container's parent takes it out from under the
            // loaded barcode room.
            answerObject.transform.parent = _barcodeContainer.transform.parent;

            var changeColorToBlack = ActionGroup.Create<SequenceGroup>(gameObject);
            var enable = changeColorToBlack.addAction<EnableGameObject>();
            enable.Object = answerObject;     
            var changeBlackColorToWhite = changeColorToBlack.addAction<TweenAllColors>();
            changeBlackColorToWhite.Target = answerObject;
            changeBlackColorToWhite.Color = Color.clear;
            changeBlackColorToWhite.ColorComponents = TweenColorComponent.Alpha;
            var changeWhiteColorToBlack = changeColorToBlack.addAction<TweenAllColors>();
            changeWhiteColorToBlack.Target = answerObject;
            changeWhiteColorToBlack.Color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            changeWhiteColorToBlack.ColorComponents = TweenColorComponent.Alpha;
            changeWhiteColorToBlack.Duration = 1.0f;
            changeWhiteColorToBlack.EaseType = EaseType.InOutSine;
        }

        private void initKeys() {
            foreach(var key in _keys) {
                initUiItem(key);
                key.OnClickEvent += onClickKey;
            }
        }

        /// <summary>
        /// Keys are told apart by their GameObject name. "Scan" checks the line, "&lt;" erases
        /// backwards, and any other key writes the first character of its name at the cursor. For
        /// example, with answer "4821" and line "____": pressing 4 gives "4___" with the cursor at
        /// 1, and "&lt;" restores "____" with the cursor at 0.
        /// </summary>
        private void onClickKey(UiItem button) {
            var answerText = _barcode.AnswerTextMesh.text;

            var button_go = button.Tk2dUiItem.gameObject;
            var button_name = button_go.name;
            if(button_name == "Scan") {
                // Compares the whole line, underscores included, so a partly filled line never
                // matches.
                DidComplete = answerText == _answer;
                _scanStartToggle.toggle();
            } else if(button_name == "<") {
                if(_cursorIndex > 0) {
                    --_cursorIndex;
                    var mutableAnswerText = new StringBuilder(answerText);
                    mutableAnswerText[_cursorIndex] = '_';
                    answerText = mutableAnswerText.ToString();
                    _barcode.AnswerTextMesh.text = answerText;
                } else {
                    //-- Do nothing.
                }
            } else if(_cursorIndex < answerText.Length) {
                // Typing stops once the cursor reaches the end; extra key presses are ignored.
                var mutableAnswerText = new StringBuilder(answerText);
                mutableAnswerText[_cursorIndex] = button_name[0];
                answerText = mutableAnswerText.ToString();
                _barcode.AnswerTextMesh.text = answerText;
                ++_cursorIndex;
            } else {
                //-- Do nothing.
            }
        }

        /// <summary>
        /// Public so a caller can choose the barcode before Start runs; only the first call has any
        /// effect.
        /// </summary>
        public void initBarcode(int number) {
            if(!_didInit) {
                _didInit = true;
                _number = number;
                _instructionText.text = Singleton<TextManager>.Instance.getText(
                        AppText.Key_BarcodeInstruction.format(_number));
                SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(AppText.Scene_BarcodeGame,
                        number.ToString(), onBarcodeLoaded));
            }
        }

        private void onBarcodeLoaded(Room room) {
            room.transform.parent = _barcodeContainer.transform;
            room.transform.ResetLocalTransform();
            _barcode = room.GetComponent<Barcode>();
            // The barcode room ships with the solution in its answer text mesh; it is saved here
            // before resetBarcode overwrites it.
            _answer = _barcode.AnswerTextMesh.text;
            _barcode.AnswerObject.SetActive(false);
            resetBarcode();
        }

        /// <summary>
        /// Fills the line with one underscore per answer character, so a four-digit answer shows
        /// "____".
        /// </summary>
        private void resetBarcode() {
            _barcode.AnswerTextMesh.text = new string('_', _answer.Length);
            _cursorIndex = 0;
        }

        public void onClickBackButton(UiItem button) {
            SingletonBehavior<UiManager>.Instance.popObject();
        }

        /// <summary>
        /// Each press disables one enabled digit key whose digit is not in the answer, picking the
        /// first such key in _keys order. It also halves the alpha of that key's text and sprite.
        /// </summary>
        public void onClickHintButton(UiItem button) {
            FlurryAnalytics.LogEvent(AppText.Analytics_Hint_Use, AppText.Analytics_Hint_Use_GameType, "Barcode",
                    AppText.Analytics_Hint_Use_GameInformation, _number);
            var remainingChoices = 0;
            GameObject lowestRemainingChoice = null;
            foreach(var key in _keys) {
                var button_go = key.Tk2dUiItem.gameObject;
                if(button_go.GetComponent<Collider>().enabled) {
                    var button_name = button_go.name;
                    // Names that sort between "0" and "9" are treated as digit keys. "Scan" and
                    // "<" are left alone.
                    if(button_name.CompareTo("0") >= 0 && button_name.CompareTo("9") <= 0) {
                        //-- If the key is for entering a number.
                        if(!_answer.Contains(button_name)) {
                            //-- If the key is for a number that's not in the barcode's answer.
                            ++remainingChoices;
                            if(lowestRemainingChoice == null) {
                                lowestRemainingChoice = button_go;
                            } else {
                                //-- Keep the first key that's not the answer.
                            }
                        } else {
                            //-- Keep keys for numbers that are answers.
                        }
                    } else {
                        //-- Keep all non-number keys.
                    }
                } else {
                    //-- Skip keys that are disabled.
                }
            }
            if(lowestRemainingChoice != null) {
                lowestRemainingChoice.GetComponent<Collider>().enabled = false;
                var textMesh = lowestRemainingChoice.GetComponentInChildren<TextMeshPro>();
                var sprite = lowestRemainingChoice.GetComponentInChildren<tk2dBaseSprite>();
                textMesh.color = ColorTool.ScaleAlpha(textMesh.color, 0.5f);
                sprite.color = ColorTool.ScaleAlpha(sprite.color, 0.5f);
            } else {
                //-- No more keys to remove.
            }
            // remainingChoices is counted before the chosen key is disabled, so a count of 1 means
            // this press removed the last wrong digit. For example, with ten digit keys and answer
            // "4821" there are six wrong keys, and the sixth press hides the button.
            if(remainingChoices <= 1) {
                _hintButton.Tk2dUiItem.gameObject.SetActive(false);
            } else {
                //-- Keep the hint button.
            }
        }

        /// <summary>
        /// Only a fresh entry pauses the scene and pushes a sound group; returning from the
        /// background skips both, so they stay paired with onExit.
        /// </summary>
        public override void onEnter(bool fromBackground) {
            base.onEnter(fromBackground);
            if(!fromBackground) {
                if(Scene.Current() != null) {
                    Scene.Current().triggerOnPause();
                } else {
                    //-- This is well-behaved code. It is ok for there to be no current scene.
                }
                SingletonBehavior<SoundManager>.Instance.pushSoundGroup();
            } else {
                //-- Do nothing.
            }
        }

        /// <summary>
        /// Mirrors onEnter: resumes the scene and pops the sound group only when leaving for good.
        /// </summary>
        public override void onExit(bool toBackground) {
            base.onExit(toBackground);
            if(!toBackground) {
                if(Scene.Current() != null) {
                    Scene.Current().triggerOnResume();
                } else {
                    //-- This is well-behaved code. It is ok for there to be no current scene.
                }
                SingletonBehavior<SoundManager>.Instance.popSoundGroup();
            } else {
                //-- Do nothing.
            }
        }
    }
}
