/*
 * Runs the extra-letters game. The item text marks each answer as "<x>correct wrong</x>". Each
 * unsolved answer is replaced by invisible placeholder glyphs with letter tiles laid over them. A
 * solved answer is shown in green. Clicking an answer fades out the close button and loads a
 * LettersMenuUi room for that answer. When the menu reports a solved answer, the whole text is
 * rebuilt from scratch, and the win menu shows once no unsolved answers remain.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using TMPro;
using UnityEngine;

namespace MiniGame.ExtraLettersGame {

    public class ExtraLettersGameUi : MiniGameUi {
        /// <summary>
        /// Each placeholder block renders "W." in fully transparent color. That makes two invisible
        /// characters per block, which is why tile positions step by two character-info entries.
        /// </summary>
        private const string _blockTextStartTag = "<#00000000>";
        private const string _blockTextEndTag = ".</color>";
        private const string _blockCharacter = "W";
        private const string _blockText = _blockTextStartTag + _blockCharacter + _blockTextEndTag;

        [SerializeField] private TextMeshPro _textMesh;
        [SerializeField] private tk2dUIScrollableArea _textScrollArea;
        [SerializeField] private GameObject _tilePrefab;
        [SerializeField] private UiItem _closeLettersMenuButton;

        private int _answerCount;

        public override void Start() {
            base.Start();
            // The tile prefab is a hidden template; each instance made in createAnswerObject is
            // activated on its own.
            _tilePrefab.SetActive(false);
            initUiItem(_closeLettersMenuButton);
            _closeLettersMenuButton.OnClickEvent += onClickCloseLettersMenuButton;
        }

        private void onClickCloseLettersMenuButton(UiItem button) {
            SingletonBehavior<UiManager>.Instance.popObject<LettersMenuUi>();
        }

        public override void init(MainGame.PlayerItem playerItem) {
            base.init(playerItem);
            initTextMesh();
            _textScrollArea.ContentLength = _textScrollArea.MeasureContentLength();
        }

        private void initTextMesh() {
            // Rebuilding starts from the raw localized text every time, so children from the
            // previous pass are removed first.
            _textMesh.gameObject.DestroyChildren();
            _textMesh.text = Singleton<TextManager>.Instance.getText("Items/" + PlayerItem.Key + "/Text");
            _answerCount = 0;

            var search = true;
            while(search) {
                search = false;
                // Every pass searches from the start. Each processed answer loses its tags, so the
                // next IndexOf finds the following answer.
                var startIndex = _textMesh.text.IndexOf("<x>");
                if(startIndex >= 0) {
                    var endIndex = _textMesh.text.IndexOf("</x>", startIndex + 3);
                    if(endIndex > startIndex) {
                        search = true;
                        // Shifts endIndex back by three because removing "<x>" moves "</x>" three
                        // characters left.
                        endIndex -= 3;

                        //-- Remove tags.
                        var newText = _textMesh.text;
                        newText = newText.Remove(startIndex, 3);
                        newText = newText.Remove(endIndex, 4);

                        //-- Cache details about the answer.
                        var preBlockText = newText.Substring(0, startIndex);
                        var postBlockText = newText.Substring(endIndex);

                        // Example: "<x>cat cxat</x>" gives correctAnswer "cat" and extraLetters
                        // "cxat"; the second word is what the tiles show.
                        var splitWords = newText.Substring(startIndex, (endIndex - startIndex)).Split(' ');
                        var correctAnswer = splitWords[0];
                        var extraLetters = splitWords[1];
                        //-- Replace answers with green tags if they've been answered.
                        if(PlayerItem.DidComplete || getDidCompleteAnswer(correctAnswer)) {
                            //-- Set the text in green.
                            _textMesh.text = preBlockText + string.Format("<#00ff00>{0}</color>", correctAnswer)
                                    + postBlockText;
                            _textMesh.ForceMeshUpdate();
                        } else {
                            ++_answerCount;

                            //-- Insert block text for each block character.
                            if(extraLetters.Length > 0) {
                                //-- Remove the extraLetters from the block text and replace with incorrect letters.
                                startIndex += _blockTextStartTag.Length;
                                // After the shifts, startIndex points at the first placeholder's
                                // "W". Once the loop below adds its increments, endIndex points at
                                // the last one. For example, with the answer at position 2 and
                                // four letters, startIndex is 13 and endIndex is 76.
                                endIndex -= _blockTextEndTag.Length + _blockCharacter.Length + correctAnswer.Length + 1;
                            } else {
                                //-- Keep block text where it is.
                            }
                            // Each wrong letter adds one 21-character block to the text, and
                            // endIndex moves by 20 per block, the distance between consecutive
                            // "W"s.
                            for(var j = 0; j < extraLetters.Length; ++j) {
                                preBlockText += _blockText;
                                endIndex += _blockText.Length - _blockCharacter.Length;
                            }

                            //-- Set the text with block characters.
                            _textMesh.text = preBlockText + postBlockText;
                            _textMesh.ForceMeshUpdate();

                            //-- Find the character info indices of the block start and block end.
                            var characterInfoIndices = TextTool.FindCharacterInfoIndices(_textMesh, startIndex,
                                    endIndex);

                            //-- Create an object with the wrong answer.
                            createAnswerObject(correctAnswer, extraLetters, characterInfoIndices[0], characterInfoIndices[1]);
                        }
                    }
                } else {
                    //-- No more answers.
                }
            }
        }

        /// <summary>
        /// Called by LettersMenuUi after a correct answer. Recording the answer and rebuilding
        /// turns it green and drops it from _answerCount.
        /// </summary>
        public void onCompletedAnswer(AnswerInfo answerInfo) {
            addCompletedAnswer(answerInfo.CorrectAnswer);
            initTextMesh();
            if(_answerCount == 0) {
                showWinMenu();
            }
        }

        /// <summary>
        /// Attaches AnswerInfo to the object from the base overload, then puts one tile on each
        /// placeholder. Letter j sits at character-info index start plus 2j, centered on that glyph
        /// and offset by the text mesh's world position.
        /// </summary>
        private void createAnswerObject(string correctAnswer, string wrongAnswer, int startCharacterInfoIndex,
                int endCharacterInfoIndex) {
            var answer = createAnswerObject(_textMesh, wrongAnswer, startCharacterInfoIndex, endCharacterInfoIndex);
            var answerInfo = answer.AddComponent<AnswerInfo>();
            answerInfo.StartCharacterInfoIndex = startCharacterInfoIndex;
            answerInfo.EndCharacterInfoIndex = endCharacterInfoIndex;
            answerInfo.CorrectAnswer = correctAnswer;
            answerInfo.WrongAnswer = wrongAnswer;
            for(var j = 0; j < wrongAnswer.Length; ++j) {
                var tile = Instantiate(_tilePrefab) as GameObject;
                tile.SetActive(true);
                tile.transform.parent = answer.transform;
                tile.transform.ResetLocalTransform();
                var characterInfo = _textMesh.characterInfo[startCharacterInfoIndex + (j * 2)];
                var x = (characterInfo.bottomLeft.x + characterInfo.topRight.x) / 2.0f;
                var y = (characterInfo.topLine + characterInfo.bottomLine) / 2.0f;
                tile.transform.position = new Vector3(x, y) + _textMesh.transform.position;
                var textMesh = tile.GetComponentInChildren<TextMeshPro>();
                textMesh.text = wrongAnswer[j].ToString();
            }
        }

        /// <summary>
        /// Toggles the close button's ToggleEvent. When its TriggerEvent next fires, the letters
        /// menu loads for the AnswerInfo on the clicked button, so the button must carry the
        /// AnswerInfo added in createAnswerObject.
        /// </summary>
        protected override void onClickAnswerButton(UiItem button) {
            //-- Fade out the gamesMenu.
            var closeLettersMenuUi = _closeLettersMenuButton.Tk2dUiItem.gameObject;
            var toggleEvent = closeLettersMenuUi.GetComponentInChildren<ToggleEvent>();
            toggleEvent.toggle();
            var toggleClose = closeLettersMenuUi.GetComponentInChildren<TriggerEvent>();
            toggleClose.CallOnceEvent += () => {
                //-- Load the lettersMenu.
                var button_go = button.Tk2dUiItem.gameObject;
                var answerInfo = button_go.GetComponent<AnswerInfo>();
                loadLettersMenu(answerInfo);
            };
        }

        private void loadLettersMenu(AnswerInfo answerInfo) {
            var lettersMenuRoomLoadData = new RoomLoadData("ExtraLettersGame", "LettersMenu",
                    room => {
                        //-- Init the UI.
                        var ui = room.GetComponent<LettersMenuUi>();
                        // The menu receives this game UI and the shared AnswerInfo, so hint counts
                        // written by the menu persist between openings.
                        ui.init(this, answerInfo);
                        DefaultUiScene.OnUiRoomLoaded(room);
                    });
            SingletonBehavior<RoomManager>.Instance.loadRoom(lettersMenuRoomLoadData);
        }
    }
}
