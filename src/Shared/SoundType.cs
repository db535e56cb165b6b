/*
 * A component asset describing one category of sound: its Resources subfolder, volume, persisted
 * mute flag and playback flags, plus virtual hooks that start, end, pause and resume a Sound. Six
 * shared types load lazily from "Sounds/Types/..." when any static property is first read. The
 * mute flag is read from GameManager's local storage on first use and written back on change. The
 * Volume and IsMuted setters both report to SoundManager so that playing sounds can follow.
 */
using System;

namespace Shared
{
	public class SoundType : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField] private float _volume = 1.0f;
		[UnityEngine.SerializeField] private string _directory = string.Empty;
		[UnityEngine.SerializeField] private bool _willSkipWhenMuted;
		[UnityEngine.SerializeField] private bool _willPlayCrossScene;
		[UnityEngine.SerializeField] private bool _willPlayCrossGroup;
		[UnityEngine.SerializeField] private bool _willUnloadClip;
		[UnityEngine.SerializeField] private bool _isRequiredInActions; //@NOTE: This field was a quick addition so the Sound Editor can identify which Sounds should have a 100% chance and shouldn't have the Chance parameter settable.
		[UnityEngine.SerializeField] private bool _allowConcurrentDupiclates = true;
		[UnityEngine.SerializeField] private int _initialMaxLoopCount = 1;
		[UnityEngine.SerializeField] private int _maxConcurrentSound = -1;
		/// <summary>
		/// Null until first read or set; after that it holds the cached stored value.
		/// </summary>
		private Nullable<bool> _isMuted;

		public float Volume
		{
			get
			{
				return (_volume);
			}
			set
			{
				_volume = value;
				// Notifies SoundManager on every assignment, even when the value is unchanged.
				SingletonBehavior<SoundManager>.Instance.onSoundTypeVolumeChanged(this);
			}
		}

		public string Directory
		{
			get
			{
				return (_directory);
			}
		}

		private string IsMutedKey
		{
			get
			{
				// Example: a Directory of "Music" gives the storage key "MusicIsMuted"; types
				// sharing a directory share one mute flag.
				return (_directory + "IsMuted");
			}
		}

		public bool IsMuted
		{
			get
			{
				if (_isMuted == null)
				{
					_isMuted = SingletonBehavior<Shared.GameManager>.Instance.getLocalStorage().getBool(IsMutedKey);
				}

				return (_isMuted.Value);
			}
			set
			{
				// Acts only on a real change, or on the first set before any read. In that case it
				// notifies and saves even if the stored value was already equal. Notification
				// happens before the value is persisted.
				if ((_isMuted == null) || 
					(_isMuted.Value != value))
				{
					_isMuted = value;
					SingletonBehavior<SoundManager>.Instance.onSoundTypeIsMutedChanged(this);
					SingletonBehavior<Shared.GameManager>.Instance.getLocalStorage().setBool(IsMutedKey, _isMuted.Value);
				}
			}
		}

		public bool WillSkipWhenMuted
		{
			get
			{
				return (_willSkipWhenMuted);
			}
		}

		public bool WillPlayCrossScene
		{
			get
			{
				return (_willPlayCrossScene);
			}
		}

		public bool WillPlayCrossGroup
		{
			get
			{
				return (_willPlayCrossGroup);
			}
		}

		public bool WillUnloadClip
		{
			get
			{
				return (_willUnloadClip);
			}
		}

		public bool IsRequiredInActions
		{
			get
			{
				return (_isRequiredInActions);
			}
		}

		public bool AllowConcurrentDuplicates
		{
			get
			{
				return (_allowConcurrentDupiclates);
			}
		}

		public int InitialMaxLoopCount
		{
			get
			{
				return (_initialMaxLoopCount);
			}
		}

		public int MaxConcurrentSound
		{
			get
			{
				return (_maxConcurrentSound);
			}
		}


		public virtual void onSoundEnter(Sound sound)
		{
			sound.GetComponent<UnityEngine.AudioSource>().Play();
		}

		public virtual void onSoundExit(Sound sound)
		{
			// Destroys the whole GameObject, which SoundManager creates per sound, not just the
			// AudioSource.
			UnityEngine.MonoBehaviour.Destroy(sound.gameObject);
		}

		public virtual void onSoundEnterBackground(Sound sound)
		{
			sound.GetComponent<UnityEngine.AudioSource>().Pause();
		}

		public virtual void onSoundEnterForeground(Sound sound)
		{
			sound.GetComponent<UnityEngine.AudioSource>().Play();
		}


		private static SoundType _effects;
		private static SoundType _voices;
		private static SoundType _music;
		private static SoundType _unmuteableMusic;
		private static SoundType _gameEffects;
		private static SoundType _loopingEffects;
		private static bool _didInit;

		public static SoundType Effects
		{
			get
			{
				Init();
				return (_effects);
			}
		}

		public static SoundType Voices
		{
			get { Init();
				return (_voices);
			}
		}

		public static SoundType Music
		{
			get
			{
				Init();
				return (_music);
			}
		}

		public static SoundType UnmuteableMusic
		{
			get
			{
				Init();
				return (_unmuteableMusic);
			}
		}

		public static SoundType GameEffects
		{
			get
			{
				Init();
				return(_gameEffects);
			}
		}

		public static SoundType LoopingEffects
		{
			get
			{
				Init();
				return(_loopingEffects);
			}
		}


		private static void Init()
		{
			if (!_didInit)
			{
				// The flag is set before loading, so an asset that is not found leaves its
				// property null and is not looked up again.
				_didInit = true;

				_effects = UnityEngine.Resources.Load<SoundType>("Sounds/Types/Effects");
				_voices = UnityEngine.Resources.Load<SoundType>("Sounds/Types/Voices");
				_music = UnityEngine.Resources.Load<SoundType>("Sounds/Types/Music");
				_unmuteableMusic = UnityEngine.Resources.Load<SoundType>("Sounds/Types/UnmuteableMusic");
				_gameEffects = UnityEngine.Resources.Load<SoundType>("Sounds/Types/GameEffects");
				_loopingEffects = UnityEngine.Resources.Load<SoundType>("Sounds/Types/LoopingEffects");
			}
		}
	}
}
