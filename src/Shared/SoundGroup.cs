/*
 * Tracks live sounds per SoundType and applies per-type rules when a sound starts. A second sound
 * with the same clip is refused unless the type allows duplicates, and a concurrency cap drops the
 * oldest sound. Exit, background and foreground events go through each SoundType's hooks. Mute and
 * volume changes are pushed to that type's sounds. A type's list is created on first lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Shared
{
	[Serializable]
	public class SoundGroup
	{
		private Dictionary<SoundType, List<Sound>> _soundMap;
		/// <summary>
		/// Sounds that were playing when the app went to the background, so only those are resumed
		/// in the foreground.
		/// </summary>
		private List<Sound> _pausedSounds;

		public SoundGroup()
		{
			_soundMap = new Dictionary<SoundType, List<Sound>>();
			_pausedSounds = new List<Sound>();
		}

		public int getSoundCount(SoundType soundType)
		{
			int count = 0;
			if (soundType != null)
			{
				count = getSounds(soundType).Count;
			}
			return count;
		}

		public void stopSoundType(SoundType soundType)
		{
			if (soundType != null)
			{
				List<Sound> sounds = getSounds(soundType);
				foreach (Sound sound in sounds)
				{
					// Each sound gets the type's exit hook before the list is emptied.
					soundType.onSoundExit(sound);
				}
				sounds.Clear();
			}
		}

		public bool checkIsUsingClip(AudioClip clip)
		{
			bool isUsingClip = false;
			foreach (List<Sound> sounds in _soundMap.Values)
			{
				foreach (Sound sound in sounds)
				{
					if (sound.GetComponent<AudioSource>().clip == clip)
					{
						isUsingClip = true;
						break;
					}
				}
				if (isUsingClip)
				{
					break;
				}
			}
			return isUsingClip;
		}

		public void removeSound(Sound sound)
		{
			if (sound != null)
			{
				List<Sound> soundList = getSounds(sound.SoundType);
				// Removes the last matching entry, then calls destroy. When the call came from
				// Sound.destroy, that destroy does nothing, because the sound already cleared its
				// group.
				for (int i = soundList.Count - 1; i >= 0; i--)
				{
					if (soundList[i] == sound)
					{
						soundList.RemoveAt(i);
						sound.destroy();
						break;
					}
				}
			}
		}

		public void playSound (Sound sound)
		{
			if (sound != null)
			{
				SoundType soundType = sound.SoundType;
				List<Sound> sounds = getSounds(soundType);

				bool canPlay = true;
				if (!soundType.AllowConcurrentDuplicates)
				{
					AudioClip clip = sound.GetComponent<AudioSource>().clip;

					foreach (Sound existingSound in sounds)
					{
						if (existingSound.GetComponent<AudioSource>().clip == clip)
						{
							canPlay = false;
							break;
						}
					}
				}

				if (canPlay)
				{
					int maxConcurrentSound = soundType.MaxConcurrentSound;
					// With a cap of 3 and 3 tracked, sounds[0], the oldest added, is dropped
					// before the new one is added. A cap of 0 or less drops nothing here.
					if (maxConcurrentSound > 0 && sounds.Count >= maxConcurrentSound)
					{
						Sound discardedSound = sounds[0];
						sounds.RemoveAt(0);
						soundType.onSoundExit(discardedSound);
					}

					// A cap of 0 means the sound is neither entered nor tracked. A negative cap
					// means it is always added.
					if (maxConcurrentSound != 0)
					{
						soundType.onSoundEnter(sound);
						sounds.Add(sound);
					}
				}
				else
				{
					// A refused duplicate is destroyed instead of being played.
					sound.destroy();
				}
			}
		}
		
		private List<Sound> getSounds(SoundType soundType)
		{
			List<Sound> sounds = null;
			if (!_soundMap.TryGetValue(soundType, out sounds))
			{
				sounds = new List<Sound>();
				_soundMap[soundType] = sounds;
			}
			return sounds;
		}

		public void onExit()
		{
			foreach (var pair in _soundMap)
			{
				List<Sound> sounds = pair.Value;
				foreach (Sound sound in sounds)
				{
					sound.SoundType.onSoundExit(sound);
				}
				sounds.Clear();
			}
		}

		public void onEnterBackground()
		{
			foreach (var pair in _soundMap)
			{
				List<Sound> sounds = pair.Value;
				foreach (Sound sound in sounds)
				{
					if (sound.GetComponent<AudioSource>().isPlaying)
					{
						sound.SoundType.onSoundEnterBackground(sound);
						_pausedSounds.Add(sound);
					}
				}
			}
		}

		public void onEnterForeground()
		{
			foreach (Sound sound in _pausedSounds)
			{
				if (sound != null)
				{
					sound.SoundType.onSoundEnterForeground(sound);
				}
			}
			
			_pausedSounds.Clear();
		}

		public void onSoundTypeIsMutedChanged(SoundType soundType)
		{
			List<Sound> sounds = getSounds(soundType);
			// Iterates backwards so that removing destroyed entries does not shift the items not
			// yet visited.
			for (int i = sounds.Count - 1; i >= 0; i--)
			{
				Sound sound = sounds[i];
				if (sound == null)
				{
					sounds.RemoveAt(i);
				}
				else
				{
					sound.GetComponent<AudioSource>().mute = soundType.IsMuted;
				}
			}
		}

		public void onSoundTypeVolumeChanged(SoundType soundType)
		{
			List<Sound> sounds = getSounds(soundType);
			for (int i = sounds.Count - 1; i >= 0; i--)
			{
				Sound sound = sounds[i];
				if (sound == null)
				{
					sounds.RemoveAt(i);
				}
				else
				{
					sound.updateVolume();
				}
			}
		}
	}
}
