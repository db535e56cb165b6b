using System.Collections.Generic;
using Shared;
using Shared.GameObjectExtensions;
using UnityEngine;

namespace MiniGame.InaccuracyGame
{
	/// <summary>
	/// Scrolling wheel of words: copies of '_choice' are doubly linked in a list that is rotated as
	/// it scrolls, giving an endless cycle.
	/// </summary>
	public class ChoiceMenuUi : UiObject, ITouchHandler
	{
		#region Properties [SerializeField]

		[SerializeField]
		private ChoiceBoxUi _choiceBox;

		[SerializeField]
		private ChoiceUi _choice;

		#endregion

		private float _choiceSpacing;
		private ChoiceUi _firstChoice;
		private ChoiceUi _lastChoice;
		private ChoiceUi _centerChoice;
		private AnswerInfo _answerInfo;
		private ActionGroup _scrollAction;

		public override void Start()
		{
            base.Start();
			SingletonBehavior<TouchManager>.Instance.addTouchHandler(this);

			Shared.Debug.Assert(_choice != null, string.Empty);
			Shared.Debug.Assert(_choiceBox != null, string.Empty);

            // Sample answers fill the menu when no answer info was provided before Start.
            if (_answerInfo == null)
            {
                _answerInfo = gameObject.AddComponent<AnswerInfo>();
                _answerInfo.Answers = new [] { "one", "two", "three", "four", "five" };
                _answerInfo.PlayerAnswerIndex = 3;
                initChoices(_answerInfo);
            }
		}

		public void initChoices(AnswerInfo answerInfo)
		{
            // The spacing is read only once, since the clones created later share the same line
            // spacing.
            if (_choiceSpacing <= 0)
            {
                _choiceSpacing = _choice.TextMesh.GetLineSpacing();
            }

			_answerInfo = answerInfo;
			_choice.TextMesh.text = getChoiceText(0);

			// Create a cycle of choices starting with the current one ('_choice').
			_centerChoice = _choice;
			// Clones go out from '_choice' in both directions; the upward chain's end becomes the
			// head and the downward chain's end becomes the tail.
			_firstChoice = createChoices(1);
			_lastChoice = createChoices(-1);

            // Set the background plate to fit the longest text.
            float longestChoiceWidth = 0;

            for (ChoiceUi choice = _firstChoice; choice != null; choice = choice.NextChoice)
            {
                // The mesh is forced to update so its bounds reflect text that was just assigned.
                choice.TextMesh.ForceMeshUpdate();
                float choiceWidth = choice.TextMesh.bounds.size.x;

                if (choiceWidth > longestChoiceWidth)
                {
                    longestChoiceWidth = choiceWidth;
                }
            }

            // Add a margin to the width so the longest answer does not touch the sides of the box.
            longestChoiceWidth += 0.5f;

            // _choiceBox.setWidth() requires pixels, not meters.
            _choiceBox.setWidth(tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter * longestChoiceWidth);
        }

        #region Private Methods

