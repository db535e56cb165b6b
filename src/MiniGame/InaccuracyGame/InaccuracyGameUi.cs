/*
 * Runs the inaccuracy mini game. init loads the item's text and turns each x-tagged section into a
 * kept word with an AnswerInfo overlay object, then sizes the scroll area. Clicking an answer sets
 * _currentAnswerInfo, shows the close and hint buttons, and scrolls to the word. It then loads a
 * ChoiceMenuUi, which edits that same AnswerInfo as the player scrolls. However the menu closes,
 * onChoiceMenuExit hides both buttons and redraws the current answer. The analyze button closes
 * any menu and starts the scan, whose trigger calls onAnalyzeComplete to color each answer right
 * or wrong, record correct ones, and show the win menu once all are right.
 */
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.ListExtensions;
using Shared.GameObjectExtensions;
using Shared.TransformExtensions;
using TMPro;
using UnityEngine;

namespace MiniGame.InaccuracyGame
{
	public class InaccuracyGameUi : MiniGameUi
	{
		#region Properties [SerializeField]

		[SerializeField]
		private TextMeshPro _textMesh;

		[SerializeField]
		private tk2dUIScrollableArea _textScrollArea;

		[SerializeField]
		private GameObject _scanObject;

		[SerializeField]
		private GameObject _foregroundObject;

		[SerializeField]
		private UiItem _analyzeButton;

		[SerializeField]
		private UiItem _closeButton;

		[SerializeField]
		private UiItem _hintButton;

		#endregion

		/// <summary>
		/// One entry per parsed tag section, in text order; onAnalyzeComplete checks every one.
		/// </summary>
		private readonly List<AnswerInfo> _answerInfoList = new List<AnswerInfo>();

		/// <summary>
		/// The answer info for which the choice menu is shown.
		/// </summary>
		private AnswerInfo _currentAnswerInfo;

		#region Lifecycle Methods

