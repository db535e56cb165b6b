/*
 * Watches one AudioSource each frame. It counts a loop whenever playback wraps or reaches the clip
 * end and replays until the loop limit is reached. It then raises OnSoundDone, leaves its
 * SoundGroup and destroys its GameObject. A muted sound whose type skips when muted ends at once.
 */
using UnityEngine;
using Shared;

namespace Shared
{
	public class Sound : MonoBehaviour
	{
		public delegate void SoundDelegate(Sound sound);
		public event SoundDelegate OnSoundDone;

		public SoundType SoundType { get { return _soundType; } }
		public SoundGroup SoundGroup { get; private set; }
		public float Volume { get { return _volume; } set { _volume = value; updateVolume(); } }
		public int LoopCount { get { return _loopCount; } }
		public int MaxLoopCount { get { return _maxLoopCount; } set { _maxLoopCount = value; } }

		private SoundType _soundType;
		private float _volume;
		private int _loopCount;
		/// <summary>
		/// A negative limit loops forever. With a limit of 2 the clip plays twice, and a limit of 0
		/// or 1 plays it once.
		/// </summary>
		private int _maxLoopCount;
		/// <summary>
		/// -1 means no earlier time, so the first frame after init or a seek never counts as a
		/// wrap.
		/// </summary>
		private float _previousTime;
		private bool _willUnloadClip;

		public void init(SoundType soundType, SoundGroup soundGroup)
		{
			_soundType = soundType;
			SoundGroup = soundGroup;

			_volume = 1f;
			_loopCount = 0;
			_maxLoopCount = soundType.InitialMaxLoopCount;
			_previousTime = -1f;
			_willUnloadClip = soundType.WillUnloadClip;

			updateVolume();
		}

		public void Update()
		{
			AudioSource source = GetComponent<AudioSource>();

			if (source.mute && _soundType.WillSkipWhenMuted)
			{
				onSoundDone();
			}
			else
			{
				// Time going backwards means the source looped or restarted on its own.
				bool soundGone = source.time < _previousTime;
				bool soundDone = source.time >= source.clip.length;
				if (soundGone || soundDone)
				{
					_loopCount++;
					if (_maxLoopCount >= 0 && _loopCount >= _maxLoopCount)
					{
						onSoundDone();
					}
					else
					{
						source.Play();
					}
				}
			}
			
			_previousTime = source.time;
		}
		
		public void destroy()
		{
			// cache soundGroup and null out SoundGroup to prevent recursion
			if (SoundGroup != null)
			{
				SoundGroup soundGroup = SoundGroup;
				// Cleared before removeSound, which calls destroy again, so that second call does
				// nothing.
				SoundGroup = null;
				soundGroup.removeSound(this);
				Destroy(gameObject);
			}
		}

		public void OnDestroy()
		{
			destroy();
			OnSoundDone = null;
			AudioSource source = GetComponent<AudioSource>();
			if (_willUnloadClip && source != null)
			{
				SingletonBehavior<SoundManager>.Instance.unloadClip(source.clip);
			}
		}

		private void onSoundDone()
		{
			if (OnSoundDone != null)
			{
				OnSoundDone(this);
			}
			destroy();
		}

		public void seekToTime(float seconds)
		{
			_previousTime = -1f;
			AudioSource source = GetComponent<AudioSource>();
			// Converts seconds to samples: 1.5 s at 44100 Hz gives sample 66150.
			source.timeSamples = (int)(seconds*source.clip.frequency);
		}

		public void updateVolume()
		{
			GetComponent<AudioSource>().volume = _volume * _soundType.Volume;
		}
	}
}
