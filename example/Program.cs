// The start: does the host's part (what Unity's player would do) and runs the game from its first
// scene at a fixed frame step, printing the game's log and, whenever it changes, what the game shows:
// the level, the top of the UI stack and the sounds playing. With --tap it taps the title screen's
// start button instead of waiting for the title's timeout.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Shared;

public static class Program
{
	const float FrameTime = 1f / 30f;
	static string _status;

	public static void Main(string[] args)
	{
		bool tap = args.Contains("--tap");
		Host.DataPath = StartScenes.FindDataPath();
		Host.PlayerPrefsPath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "game.playerprefs");
		StartScenes.RegisterPrefabs();
		StartScenes.RegisterLevels();

		Application.LoadLevel(0);
		run(FrameTime);
		Console.WriteLine("[host] locale: " + Singleton<TextManager>.Instance.getSupportedLocale() + ", expansion downloading: " + NativeTool.GetIsDownloadingExpansion());
		run(1f);
		if (tap)
		{
			Camera uiCamera = GameObject.Find("UiCamera").GetComponent<Camera>();
			Console.WriteLine("[host] tap on the start button");
			Host.Tap(uiCamera.WorldToScreenPoint(GameObject.Find("StartButton").transform.position), FrameTime);
			run(1f);
		}
		else
		{
			run(5.5f);
		}
		Host.Quit();
		UiObject top = SingletonBehavior<UiManager>.Instance.getTopObject();
		Console.WriteLine("[host] UI stack top: " + (top != null ? top.GetType().FullName : "(empty)"));
	}

	static void run(float seconds)
	{
		for (float time = 0f; time < seconds; time += FrameTime)
		{
			Host.Step(FrameTime);
			UiObject top = SingletonBehavior<UiManager>.Instance.getTopObject();
			string playing = string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
			string status = "level " + Application.loadedLevel + " \"" + Application.loadedLevelName + "\", UI top: "
				+ (top != null ? top.name + " (" + top.GetType().Name + ")" : "-") + ", playing: " + (playing == string.Empty ? "-" : playing);
			if (status != _status)
				Console.WriteLine("[host] " + Time.time.ToString("0.00") + "s " + (_status = status));
		}
	}
}