        /// <summary>
		/// Creates the choice objects in a loop.
		/// </summary>
		/// <returns>Returns the last object in the list.</returns>
		/// <param name="direction">Positive or negative one depending on whether the cycle should go up or down.</param>
		private ChoiceUi createChoices(int direction)
		{
			ChoiceUi previousChoice = _choice;
			float offset = _choiceSpacing * direction;
			int index = 0;
			Bounds choiceBounds = GetComponent<Collider>().bounds;

			int choiceCount = getChoiceCount();

			// The downward side gets one more slot, which makes the total number of instances
			// greater than the number of answers.
			if (direction < 0)
			{
				choiceCount += 1;
			}

			while (true)
			{
                Transform previousChoiceTransform = previousChoice.transform;
                Vector3 newChoicePosition = previousChoiceTransform.position + new Vector3(0, offset, 0);

				// We have a perfect cycle when we reach the last instance and the text of the previous choice instance is the same as this one.
				if (choiceBounds.Contains(newChoicePosition) || (index + 1) % choiceCount != 0)
				{
					index++;
                    // Going up (positive direction) gives negative answer offsets, and going down
                    // gives positive ones.
                    string text = getChoiceText(index * -direction);
					GameObject gameObject = Instantiate(previousChoice.gameObject, newChoicePosition, previousChoiceTransform.rotation) as GameObject;
					gameObject.name = text;
					gameObject.transform.parent = previousChoiceTransform.parent;

                	ChoiceUi choice = gameObject.GetComponent<ChoiceUi>();
					choice.TextMesh.text = text;

					if (direction < 0)
					{
						// Links the cycle one direction, now do the same for the other direction.
						choice.PreviousChoice = previousChoice;
						choice.NextChoice = null;
						previousChoice.NextChoice = choice;
					}
					else
					{
						// Links the cycle one direction, now do the same for the other direction.
						choice.NextChoice = previousChoice;
						choice.PreviousChoice = null;
						previousChoice.PreviousChoice = choice;
					}

					previousChoice = choice;
				}
				else
				{
					break;
				}
			}

			return previousChoice;
		}

		/// <summary>
		/// Gets the name of a specific choice based on where it is in respect to the current choice. Wraps around.
		/// </summary>
		/// <returns>The choice text.</returns>
		/// <param name="index">The index from the current choice.</param>
		private string getChoiceText(int index)
		{
			// In C#, % keeps the sign of the left operand, so a negative result is moved back into
			// range; for example -1 with 5 answers gives 4.
			index = (_answerInfo.PlayerAnswerIndex + index) % _answerInfo.Answers.Length;

			if (index < 0)
			{
				index += _answerInfo.Answers.Length;
			}

			return _answerInfo.Answers[index];
		}

		/// <summary>
		/// Gets the number of possible choices.
		/// </summary>
		/// <returns>The choice count.</returns>
		private int getChoiceCount()
		{
			return _answerInfo.Answers.Length;
		}

        #endregion

        #region ITouchHandler implementation

        public void onTouchesBegan(List<TouchData> touchDataList)
		{
			// A new touch stops any flick that is still running, so the drag takes over at once.
			Destroy(_scrollAction);
			_scrollAction = null;
		}

		/// <summary>
		/// Recalculates the current center choice based on proximity.
		/// </summary>
		void updateCenterChoice()
		{
			ChoiceUi currentChoice = _firstChoice;
			ChoiceUi closestChoice = null;
			float minDistance = float.MaxValue;

			float centerY = GetComponent<Collider>().bounds.center.y;

			// Distances shrink toward the center and then grow, so the scan stops at the first
			// increase.
			while (currentChoice != null)
			{
				float distance = Mathf.Abs(currentChoice.transform.position.y - centerY);

				if (distance < minDistance)
				{
					closestChoice = currentChoice;
					minDistance = distance;
				}
				else
				{
					break;
				}
					
				currentChoice = currentChoice.NextChoice;
			}

			if (closestChoice != _centerChoice)
			{
				_centerChoice = closestChoice;

				// Change the cycle so _centerChoice is the center object.
				float centerObjectY = _centerChoice.transform.position.y;
				// Integer division happens before the multiply, so 11 children with spacing 1 give
				// a half-extent of 5.
				float halfChoiceCount = _choice.transform.parent.childCount / 2 * _choiceSpacing;

				// Links from the far side are moved across until the list is balanced around the
				// new center again.
				while ((_firstChoice.transform.position.y - centerObjectY) > halfChoiceCount)
				{
					moveFirstChoiceAfterLast();
				}

				while ((centerObjectY - _lastChoice.transform.position.y) > halfChoiceCount)
				{
					moveLastChoiceBeforeFirst();
				}

                // Relies on every answer text being distinct, because the pick is found again from
                // the text.
                _answerInfo.PlayerAnswer = _centerChoice.TextMesh.text;
			}
		}

