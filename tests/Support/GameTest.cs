using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A fresh world for each test: the game's data path, a PlayerPrefs file of its own, the prefabs
	/// every scene loads, and the log collected.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected const float Frame = 1f / 30f;
		protected readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();
		protected readonly string PrefsFile = Path.GetTempFileName();

		protected GameTest()
		{
			NewWorld();
			Host.OnLog += Log.Add;
		}

		/// <summary>A new run of the game over this test's PlayerPrefs file, with the prefabs every scene loads.</summary>
		protected void NewWorld()
		{
			Host.Reset();
			// A new run of the game: flags kept for the whole process start over.
			Shared.AppTool.IsQuitting = false;
			foreach (Type type in new[] { typeof(Shared.MainMenuScene), typeof(Shared.SceneLoader) })
				foreach (string flag in new[] { "_didLoadTitle", "_isLoading" })
					type.GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.SetValue(null, false);
			Host.DataPath = StartScenes.FindDataPath();
			Host.PlayerPrefsPath = PrefsFile;
			StartScenes.RegisterPrefabs();
		}

		/// <summary>As in a new process, the next scene runs the first scene's one-time setup.</summary>
		protected static void NewProcess()
		{
			typeof(Shared.Scene).GetField("_didInitFirstScene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		}

		public virtual void Dispose()
		{
			Host.OnLog -= Log.Add;
			File.Delete(PrefsFile);
		}

		/// <summary>The clips the game has played since the sound log began (their objects last a few frames).</summary>
		protected static readonly System.Collections.Generic.List<string> Played = new System.Collections.Generic.List<string>();

		/// <summary>Begins the sound log, once a world: every clip the game plays from then on, across level loads.</summary>
		protected static void LogSounds()
		{
			if (UnityEngine.Object.FindObjectOfType<SoundLog>() == null)
			{
				Played.Clear();
				UnityEngine.Object.DontDestroyOnLoad(new GameObject("SoundLog").AddComponent<SoundLog>().gameObject);
			}
		}

		class SoundLog : MonoBehaviour
		{
			readonly System.Collections.Generic.HashSet<AudioSource> seen = new System.Collections.Generic.HashSet<AudioSource>();
			void LateUpdate()
			{
				foreach (AudioSource source in FindObjectsOfType<AudioSource>())
					if (seen.Add(source) && source.clip != null) Played.Add(source.clip.name);
			}
		}

		/// <summary>A field of the object or its base classes, as a scene file sets it.</summary>
		protected static T Field<T>(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
				if (field != null) return (T)field.GetValue(target);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Errors and exceptions the game logged.</summary>
		protected string[] Errors()
		{
			return Log.FindAll(line => line.StartsWith("Error") || line.StartsWith("Exception")).ToArray();
		}
	}
}