		public override void Start()
		{
            base.Start();

			Shared.Debug.Assert(_scanObject != null, string.Empty);
			Shared.Debug.Assert(_foregroundObject != null, string.Empty);

            initUiItem(_analyzeButton);
            _analyzeButton.OnClickEvent += onClickAnalyzeButton;

			initUiItem(_closeButton);
			_closeButton.OnClickEvent += onClickCloseButton;

            initUiItem(_hintButton);
			_hintButton.OnClickEvent += onClickHintButton;

			// This trigger on the scan object ends an analysis started by onClickAnalyzeButton.
			Shared.Action.TriggerEvent triggerEvent = _scanObject.GetComponentInChildren<Shared.Action.TriggerEvent>();
			triggerEvent.Event += onAnalyzeComplete;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The hint button is only shown while a choice menu is open, so _currentAnswerInfo is set
		/// here.
		/// </summary>
		public void onClickHintButton(UiItem button)
		{
			// Forces the correct answer and locks the word by disabling its collider, the same way
			// onAnalyzeComplete treats correct answers.
			_currentAnswerInfo.PlayerAnswer = _currentAnswerInfo.Answer;
            updateAnswer(_currentAnswerInfo, CorrectColor);
			_currentAnswerInfo.gameObject.GetComponent<Collider>().enabled = false;

			// Cleared before closing, so onChoiceMenuExit does not redraw this answer in the
			// default color over the correct one.
			_currentAnswerInfo = null;

            onClickCloseButton(null);
		}

		private void onClickCloseButton(UiItem button)
		{
			// Close-button and hint-button cleanup runs in onChoiceMenuExit, once a choice menu is
			// actually popped.
			SingletonBehavior<UiManager>.Instance.popObject<ChoiceMenuUi>();
		}

		public override void init(MainGame.PlayerItem playerItem)
		{
			base.init(playerItem);

            initTextMesh();
			// Measured after initTextMesh so the length matches the final text, with its tags
			// replaced.
			_textScrollArea.ContentLength = _textScrollArea.MeasureContentLength();

			// A completed item shows its results at once, with no scan; createAnswerObject has
			// already set each pick to the correct answer.
			if (playerItem.DidComplete)
			{
				onAnalyzeComplete();
			}
		}

		private void initTextMesh()
		{
			_textMesh.text = TextManager.Instance.getText("Items/" + PlayerItem.Key + "/Text");

            bool anyReplacements = true;

            while (anyReplacements)
            {
                anyReplacements = false;

                // Each pass handles the first remaining opening tag and removes its tags. The loop
                // stops at an opening tag with no closing tag after it, or at a section with fewer
                // than two words.
                int startIndex = _textMesh.text.IndexOf("<x>");

                if (startIndex >= 0)
                {
                    int endIndex = _textMesh.text.IndexOf("</x>", startIndex + 3);

                    if (endIndex > startIndex)
                    {
                        // Accounts for the three opening-tag characters removed below. Example: in
                        // "a <x>foo bar baz</x> b", startIndex 2 and the closing tag at 16 give
                        // endIndex 13.
                        endIndex -= 3;

                        string newText;

                        // Remove tags
                        newText = _textMesh.text;
                        // The opening tag goes first, so the closing tag then sits exactly at the
                        // shifted endIndex.
                        newText = newText.Remove(startIndex, 3);
                        newText = newText.Remove(endIndex, 4);

                        string originalStart = newText.Substring(0, startIndex);
                        string originalEnd = newText.Substring(endIndex);
                        string originalSection = newText.Substring(startIndex, endIndex - startIndex);
                        // The first word is the inaccurate word kept in the text and the second is
                        // the correct answer; an underscore joins words within one option.
                        string[] words = originalSection.Split(' ');

                        if (words.Length >= 2)
                        {
                            // Replace tags with text
                            anyReplacements = true;

                            // Only the first word stays in the text, wrapped in a color tag so it
                            // keeps its place in the layout while updateAnswer's overlay is drawn
                            // over it.
                            string prefix = "<#00000000>";
                            string postfix = "</color>";

                            // Replace underscores with dots.
                            string firstWord = words[0].Replace("_", ".");

                            newText = originalStart + prefix + firstWord + postfix;

                            startIndex += prefix.Length;
                            endIndex += prefix.Length;

                            // Moves endIndex onto the first word's last character. In the example,
                            // startIndex becomes 2 + 11 = 13 at 'f', and endIndex becomes 13 + 11
                            // - (11 - 3 + 1) = 15 at the last 'o'.
                            endIndex -= originalSection.Length - firstWord.Length + 1;

                            _textMesh.text = newText + originalEnd;
                            // Rebuilds the mesh so its character info matches the new text before
                            // indices are looked up.
                            _textMesh.ForceMeshUpdate();

                            for (int i = 0; i < words.Length; i++)
                            {
                                // Underscores become spaces in the options, while the kept text
                                // used dots.
                                words[i] = words[i].Replace("_", " ");
                            }

                            int[] characterInfoIndices = _textMesh.FindCharacterInfoIndices(startIndex, endIndex);
                            createAnswerObject(words, characterInfoIndices[0], characterInfoIndices[1]);
                        }
                    }
                }
            }
        }

        public void onChoiceMenuExit(UiObject choiceMenu)
        {
            // The close and hint buttons need an open choice, so they go with the menu however
            // the menu was closed.
            disableCloseButton();
            _hintButton.Tk2dUiItem.gameObject.SetActive(false);
            // Null after a hint has resolved the answer; otherwise the player's current pick is
            // redrawn in the default color.
            if (_currentAnswerInfo != null)
            {
                updateAnswer(_currentAnswerInfo, null);
                _currentAnswerInfo = null;
            }
        }

		private void onClickAnalyzeButton(UiItem button)
		{
			// Closes any open choice menu first, so its exit cleanup runs before the scan.
			onClickCloseButton(null);

			Shared.Action.ToggleEvent toggleEvent = _scanObject.GetComponentInChildren<Shared.Action.ToggleEvent>();
			toggleEvent.toggle();

			_foregroundObject.SetActive(true);
        }

		private void onAnalyzeComplete()
		{
			// Completed records are rebuilt on each pass, and only the answers that are correct
			// now are added back.
			clearCompletedAnswers();

			_foregroundObject.SetActive(false);
            bool anyWrongAnswers = false;

			foreach (AnswerInfo answerInfo in _answerInfoList)
			{
				if (answerInfo.Answer == answerInfo.PlayerAnswer)
				{
                    updateAnswer(answerInfo, CorrectColor);
					answerInfo.gameObject.GetComponent<Collider>().enabled = false;
					addCompletedAnswer(answerInfo.Answer);
				}
                else
				{
					anyWrongAnswers = true;
                    updateAnswer(answerInfo, WrongColor);	
				}
			}

			// A completed item just hides the analyze button. A wrong answer plays a sound and
			// leaves the button for another try. All correct on an unfinished item hides it and
			// shows the win menu.
			if (PlayerItem.DidComplete)
			{
				_analyzeButton.Tk2dUiItem.gameObject.SetActive(false);
			}
            else if (anyWrongAnswers)
            {
                SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_WrongAnswer);
			}
            else
            {
                _analyzeButton.Tk2dUiItem.gameObject.SetActive(false);
                showWinMenu();
            }
		}

