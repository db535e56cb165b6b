/*
 * Resizes a choice box by applying one width change to its box sprite, its border sprite and its
 * answer background's scale.
 */
using Shared;

namespace MiniGame.InaccuracyGame
{
	public class ChoiceBoxUi : UiObject
	{
		[UnityEngine.SerializeField]
		private tk2dSlicedSprite _choiceBoxSprite;

		[UnityEngine.SerializeField]
		private tk2dSlicedSprite _answerBorderSprite;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _answerBackgroundObject;

		public override void Start()
		{
			base.Start();

			// setWidth uses all three references without checks, so they must be assigned.
			Debug.Assert(_choiceBoxSprite != null, string.Empty);
			Debug.Assert(_answerBorderSprite != null, string.Empty);
			Debug.Assert(_answerBackgroundObject != null, string.Empty);
		}

		/// <summary>
		/// Sets the width of the choice box.
		/// </summary>
		/// <param name="width">The width in pixels.</param>
		public void setWidth(float width)
		{
			// Works by difference: from a 200-pixel box, setWidth(260) adds 60 to both sprite
			// widths and 60 to the background's x scale.
			float widthDifference = width - _choiceBoxSprite.dimensions.x;

			_choiceBoxSprite.dimensions += UnityEngine.Vector2.right * widthDifference;
			_answerBorderSprite.dimensions += UnityEngine.Vector2.right * widthDifference;
			_answerBackgroundObject.transform.localScale += UnityEngine.Vector3.right * widthDifference;
		}
	}
}
