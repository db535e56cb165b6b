using Shared;
using Shared.GameObjectExtensions;
using UnityEngine;
using TMPro;

namespace MiniGame
{
	public class HintButton : UiObject
	{
		/// <summary>
		/// The root of the hint button.
		/// </summary>
		[SerializeField]
		private UiItem _button;

		[SerializeField]
		private tk2dSlicedSprite _fillSprite;

		[SerializeField]
		private tk2dBaseSprite _background;

		[SerializeField]
		private TextMeshPro _textMesh;

		/// <summary>
		/// The UiItem that handles touch events on the disabled button.
		/// </summary>
		tk2dUIItem _disableStateUiItem;

		/// <summary>
		/// Save the width of the button in case it changes while enabled.
		/// </summary>
		float _fillMax;

		/// <summary>
		/// Tracks the shown state so that greying out, sound and animation happen only on a change,
		/// not on every frame.
		/// </summary>
		bool _isEnabled;

		public override void Start()
		{
			base.Start();

			Shared.Debug.Assert(_background != null, string.Empty);
			Shared.Debug.Assert(_textMesh != null, string.Empty);

			// The full fill width is read once at start; the fill sprite is then resized to a
			// fraction of it.
			_fillMax = _fillSprite.dimensions.x;

			_button.Tk2dUiItem.OnClick += onClickButton;
			_isEnabled = true;

			// Without animation, so a button that starts already full does not pulse when the
			// screen opens.
			updateButtonState(false);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			_button.Tk2dUiItem.OnClick -= onClickButton;
		}

		/// <summary>
		/// Using a hint resets the cooldown at once, so the button empties and greys out on the
		/// same frame.
		/// </summary>
		void onClickButton()
		{
			HintManager.Instance.useHint();
			updateButtonState(false);

			MiniGameUi miniGameUi = Scene.Current().getRootUi().GetComponentInChildren<MiniGameUi>();

			if (miniGameUi != null)
			{
				string gameType = TextManager.Instance.getText("Items/" + miniGameUi.PlayerItem.Key + "/Game");
				FlurryAnalytics.LogEvent(AppText.Analytics_Hint_Use, AppText.Analytics_Hint_Use_GameType, gameType, AppText.Analytics_Hint_Use_GameInformation, miniGameUi.PlayerItem.Key);
			}
		}

		public override void Update()
		{
			base.Update();
			// Polls every frame because the fill depends on elapsed time and no event reports it.
			updateButtonState(true);
		}

		/// <summary>
		/// Toggles the button with enabled or disabled.
		/// </summary>
		/// <param name="animateOnEnabled">If set to <c>true</c> then the button will animate when enabled.</param>
		private void updateButtonState(bool animateOnEnabled)
		{
			// Once the button's tk2d item is disabled, both the fill and the enabled state stop
			// updating.
			if (!_button.Tk2dUiItem.enabled)
			{
				return;
			}

			// The hint count is also the button fill amount.
			float fillAmount = HintManager.Instance.getHintCount();

			Vector2 dimensions = _fillSprite.dimensions;
			// The fill is proportional to the cooldown, for example 15 s of 30 gives 0.5 and half
			// the saved width.
			dimensions.x = fillAmount * _fillMax;
			_fillSprite.dimensions = dimensions;

			if (fillAmount < 1f)
			{
				// Disabled state.
				if (_isEnabled)
				{
					// Grey-out button.
					setEnabled(false);
					setAlpha(0.5f);
				}
			}
			else
			{
				// Button is full. Change it to normal and enable it again.
				if (!_isEnabled)
				{
					// Play a sound.
					SoundManager.Instance.playSound(SoundType.Effects, AppText.Sfx_HintRefill);

					setEnabled(true);
					setAlpha(1f);

					if (animateOnEnabled)
					{
						// A short pulse, 0.2 s scaling up to 1.075 and 0.2 s back to 1, marks the
						// moment the hint refills.
						ActionGroup actionGroup = ActionGroup.Create<SequenceGroup>(gameObject);

						Shared.Action.ScaleTo scale = actionGroup.addAction<Shared.Action.ScaleTo>();
						scale.Target = gameObject;
						scale.Duration = 0.2f;
						scale.EaseType = EaseType.OutSine;
						scale.Scale = Vector3.one * 1.075f;

						scale = actionGroup.addAction<Shared.Action.ScaleTo>();
						scale.Target = gameObject;
						scale.Duration = 0.2f;
						scale.EaseType = EaseType.InSine;
						scale.Scale = Vector3.one;
					}
				}
			}
		}

		/// <summary>
		/// Turning the collider off blocks clicks, and a separate overlay collider catches taps on
		/// the greyed button so it can play a sound.
		/// </summary>
		private void setEnabled(bool isEnabled)
		{
			_isEnabled = isEnabled;

			// Setting "enabled = false" doesn't seem to work
			_button.Tk2dUiItem.GetComponent<Collider>().enabled = isEnabled;

			if (_isEnabled)
			{
				// Clean up the disabled state, if it exists.
				if (_disableStateUiItem != null)
				{
					_disableStateUiItem.OnClick -= onClickDisabledUiItem;
					Destroy(_disableStateUiItem.gameObject);
					_disableStateUiItem = null;
				}
			}
			else
			{
                if (_disableStateUiItem == null)
				{
					GameObject disabledObject = new GameObject("DisabledStateObject");
					disabledObject.SetLayer("UI");
					disabledObject.transform.parent = transform.parent;
					// Placed one unit nearer the camera so the overlay receives touches ahead of
					// the button.
					disabledObject.transform.position = transform.position + Vector3.back;

					BoxCollider disabledCollider = disabledObject.AddComponent<BoxCollider>();
					BoxCollider enabledCollider = _button.Tk2dUiItem.GetComponent<Collider>() as BoxCollider;

					// The overlay copies the button's box collider size and center; this assumes
					// the button collider is a BoxCollider.
					disabledCollider.size = enabledCollider.size;
					disabledCollider.center = enabledCollider.center;

					_disableStateUiItem = disabledObject.AddComponent<tk2dUIItem>();
					_disableStateUiItem.OnClick += onClickDisabledUiItem;
				}
			}
		}

		void onClickDisabledUiItem()
		{
			SoundManager.Instance.playSound(SoundType.Effects, AppText.Sfx_DisabledHintButton);
		}

		/// <summary>
		/// Sets the alpha of the button and its components.
		/// </summary>
		/// <param name="alpha">Alpha, must be in range 0-1.</param>
		void setAlpha(float alpha)
		{
			_background.color = _background.color.SetAlpha(alpha);
			_textMesh.color = _textMesh.color.SetAlpha(alpha);
		}
	}
}