		/// <summary>
		/// Overlays the true or choice word over the inaccuracy.
		/// </summary>
		/// <param name="answers">The array in the form of {inaccuracy, original, alt, ...}.</param>
		/// <param name="startCharacterInfoIndex">The starting character info index in the text mesh.</param>
		/// <param name="endCharacterInfoIndex">The ending character info index in the text mesh.</param>
		private void createAnswerObject(string[] answers, int startCharacterInfoIndex, int endCharacterInfoIndex)
		{
            GameObject gameObject = createAnswerObject(_textMesh, answers[0], startCharacterInfoIndex, endCharacterInfoIndex);
            AnswerInfo answerInfo = gameObject.AddComponent<AnswerInfo>();

            _answerInfoList.Add(answerInfo);
            answerInfo.StartCharacterInfoIndex = startCharacterInfoIndex;
			answerInfo.EndCharacterInfoIndex = endCharacterInfoIndex;
            answerInfo.Inaccuracy = answers[0];
            answerInfo.Answer = answers[1];

            // Inaccuracy and Answer are taken by position before the shuffle, so they do not
            // depend on the order it leaves.
            answers.Shuffle();
            answerInfo.Answers = answers;

			// A completed item starts on the correct answer; otherwise the pick starts on the
			// inaccurate word.
			answerInfo.PlayerAnswer = PlayerItem.DidComplete ? answerInfo.Answer : answerInfo.Inaccuracy;

			// An answer recorded as completed overrides the start value and is locked as correct.
			if (getDidCompleteAnswer(answerInfo.Answer))
			{
				answerInfo.PlayerAnswer = answerInfo.Answer;
				answerInfo.gameObject.GetComponent<Collider>().enabled = false;
                updateAnswer(answerInfo, CorrectColor);
			}
			else
			{
                updateAnswer(answerInfo, null);
			}
		}

        private void updateAnswer(AnswerInfo answerInfo, Color32? answerColor)
        {
            // Clears the object's children so the earlier overlay is replaced.
            answerInfo.gameObject.DestroyChildren();

            GameObject gameObject = new GameObject(answerInfo.PlayerAnswer);
			gameObject.transform.parent = answerInfo.gameObject.transform;
			gameObject.transform.ResetLocalTransform();
			gameObject.SetLayer("UI");

            TextMeshPro textMesh = gameObject.AddComponent<TextMeshPro>();
            textMesh.text = answerInfo.PlayerAnswer;
            textMesh.font = _textMesh.font;
            textMesh.fontSize = _textMesh.fontSize;
            textMesh.anchor = AnchorPositions.Center;

            // Null means no verdict yet, so the pick is drawn in the default color.
            if (answerColor == null)
            {
                textMesh.color = new Color32(255, 192, 0, 255);
            }
            else
            {
                textMesh.color = answerColor.Value;
            }

            TMPro.TMPro_CharacterInfo start = _textMesh.characterInfo[answerInfo.StartCharacterInfoIndex];
            TMPro.TMPro_CharacterInfo end = _textMesh.characterInfo[answerInfo.EndCharacterInfoIndex];

            // Centers the overlay over the kept word. For x, a left edge of 1.0 and a right edge
            // of 3.0 give 2.0; y is midway between the first character's top and bottom lines.
            float x = (start.bottomLeft.x + end.topRight.x) / 2;
            float y = (start.topLine + start.bottomLine) / 2;

            gameObject.transform.position = new Vector3(x, y, 0) + _textMesh.transform.position;
        }

