/*
 * At runtime, shows a localized dialogue line and plays its sound through SoundManager, while in
 * the editor it shows a GUIText preview and defers to the base audio item. Each override branches
 * on Application.isPlaying. The runtime path is startDialogue on the first UpdateTime, then
 * pausing and resuming the played sound, then endDialogue on Stop, End or a negative SetTime.
 */
using UnityEngine;
using CinemaDirector;
using TMPro;
using Shared.Action;


namespace Shared
{
	public class CinemaAudioOverride : CinemaAudio
	{
		[SerializeField] private SoundType _soundType;

		[SerializeField] private string _textKey;

		private Sound _sound;
		/// <summary>
		/// UpdateTime is called every frame, so this flag starts the line only once per playback;
		/// endDialogue clears it.
		/// </summary>
		private bool _didStartDialogue;


		public void OnDestroy()
		{
			stopSound();
		}

		private void startDialogue()
		{
			// Nothing starts while the cutscene is being scrubbed, so dragging the timeline
			// produces no text or sound.
			if (!_didStartDialogue && Cutscene.State != Cutscene.CutsceneState.Scrubbing)
			{
				_didStartDialogue = true;
				if (string.IsNullOrEmpty(_textKey))
				{
					updateTextKey();
				}

				TextMeshPro text = PlayDialogue.GetDialogueText();
				PlayDialogue.SetDialogueText(text, _textKey);

				// The text key also serves as the sound name passed to the sound manager.
				_sound = SingletonBehavior<SoundManager>.Instance.playSound(getSoundType(), _textKey);
			}
		}

		private SoundType getSoundType()
		{
			SoundType soundType = SoundType.Voices;
			if (_soundType != null)
			{
				soundType = _soundType;
			}
			return soundType;
		}

		private void endDialogue()
		{
			TextMeshPro text = PlayDialogue.GetDialogueText();
			if (text != null)
			{
				string expectedText = Singleton<TextManager>.Instance.getText(_textKey);
				// The text is cleared only if it still holds this item's line, so a line another
				// item has already shown stays visible.
				if (expectedText != null && text.text.Contains(expectedText))
				{
					text.text = string.Empty;
				}
			}
			
			_didStartDialogue = false;
			stopSound();
		}

		private void stopSound()
		{
			if (_sound != null)
			{
				_sound.destroy();
				_sound = null;
			}
		}

		private void pauseDialogue()
		{
			if (_sound != null)
			{
				_sound.GetComponent<AudioSource>().Pause();
			}
		}

		private void resumeDialogue()
		{
			// Playback does not resume while a scene is loading, and a source that is already
			// playing is not restarted.
			if (_sound != null && !SceneLoader.GetIsLoading(false))
			{
				AudioSource source = _sound.GetComponent<AudioSource>();
				if (!source.isPlaying)
				{
					source.Play();
				}
			}
		}

		private void initPreviewText()
		{
			updateTextKey();

			GUIText text = GetComponent<GUIText>();
			if (text == null)
			{
				text = gameObject.AddComponent<GUIText>();
				text.alignment = TextAlignment.Center;
				text.anchor = TextAnchor.MiddleCenter;
				// GUIText is placed in viewport space, so the preview sits centered near the
				// bottom of the view.
				transform.position = new Vector3(0.5f, 0.1f, 0);
				text.text = Singleton<TextManager>.Instance.getText(_textKey);
			}
		}

		private void updateTextKey()
		{
		}

		private void destroyPreviewText()
		{
			DestroyImmediate(GetComponent<GUIText>());
		}

		public override void Stop()
		{
			if (Application.isPlaying)
			{
				endDialogue();
			}
			else
			{
				destroyPreviewText();
				base.Stop();
			}
		}

		public override void End()
		{
			base.End();

			if (Application.isPlaying)
			{
				endDialogue();
			}
		}

		public override void UpdateTime(float time, float deltaTime)
		{
			if (Application.isPlaying)
			{
				startDialogue();
			}
			else
			{
				initPreviewText();
				base.UpdateTime(time, deltaTime);
			}
		}

		public override void Pause()
		{
			if (Application.isPlaying)
			{
				pauseDialogue();
			}
			else
			{
				base.Pause();
			}
		}

		public override void Resume()
		{
			if (Application.isPlaying)
			{
				resumeDialogue();
			}
			else
			{
				base.Resume();
			}
		}

		public override void SetTime(float audioTime)
		{
			if (Application.isPlaying)
			{
				// A negative time means the timeline moved before this item, so its line and sound
				// are removed.
				if (audioTime < 0)
				{
					endDialogue();
				}
			}
			else
			{
				if (audioTime < 0)
				{
					destroyPreviewText();
				}
				base.SetTime(audioTime);
			}
		}
	}
}
