/*
 * Plays sounds on generated GameObjects and files each one in a stack of SoundGroups, so a whole
 * set can be paused, resumed or ended together. init puts a global group at the bottom of
 * _soundGroups. pushSoundGroup sends the current top to the background and starts a new one, and
 * popSoundGroup ends the top and returns the one beneath to the foreground. Clips load from
 * Resources at "Sounds/<Directory>/<name>". Every playSound overload ends in the private
 * playSound, which uses the global group for cross-group types and the current group otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Shared.Action;
using Shared.GameObjectExtensions;
using Shared;

namespace Shared
{
	public class SoundManager : SingletonBehavior<SoundManager>
	{
		/// <summary>
		/// Current top group; null when only the global group remains, until the next push.
		/// </summary>
		private SoundGroup _soundGroup;
		private SoundGroup _globalSoundGroup;
		/// <summary>
		/// init appends the global group, and the Count &gt; 1 checks below keep it at index 0 so
		/// it is never popped.
		/// </summary>
		[SerializeField] private List<SoundGroup> _soundGroups = new List<SoundGroup>();

		protected override void init()
		{
			base.init();

			_globalSoundGroup = new SoundGroup();
			_soundGroups.Add(_globalSoundGroup);
		}

		public void stopSoundType(SoundType soundType)
		{
			if (_soundGroup != null)
			{
				_soundGroup.stopSoundType(soundType);
			}

			// Global-group sounds are stopped whether or not a scene group exists.
			_globalSoundGroup.stopSoundType(soundType);
		}

		private bool checkIsUsingClip(AudioClip clip)
		{
			bool isUsingClip = false;

			foreach (SoundGroup soundGroup in _soundGroups)
			{
				if (soundGroup.checkIsUsingClip(clip))
				{
					isUsingClip = true;
					break;
				}
			}

			return isUsingClip;
		}

		/// <summary>
		/// Unloads only when no group still holds the clip, so a clip shared by a playing sound
		/// stays loaded.
		/// </summary>
		public void unloadClip(AudioClip clip)
		{
			if (!checkIsUsingClip(clip))
			{
				Resources.UnloadAsset(clip);
			}
		}

		#region CrossScene

		protected override bool getIsCrossSceneBehavior()
		{
			return (true);
		}

		#endregion

		#region State

		public void popAllSoundGroups()
		{
			while (_soundGroups.Count > 1)
			{
				popSoundGroup();
			}
		}

		public void popSoundGroup()
		{
			if (_soundGroups.Count > 1)
			{
				_soundGroup.onExit();
				_soundGroup = null;

				_soundGroups.RemoveAt(_soundGroups.Count - 1);

				// After removal, a remaining non-global group becomes current and resumes;
				// otherwise _soundGroup stays null and the next non-cross-group sound pushes a
				// fresh group.
				if (_soundGroups.Count > 1)
				{
					_soundGroup = _soundGroups[_soundGroups.Count - 1];
					_soundGroup.onEnterForeground();
				}
			}
		}

		public void pushSoundGroup()
		{
			if (_soundGroup != null)
			{
				_soundGroup.onEnterBackground();
			}

			_soundGroup = new SoundGroup();
			_soundGroups.Add(_soundGroup);
		}

		#endregion

		#region SoundType

		public void onSoundTypeIsMutedChanged(SoundType soundType)
		{
			foreach (SoundGroup soundGroup in _soundGroups)
			{
				soundGroup.onSoundTypeIsMutedChanged(soundType);
			}
		}

		public void onSoundTypeVolumeChanged(SoundType soundType)
		{
			foreach (SoundGroup soundGroup in _soundGroups)
			{
				soundGroup.onSoundTypeVolumeChanged(soundType);
			}
		}

		#endregion

		#region Sound

		public Sound playSound(SoundType soundType, AppText appText)
		{
			return (playSound(soundType, appText.ToString()));
		}

		public AudioClip getAudioClip(SoundType soundType, AppText soundName, bool shouldUnload)
		{
			return (getAudioClip(soundType, soundName.ToString(), shouldUnload));
		}

		public AudioClip getAudioClip(SoundType soundType, string soundName, bool shouldUnload = false)
		{
			// Example: a type whose Directory is "Effects" and the name "ButtonClick" load
			// "Sounds/Effects/ButtonClick"; Resources.Load returns null when nothing is found
			// there.
			string resourcePath = "Sounds/" + soundType.Directory + "/" + soundName;
			AudioClip audioClip = Resources.Load<AudioClip>(resourcePath);

			if (shouldUnload)
			{
				// Unloading waits one frame through a sequence on this GameObject, so the returned
				// clip is usable only until then.
				ActionGroup actionGroup = ActionGroup.Create<SequenceGroup>(gameObject, true, 1);
				actionGroup.addAction<WaitForNextFrame>();
				actionGroup.addAction<TriggerEvent>().Event += () =>
				{
					Resources.UnloadAsset(audioClip);
				};
			}

			return (audioClip);
		}

		public Sound playSound(SoundType soundType, string soundName)
		{
			Sound sound = null;

			AudioClip audioClip = getAudioClip(soundType, soundName, false);

			if (audioClip != null)
			{
				sound = playSound(soundType, audioClip);
			}

			return (sound);
		}

		public Sound playSound(SoundType soundType, AudioClip audioClip)
		{
			GameObject gameObject = new GameObject(audioClip.name);

			// Cross-scene sounds are parented under this manager, which reports itself as
			// cross-scene; others stay at the scene root.
			if (soundType.WillPlayCrossScene)
			{
				gameObject.transform.parent = transform;
			}

			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.clip = audioClip;
			audioSource.mute = soundType.IsMuted;

			Sound sound = gameObject.AddComponent<Sound>();
			playSound(sound, soundType);

			return (sound);
		}

		public Sound playSound(SoundType soundType, AudioSource audioSource, GameObject parentObject)
		{
			Type[] components = { typeof(AudioSource) };
			// Plays a copy carrying only the AudioSource, leaving the source object untouched; the
			// copy's name joins directory and clip name with "*".
			GameObject copiedGameObject = audioSource.gameObject.CopyWithComponents(components);

			audioSource = copiedGameObject.GetComponent<AudioSource>();
			copiedGameObject.name = ("Sounds/" + soundType.Directory + "*" + audioSource.clip.name);

			if (parentObject != null)
			{
				copiedGameObject.transform.parent = parentObject.transform;
			}

			audioSource.mute = soundType.IsMuted;

			Sound sound = audioSource.gameObject.AddComponent<Sound>();
			playSound(sound, soundType);
			return (sound);
		}

		private void playSound(Sound sound, SoundType soundType)
		{
			// Cross-group sounds go to the global group, so pushes and pops never pause or end
			// them.
			if (soundType.WillPlayCrossGroup)
			{
				sound.init(soundType, _globalSoundGroup);
				_globalSoundGroup.playSound(sound);
			}
			else
			{
				if (_soundGroup == null)
				{
					pushSoundGroup();
				}

				sound.init(soundType, _soundGroup);
				_soundGroup.playSound(sound);
			}
		}

		/// <summary>
		/// Counts only the current group, not the global one, and returns 0 when no group is
		/// pushed.
		/// </summary>
		public int getSoundCount(SoundType soundType)
		{
			int soundCount = 0;

			if (_soundGroup != null)
			{
				soundCount = _soundGroup.getSoundCount(soundType);
			}

			return (soundCount);
		}

		#endregion
	}
}