        private SequenceGroup createCloseButtonAnimation(Color targetColor)
        {
            // Only the alpha of the close button's renderer is tweened, over 0.25 seconds.
            SequenceGroup sequence = ActionGroup.Create<SequenceGroup>(_closeButton.Tk2dUiItem.gameObject, true);

            Shared.Action.TweenRendererColor tween = sequence.addAction<Shared.Action.TweenRendererColor>();
            tween.Target = _closeButton.Tk2dUiItem.GetComponent<Renderer>();
            tween.Color = targetColor;
            tween.ColorComponents = TweenColorComponent.Alpha;
            tween.Duration = 0.25f;
            tween.EaseType = EaseType.OutSine;

            return sequence;
        }

		private void enableCloseButton()
		{
			_closeButton.Tk2dUiItem.gameObject.SetActive(true);

			createCloseButtonAnimation(new Color(0, 0, 0, 0.5f));
		}

		private void disableCloseButton()
		{
			// The object is deactivated by a TriggerEvent queued after the fade, so it stays
			// visible until the fade ends.
			_closeButton.Tk2dUiItem.gameObject.DestroyChildren();

			SequenceGroup sequence = createCloseButtonAnimation(Color.clear);
			sequence.addAction<Shared.Action.TriggerEvent>().Event += delegate {
				_closeButton.Tk2dUiItem.gameObject.SetActive(false);
			};
		}

        protected override void onClickAnswerButton(UiItem button)
		{
			// The menu edits this same AnswerInfo instance, so scrolling changes the player's pick
			// directly.
			_currentAnswerInfo = button.Tk2dUiItem.GetComponent<AnswerInfo>();

            enableCloseButton();
			_hintButton.Tk2dUiItem.gameObject.SetActive(true);

			// Scroll the answer to the center.
            ActionGroup scrollToTargetAction = createScrollToTargetAction(_currentAnswerInfo.gameObject, _textScrollArea);
			// Shared with the callbacks below; it stays null until the room callback runs, which
			// the WaitForBoolean step polls for.
			ChoiceMenuUi choiceMenu = null;

			RoomLoadData roomLoadData = new RoomLoadData("InaccuracyGame", "ChoiceMenu", delegate(Room room) {
				DefaultUiScene.OnUiRoomLoaded(room);

				choiceMenu = room.GetComponent<ChoiceMenuUi>();
                choiceMenu.initChoices(_currentAnswerInfo);
				// Kept hidden until the wait step ends and the TriggerEvent below places and shows
				// it.
				choiceMenu.gameObject.SetActive(false);
                // Subscribing here makes onChoiceMenuExit run however the menu is closed.
                choiceMenu.OnExit += onChoiceMenuExit;
			});

			RoomManager.Instance.loadRoom(roomLoadData);

			// Wait until choice menu is done loading.
			scrollToTargetAction.addAction<Shared.Action.WaitForBoolean>().OnUpdate += delegate {
                return choiceMenu != null;
			};

			// Move the menu to the clicked word, but keep it's original distance from the camera.
			scrollToTargetAction.addAction<Shared.Action.TriggerEvent>().Event += delegate {
				Vector3 choiceMenuPosition = _currentAnswerInfo.transform.position;
				// Keeps the menu's own z, so only x and y follow the word.
				choiceMenuPosition.z = choiceMenu.transform.position.z;
				choiceMenu.transform.position = choiceMenuPosition;

				choiceMenu.gameObject.SetActive(true);
			};
		}

		#endregion
	}
}