		/// <summary>
		/// Move the first choice (in the cycle) after the last choice. Basically moves the cycle up.
		/// </summary>
		void moveFirstChoiceAfterLast()
		{
			ChoiceUi originalFirst = _firstChoice;

			_firstChoice = _firstChoice.NextChoice;
			_firstChoice.PreviousChoice = null;

			_lastChoice.NextChoice = originalFirst;
			originalFirst.PreviousChoice = _lastChoice;
			originalFirst.NextChoice = null;

			_lastChoice = originalFirst;
			_lastChoice.transform.position = _lastChoice.PreviousChoice.transform.position - Vector3.up * _choiceSpacing;
		}

		/// <summary>
		/// Moves the last choice (in the cycle) before the first choice. Basically moves the cycle down.
		/// </summary>
		void moveLastChoiceBeforeFirst()
		{
			ChoiceUi originalLast = _lastChoice;

			_lastChoice = _lastChoice.PreviousChoice;
			_lastChoice.NextChoice = null;

			_firstChoice.PreviousChoice = originalLast;
			originalLast.NextChoice = _firstChoice;
			originalLast.PreviousChoice = null;

			_firstChoice = originalLast;
			_firstChoice.transform.position = _firstChoice.NextChoice.transform.position + Vector3.up * _choiceSpacing;
		}

		public void onTouchesMoved(List<TouchData> touchDataList)
		{
			GameObject objectToScroll = _choice.transform.parent.gameObject;

            Vector3 deltaWorldPosition = objectToScroll.GetDeltaWorldPosition(touchDataList[0], tk2dCamera.Instance.GetComponent<Camera>());
            objectToScroll.transform.position += new Vector3(0, deltaWorldPosition.y, 0);

            updateCenterChoice();
		}

		public void onTouchesEnded(List<TouchData> touchDataList)
		{
			GameObject objectToScroll = _choice.transform.parent.gameObject;
            float deltaWorldPositionY = objectToScroll.GetDeltaWorldPosition(touchDataList[0], tk2dCamera.Instance.GetComponent<Camera>()).y;

			_scrollAction = ActionGroup.Create<ParallelGroup>(gameObject);

			Shared.Action.MoveBy move = _scrollAction.addAction<Shared.Action.MoveBy>();
			move.Target = objectToScroll;
			move.EaseType = EaseType.OutSine;

			float scrollMultiplier = 10;

			// The flick first snaps the center choice to the collider's center, then adds whole
			// steps of spacing.
			float objectOffset = GetComponent<Collider>().bounds.center.y - _centerChoice.transform.position.y;
			// Drag speed becomes a whole number of steps, for example 0.35 times 10 gives 3 steps
			// and a 0.65 s move.
			int choicesToMove = (int)(deltaWorldPositionY * scrollMultiplier);

			move.Offset = new Vector3(0, objectOffset + choicesToMove * _choiceSpacing, 0);

			// Basically flick animation that varies with how fast the user scrolls. A higher number will move the list further.
			move.Duration = 0.2f + Mathf.Abs(choicesToMove) * 0.15f;

			Shared.Action.UpdateEvent updateEvent = _scrollAction.addAction<Shared.Action.UpdateEvent>();
			// Runs for the length of the move so the center choice and the player's answer follow
			// the animation.
			updateEvent.Event += updateCenterChoice;
			updateEvent.Duration = move.Duration;

            Shared.Action.PlayAudioClip playAudioClip = _scrollAction.addAction<Shared.Action.PlayAudioClip>();
            playAudioClip.setAudioClip(SoundType.LoopingEffects, AppText.Sfx_InaccuraciesGameScrolling);
			playAudioClip.WaitForSoundDone = false;
		}

		public void onTouchesCanceled(List<TouchData> touchDataList)
		{
		}

		public bool checkCollision(UnityEngine.Vector2 position)
		{
			Vector3 worldPoint = gameObject.ConvertScreenPointToWorld(position, tk2dCamera.Instance.GetComponent<Camera>());
			return GetComponent<Collider>().bounds.Contains(worldPoint);
		}

		public int getTouchPriority()
		{
			return 0;
		}

		#endregion
	}
}
