/*
 * Turns an item's text with marked answers into redacted gaps that the player fills in with the
 * on-screen keyboard. init rewrites each marked answer into placeholder characters and builds a
 * tappable answer object for it, plus a black bar unless it is already solved. Tapping a gap makes
 * it current, opens the keyboard, slides the header out and scrolls to the gap. Every keyboard
 * change goes through updateAnswerText, which redraws the letters, colours them, moves the cursor
 * and, on a match, hands off to handleCorrectAnswer. That method disables the gap, counts down the
 * remaining blanks and shows the win menu after the last one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using MainGame;

namespace MiniGame.RedactionGame
{
    public class RedactionGameUi : MiniGameUi
    {
        /// <summary>
        /// Each answer letter becomes one unit made of the start tag, the W placeholder and an end
        /// tag that also holds a '.'. Every letter therefore yields two characters, W and '.',
        /// which is why updateAnswerText steps two character-info entries per letter.
        /// </summary>
        private const string _underlineTextStartTag = "<#00000000><u>";
        private const string _underlineTextEndTag = "</u>.</color>";
        private const string _underlineCharacter = "W";
        private const string _underlineText = _underlineTextStartTag + _underlineCharacter + _underlineTextEndTag;
        
        [SerializeField]
        private UiItem _closeInputButton;

        [SerializeField]
        private UiItem _hintButton;

        [SerializeField]
        private GameObject _blackBarPrefab;

        [SerializeField]
        private GameObject _hintTopAnchor;

        [SerializeField]
        private TMPro.TextMeshPro _textMesh;

        [SerializeField]
        private GameObject _cursorPrefab;

        [SerializeField]
        private tk2dUIScrollableArea _textScrollArea;

        private GameObject _cursorObject;
        /// <summary>
        /// Goes up for each gap built and down for each correct answer, including gaps solved at
        /// load, so it reaches zero on the last gap.
        /// </summary>
        private int _blankCount;
        private bool _isHeaderOut;
        /// <summary>
        /// The gap the keyboard is editing; null when no gap is selected or the selected one was
        /// just solved.
        /// </summary>
        private AnswerInfo _currentAnswerInfo;
        /// <summary>
        /// Hint button positions with the header in and out, used as MoveTo targets in
        /// animateHeader.
        /// </summary>
        private Vector3 _hintButtonStartPosition;
        private Vector3 _hintButtonEndPosition;
        private List<AnswerInfo> _answerInfoList = new List<AnswerInfo>();

        //----------------------------------------
        // Override Methods
        //----------------------------------------

        public override void Start()
        {
            base.Start();

            Shared.Debug.Assert(_cursorPrefab != null);
            Shared.Debug.Assert(_blackBarPrefab != null);

            initUiItem(_closeInputButton);
            _closeInputButton.OnClickEvent += onClickCloseInputButton;

            initUiItem(_hintButton);
            _hintButton.OnClickEvent += onClickHintButton;

            _hintButtonStartPosition = _hintButton.Tk2dUiItem.transform.position;
            Vector3 localButtonPosition = _hintButton.Tk2dUiItem.transform.localPosition;
            Vector3 parentPosition = _hintButton.Tk2dUiItem.transform.parent.transform.position;
            float buttonHeight = _hintTopAnchor.transform.position.y - parentPosition.y - localButtonPosition.y * 2; // The disable action moves our window to the exact bottom left corner
            // Example: anchor y 5, parent y 1 and local y 0.5 give 5 − 1 − 1 = 3, so the out
            // position is 3 units above the start.
            _hintButtonEndPosition = _hintButtonStartPosition + Vector3.up * buttonHeight;
            GameObject.DestroyImmediate(_hintButton.Tk2dUiItem.GetComponentInChildren<DisableGameObject>().gameObject);
        }

        public override void init(PlayerItem playerItem)
        {
            base.init(playerItem);
            // base.init runs first because it binds PlayerItem, which initTextMesh reads. Content
            // length is measured only after every gap has been rewritten, against the final text.
            initTextMesh();
            _textScrollArea.ContentLength = _textScrollArea.MeasureContentLength();
        }

        //----------------------------------------
        // Implementation Methods
        //----------------------------------------

        private void initTextMesh()
        {
            _textMesh.text = Singleton<TextManager>.Instance.getText("Items/" + PlayerItem.Key + "/Text");

            bool hasMoreAnswers = true;
            // Each pass handles the first complete marker pair. A start marker with no end marker
            // stops the loop and leaves any later markers as they are.
            while (hasMoreAnswers)
            {
                hasMoreAnswers = false;

                int startAnswerIndex = _textMesh.text.IndexOf("<x>");
                if (startAnswerIndex >= 0)
                {
                    int endAnswerIndex = _textMesh.text.IndexOf("</x>", startAnswerIndex + 3);
                    if (endAnswerIndex > startAnswerIndex)
                    {
                        hasMoreAnswers = true;
                        endAnswerIndex -= 3; // Remove the start answer text

                        string text = _textMesh.text;
                        text = text.Remove(startAnswerIndex, 3);
                        text = text.Remove(endAnswerIndex, 4);

                        string preText = text.Substring(0, startAnswerIndex);
                        string postText = text.Substring(endAnswerIndex);
                        // Example: "ab<x>cat</x>de" gives preText "ab", answer "cat" and postText
                        // "de". Three units are appended to "ab", and the indices end up on the
                        // first and last W placeholders.
                        string answerText = text.Substring(startAnswerIndex, endAnswerIndex - startAnswerIndex);
                        if (answerText.Length > 0)
                        {
                            startAnswerIndex += _underlineTextStartTag.Length;
                            // The start index moves past the first unit's start tag onto its W.
                            // The end index is pulled back by one end tag and one W, so after the
                            // loop adds a unit minus one character per letter, it lands on the
                            // last unit's W.
                            endAnswerIndex -= _underlineTextEndTag.Length + _underlineCharacter.Length;
                        }

                        for (int i = 0; i < answerText.Length; i++)
                        {
                            preText += _underlineText;
                            endAnswerIndex += _underlineText.Length - _underlineCharacter.Length;
                        }

                        _textMesh.text = preText + postText;
                        _textMesh.ForceMeshUpdate();
                        // The mesh is rebuilt before the lookup so the character info reflects the
                        // placeholders just inserted.
                        int[] indices = TextTool.FindCharacterInfoIndices(_textMesh, startAnswerIndex, endAnswerIndex);
                        createAnswerObject(answerText, indices[0], indices[1]);
                    }
                }
            }
        }

        private void onClickCloseInputButton(UiItem button)
        {
            closeInputView();

            // Repeated calls do no further work. The keyboard raises OnClosed only when open, the
            // cursor is nulled here, and animateHeader ignores a repeated direction.
            if (_cursorObject != null)
            {
                UnityEngine.Object.Destroy(_cursorObject);
                _cursorObject = null;
            }

            animateHeader(-1);
            animateBlackBarOut();
        }

        private void animateBlackBarOut()
        {
            // The bar is played back, and the gap released, only when the gap has no hint and no
            // typed text. A gap the player has started stays current.
            if (_currentAnswerInfo != null && _currentAnswerInfo.HintCount == 0 && string.IsNullOrEmpty(_currentAnswerInfo.PlayerAnswer))
            {
                PingPongGroup pingPong = _currentAnswerInfo.BlackBarObject.GetComponentInChildren<PingPongGroup>();
                pingPong.Direction = -1;
                _currentAnswerInfo = null;
            }
        }

        public void onClickHintButton(UiItem button)
        {
            AnswerInfo hintInfo = _currentAnswerInfo;
            if(hintInfo == null)
            {
                foreach(AnswerInfo answerInfo in _answerInfoList)
                {
                    if(answerInfo.gameObject.GetComponent<Collider>().enabled == true)
                    {
                        hintInfo = answerInfo;
                        break;
                    }
                }
            }

            if(hintInfo != null)
            {
                ActionGroup group = createScrollToTargetAction(hintInfo.gameObject, _textScrollArea);
                // The hint step is appended after the scroll in the sequence.
                group.addAction<TriggerEvent>().Event += () =>
                {
                    hintInfo.HintCount++;
                    // Passing empty discards the typed text; the revealed hint prefix is drawn
                    // from HintCount. The keyboard is cleared only when it edits this gap.
                    updateAnswerText(hintInfo, string.Empty, true);
                    if (hintInfo == _currentAnswerInfo)
                    {
                        clearInputView();
                    }
                };
                animateAnswerInfoIn(hintInfo);
            }
        }

        private void createAnswerObject(string answerText, int startCharacterInfoIndex, int endCharacterInfoIndex)
        {
            _blankCount++;
            GameObject answerObject = createAnswerObject(_textMesh, answerText, startCharacterInfoIndex, endCharacterInfoIndex);
            AnswerInfo answerInfo = answerObject.AddComponent<AnswerInfo>();
            answerInfo.StartCharacterInfoIndex = startCharacterInfoIndex;
            answerInfo.EndCharacterInfoIndex = endCharacterInfoIndex;
            _answerInfoList.Add(answerInfo);

            // Gaps already solved, or in a completed item, are filled in at once. updateAnswerText
            // sees a full correct answer and runs handleCorrectAnswer, which disables the collider
            // and takes back the count added above. _currentAnswerInfo is null at this point, so
            // no cursor appears and no sound plays.
            if (PlayerItem.DidComplete || getDidCompleteAnswer(answerText))
            {
                updateAnswerText(answerInfo, answerText, false);
            }
            else
            {
                GameObject blackBarObject = GameObject.Instantiate(_blackBarPrefab) as GameObject;
                blackBarObject.transform.parent = answerObject.transform;
                blackBarObject.transform.ResetLocalTransform();

                // We need this to go behind the terminal, but the mask doesn't work when it's in the 2D object
                // Setting the Z value to -0.2 doesn't work, the mask is in a different world, so we move it behind in Unity and everything works as expected
                blackBarObject.transform.position += Vector3.forward * -1f; 
                // Moving the bar up to the text mesh keeps it out of the answer object's children,
                // which updateAnswerText destroys on every redraw.
                blackBarObject.transform.parent = blackBarObject.transform.parent.parent;

                BoxCollider boxCollider = answerObject.GetComponent<Collider>() as BoxCollider;
                Vector3 size = boxCollider.bounds.size * 100f; // 2d objects don't have scale and need their dimensions specified
                // Example: collider bounds of 0.3 by 0.12 give 30 by 12, padded to 35 by 17. The z
                // value is dropped when assigned to the sprite's two-dimensional dimensions.
                size.x += 5f;
                size.y += 5f;
                blackBarObject.GetComponent<tk2dSlicedSprite>().dimensions = size;
                answerInfo.BlackBarObject = blackBarObject;
            }
        }

        private void animateHeader(int direction)
        {
            // A request matching the current state does nothing. Direction 1 slides the scroll
            // area, its scroll bar and the header up by the header's height, and −1 slides them
            // back; a height of 2 moves all three 2 units over 0.25 seconds.
            if((_isHeaderOut == true && direction < 0) || (_isHeaderOut == false && direction > 0))
            {
                _isHeaderOut = direction > 0;
                HeaderUi header = SingletonBehavior<UiManager>.Instance.getObject<HeaderUi>();
                GameObject headerObject = header.gameObject;
                float moveDistance = headerObject.GetBounds().size.y * direction;

                GameObject[] targets = new GameObject[] { _textScrollArea.gameObject, _textScrollArea.scrollBar.gameObject, headerObject };
                List<Vector3> startPositions = new List<Vector3>();
                foreach(GameObject target in targets)
                {
                    startPositions.Add(target.transform.position);
                }

                ParallelGroup group = ActionGroup.Create<ParallelGroup>(this.gameObject, true);
                Shared.Action.TweenValue tween = group.addAction<Shared.Action.TweenValue>();
                tween.Duration = 0.25f;
                tween.EaseType = EaseType.OutSine;
                tween.OnUpdate += (value) =>
                {
                    for(int i = 0; i < targets.Length; i++)
                    {
                        GameObject target = targets[i];
                        Vector3 position = startPositions[i] + Vector3.up * moveDistance * value;
                        // Each target keeps its own current z, so only x and y follow the tween.
                        position.z = target.transform.position.z;
                        target.transform.position = position;
                    }
                };

                Shared.Action.MoveTo moveToAction = group.addAction<Shared.Action.MoveTo>();
                moveToAction.EaseType = tween.EaseType;
                moveToAction.Duration = tween.Duration;
                moveToAction.Target = _hintButton.Tk2dUiItem.gameObject;
                // The hint button moves in parallel: to its out position when the header goes out,
                // back to its start when it returns.
                if (direction < 0)
                {
                    moveToAction.Position = _hintButtonStartPosition;
                }
                else
                {
                    moveToAction.Position = _hintButtonEndPosition;
                }
            }
        }

        private void animateAnswerInfoIn(AnswerInfo answerInfo)
        {
            // Takes the first PingPongGroup under the bar, searching inactive children too, and
            // activates it before playing it forward. This requires a gap that has a black bar.
            PingPongGroup pingPong = answerInfo.BlackBarObject.GetComponentsInChildren<PingPongGroup>(true)[0];
            pingPong.gameObject.SetActive(true);
            pingPong.Direction = 1;
        }

        //----------------------------------------
        // Event Handlers
        //----------------------------------------

        protected override void onClickAnswerButton(UiItem button)
        {
            // This runs before the new gap is assigned, because it acts on the previously current
            // gap.
            animateBlackBarOut();

            GameObject answerObject = button.Tk2dUiItem.gameObject;
            AnswerInfo answerInfo = answerObject.GetComponent<AnswerInfo>();
            // Must be set before the input opens, since updateAnswerText places the cursor only
            // when a gap is current.
            _currentAnswerInfo = answerInfo;
            animateAnswerInfoIn(answerInfo);
            openInputView(answerObject, answerInfo);

            animateHeader(1);

            createScrollToTargetAction(button.Tk2dUiItem.gameObject, _textScrollArea);
        }

        private void handleCorrectAnswer(GameObject answerObject)
        {
            _blankCount--;
            // Win only counts for a gap played here (one with a black bar), so a reloaded solved
            // gap cannot trigger the reward again, while two gaps with one answer still can.
            addCompletedAnswer(answerObject.name);
            bool shouldShowWinMenu = answerObject.GetComponent<AnswerInfo>().BlackBarObject != null;
            // Cleared before closing input so animateBlackBarOut leaves the solved gap alone and
            // the hint button stops targeting it.
            _currentAnswerInfo = null;

            // A disabled collider marks the gap as solved: it can no longer be tapped, and
            // onClickHintButton skips it.
            answerObject.GetComponent<Collider>().enabled = false;

            if (_blankCount == 0 && shouldShowWinMenu)
            {
                PingPongGroup pingPong = _hintButton.Tk2dUiItem.GetComponentInChildren<PingPongGroup>();
                pingPong.Direction = -1;
                showWinMenu();
            }

            onClickCloseInputButton(null);
        }

        private void updateAnswerText(AnswerInfo answerInfo, string text, bool addingHint)
        {
            answerInfo.PlayerAnswer = text;
            string answerText = answerInfo.gameObject.name;
            // Hint letters, taken from the answer itself, come before the typed text. Both sides
            // are lower-cased, so case never matters. Example: answer "cat", HintCount 1 and typed
            // "atx" give "catx", which is cut to "cat" and judged correct.
            text = (answerText.Substring(0, answerInfo.HintCount) + text).ToLower();
            if (text.Length > answerText.Length)
            {
                text = text.Substring(0, answerText.Length); // Just in case we are overlimit on hint characters
            }
            AnswerState answerState = AnswerState.Pending;
            // Only a full-length entry is judged; a shorter one stays Pending.
            if (text.Length >= answerText.Length)
            {
                AppText soundName = null;
                if (text == answerText.ToLower())
                {
                    answerState = AnswerState.Correct;
                    soundName = AppText.Sfx_CorrectAnswer;
                }
                else
                {
                    answerState = AnswerState.Wrong;
                    soundName = AppText.Sfx_WrongAnswer;
                }

                // The sound plays only while the answer is unsolved for this item, so filling
                // solved gaps at load stays silent.
                if(PlayerItem.DidComplete == false && getDidCompleteAnswer(answerText) == false)
                {
                    SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, soundName);
                }
            }

            // The letters drawn last time are removed so each call redraws from scratch.
            answerInfo.gameObject.DestroyChildren(false);
            int endCharacterInfoIndex = answerInfo.StartCharacterInfoIndex;
            for(int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                GameObject characterObject = new GameObject(character.ToString());
                characterObject.transform.parent = answerInfo.gameObject.transform;
                characterObject.transform.ResetLocalTransform();
                characterObject.SetLayer("UI", true);

                TMPro.TextMeshPro textMesh = characterObject.AddComponent<TMPro.TextMeshPro>();
                textMesh.text = character.ToString();
                textMesh.font = _textMesh.font;
                textMesh.fontSize = _textMesh.fontSize;
                textMesh.anchor = TMPro.AnchorPositions.Center;
                // Hint letters always show as correct. Other letters are coloured only once the
                // entry is judged and keep the mesh's default colour while pending.
                if (answerState == AnswerState.Correct || i < answerInfo.HintCount)
                {
                    textMesh.color = CorrectColor;
                }
                else if (answerState == AnswerState.Wrong)
                {
                    textMesh.color = WrongColor;
                }

                // Position character at our answer's index
                TMPro.TMPro_CharacterInfo characterInfo = _textMesh.characterInfo[endCharacterInfoIndex];
                float pivotX = (characterInfo.bottomLeft.x + characterInfo.topRight.x) / 2f;
                float pivotY = (characterInfo.topLine + characterInfo.bottomLine) / 2f;
                characterObject.transform.position = new Vector3(pivotX, pivotY, 0) + _textMesh.transform.position;

                endCharacterInfoIndex += 2; // A character takes up 2 indices (character followed by a basically empty character)
            }

            // Example: with placeholders starting at index 10 and "ca" typed for "cat", letters
            // sit at 10 and 12 and the cursor at the left of 14. A full entry puts the cursor at
            // the right edge of 14, the last letter.
            if(_currentAnswerInfo != null)
            {
                if (answerState != AnswerState.Pending)
                {
                    positionCursor(_textMesh.characterInfo[endCharacterInfoIndex - 2], true);
                }
                else
                {
                    positionCursor(_textMesh.characterInfo[endCharacterInfoIndex], false);
                }
            }

            // Runs after the redraw, so the final letters are already shown when the gap closes.
            if (answerState == AnswerState.Correct)
            {
                handleCorrectAnswer(answerInfo.gameObject);
            }
        }

        private void positionCursor(TMPro.TMPro_CharacterInfo characterInfo, bool isLastCharacter)
        {
            // The cursor is created once and reused, and it is re-parented under the text mesh's
            // parent on every call.
            if (_cursorObject == null)
            {
                _cursorObject = GameObject.Instantiate(_cursorPrefab) as GameObject;
                _cursorObject.transform.ResetLocalTransform();
            }

            _cursorObject.transform.parent = _textMesh.transform.parent; // Mask the cursor

            float pivotX = 0f;
            if (isLastCharacter)
            {
                pivotX = characterInfo.topRight.x;
            }
            else
            {
                pivotX = characterInfo.bottomLeft.x;
            }
            float pivotY = (characterInfo.topLine + characterInfo.bottomLine) / 2f;
            _cursorObject.transform.position = new Vector3(pivotX, pivotY, 0) + _textMesh.transform.position;
        }

        private void openInputView(GameObject answerObject, AnswerInfo answerInfo)
        {
            openCustomInputView(answerObject, answerInfo);
        }

        private void openNativeInputView(GameObject answerObject, AnswerInfo answerInfo)
        {
            TextInputView textInputView = GetComponent<TextInputView>();
            if (textInputView == null)
            {
                textInputView = this.gameObject.AddComponent<TextInputView>();
                textInputView.MaxCharacters = answerObject.name.Length;
            }
            else
            {
                textInputView.clearEvents();
            }
            textInputView.MaxCharacters = answerObject.name.Length;
            textInputView.setText(answerInfo.PlayerAnswer);
            updateAnswerText(answerInfo, answerInfo.PlayerAnswer, false);

            textInputView.OnTextChanged += (view) =>
            {
                updateAnswerText(answerInfo, view.getText(), false);
            };

            textInputView.OnClosed += (view) =>
            {
                GameObject.Destroy(view);
                onClickCloseInputButton(null);
            };
            textInputView.open(answerInfo.PlayerAnswer);
        }

        private void openCustomInputView(GameObject answerObject, AnswerInfo answerInfo)
        {
            KeyboardUi keyboard = SingletonBehavior<UiManager>.Instance.getObject<KeyboardUi>();
            // If the keyboard room is not loaded yet, it is loaded and this method runs again from
            // the load callback; the return leaves the rest to that second call.
            if (keyboard == null)
            {
                RoomLoadData data = new RoomLoadData(AppText.Scene_MiniGame, "Keyboard", (room) => 
                {
                    DefaultUiScene.OnUiRoomLoaded(room);
                    openCustomInputView(answerObject, answerInfo);
                });
                SingletonBehavior<RoomManager>.Instance.loadRoom(data);
                return;
            }
            else
            {
                // Old handlers are dropped before setText, so loading this gap's text cannot fire
                // updateAnswerText for the previous gap. The gap is then drawn directly, because
                // no handler is attached yet and setText raises nothing for unchanged text.
                keyboard.clearEvents();
            }
            // Typed text is capped at the full answer length, so only added hint letters can push
            // the total over, and updateAnswerText cuts that back.
            keyboard.MaxCharacters = answerObject.name.Length;
            keyboard.setText(answerInfo.PlayerAnswer);
            updateAnswerText(answerInfo, answerInfo.PlayerAnswer, false);

            keyboard.OnTextChanged += (ui) =>
            {
                updateAnswerText(answerInfo, ui.getText(), false);
            };

            keyboard.OnClosed += (ui) =>
            {
                onClickCloseInputButton(null);
            };
            keyboard.openKeyboard();
        }

        private void clearInputView()
        {
            KeyboardUi keyboard = SingletonBehavior<UiManager>.Instance.getObject<KeyboardUi>();
            // Does nothing when the keyboard room has not been loaded.
            if (keyboard != null)
            {
                keyboard.setText(string.Empty);
            }
        }

        private void closeInputView()
        {
            KeyboardUi keyboard = SingletonBehavior<UiManager>.Instance.getObject<KeyboardUi>();
            // Does nothing when the keyboard room has not been loaded.
            if (keyboard != null)
            {
                keyboard.closeKeyboard();
            }
        }
    }
}
