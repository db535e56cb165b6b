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
			Host.Reset();
			// A new run of the game: flags kept for the whole process start over.
			Shared.AppTool.IsQuitting = false;
			foreach (Type type in new[] { typeof(Shared.MainMenuScene), typeof(Shared.SceneLoader) })
				foreach (string flag in new[] { "_didLoadTitle", "_isLoading" })
					type.GetField(flag, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)?.SetValue(null, false);
			Host.DataPath = StartScenes.FindDataPath();
			Host.PlayerPrefsPath = PrefsFile;
			Host.OnLog += Log.Add;
			StartScenes.RegisterPrefabs();
		}

		public virtual void Dispose()
		{
			Host.OnLog -= Log.Add;
			File.Delete(PrefsFile);
		}

		/// <summary>Errors and exceptions the game logged.</summary>
		protected string[] Errors()
		{
			return Log.FindAll(line => line.StartsWith("Error") || line.StartsWith("Exception")).ToArray();
		}
	}
}
