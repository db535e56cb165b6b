// The host's part of the start: the prefabs and levels the first scenes' files would hold, built as
// Unity would load them. No game logic lives here.
using System;
using System.IO;
using UnityEngine;
using Shared;

public static class StartScenes
{
	/// <summary>The folder holding Resources/ (src/), found upward from here or from the program.</summary>
	public static string FindDataPath()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string src = Path.Combine(dir.FullName, "src");
				if (Directory.Exists(Path.Combine(src, "Resources")))
					return src;
			}
		}
		throw new DirectoryNotFoundException("src/Resources");
	}

	/// <summary>The prefabs every scene loads from Resources: AppObject, UiCamera and the sound types.</summary>
	public static void RegisterPrefabs()
	{
		Host.RegisterPrefab("AppObject", () => {
			GameObject appObject = new GameObject("AppObject");
			appObject.AddComponent<AppObject>();
			appObject.AddComponent<GameManagerDelegate>();
			appObject.AddComponent<DebugTouchManager>();
			return appObject;
		});
		Host.RegisterPrefab("UiCamera", () => {
			GameObject camera = new GameObject("UiCamera");
			camera.AddComponent<Camera>();
			camera.AddComponent<tk2dCamera>();
			camera.AddComponent<UiCamera>();
			return camera;
		});
		foreach (string type in new[] { "Effects", "Voices", "Music", "UnmuteableMusic", "GameEffects", "LoopingEffects" })
		{
			string directory = type;
			Host.RegisterPrefab("Sounds/Types/" + type, () => {
				GameObject soundType = new GameObject(directory);
				SoundType component = directory.EndsWith("Music") ? soundType.AddComponent<MusicSoundType>() : soundType.AddComponent<SoundType>();
				Host.SetField(component, "_directory", directory);
				if (directory.EndsWith("Music"))
				{
					Host.SetField(component, "_willPlayCrossScene", true);
					Host.SetField(component, "_initialMaxLoopCount", -1);
					Host.SetField(component, "_allowConcurrentDupiclates", false);
					// One track at a time: a new one fades the old one out.
					Host.SetField(component, "_maxConcurrentSound", 1);
				}
				return soundType;
			});
		}
	}

	/// <summary>Level 0, the first scene, and level 1, "MainMenu"; then the rooms the start opens.</summary>
	public static void RegisterLevels()
	{
		Host.RegisterLevel("InitialScene", () => new GameObject("InitialScene").AddComponent<InitialScene>());
		Host.RegisterLevel("MainMenu", () => {
			MainMenuScene scene = new GameObject("MainMenuScene").AddComponent<MainMenuScene>();
			GameObject sceneEvents = new GameObject("SceneEvents");
			sceneEvents.transform.parent = scene.transform;
			Host.SetField(sceneEvents.AddComponent<ActionRoot>(), "_autoPlay", false);
			Host.SetField(scene, "_sceneEvents", sceneEvents.AddComponent<SequenceGroup>());
		});
		Host.RegisterLevel("InitialScene_Ui", () => Room<UiObject>("InitialScene_Ui"));
		Host.RegisterLevel("TitleScreen_Ui", () => {
			TitleScreen.TitleScreenUi title = Room<TitleScreen.TitleScreenUi>("TitleScreen_Ui");
			GameObject background = Child(title.gameObject, "Background");
			tk2dTiledSprite sprite = background.AddComponent<tk2dTiledSprite>();
			sprite.dimensions = new Vector2(Screen.width, 600f);
			background.AddComponent<FullscreenUi>();
			GameObject exitAction = Child(title.gameObject, "ExitAction");
			ActionRoot exitRoot = exitAction.AddComponent<ActionRoot>();
			Host.SetField(exitRoot, "_autoPlay", false);
			exitAction.AddComponent<SequenceGroup>();
			Host.SetField(title, "_startButton", Button(title.gameObject, "StartButton", new Vector3(0f, -2f, 0f)));
			Host.SetField(title, "_backgroundSprite", sprite);
			Host.SetField(title, "_exitAction", exitRoot);
		});
		Host.RegisterLevel("MainMenu_Ui", () => {
			MainMenu.MainMenuUi menu = Room<MainMenu.MainMenuUi>("MainMenu_Ui");
			string[] buttons = { "_playButton", "_episodesButton", "_settingsButton", "_extrasButton" };
			for (int i = 0; i < buttons.Length; ++i)
				Host.SetField(menu, buttons[i], Button(menu.gameObject, buttons[i], new Vector3(0f, 1.5f - i, 0f)));
		});
	}

	/// <summary>A room as its level holds it: a Room named as RoomManager matches it, carrying its screen.</summary>
	public static T Room<T>(string name) where T : Component
	{
		GameObject room = new GameObject(name);
		room.AddComponent<Room>();
		return room.AddComponent<T>();
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.layer = LayerMask.NameToLayer("UI");
		return child;
	}

	/// <summary>A tk2d button (item with its collider, 2 by 0.8 units) at a local position, as a UiItem.</summary>
	public static UiItem Button(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject button = Child(parent, name);
		button.transform.localPosition = localPosition;
		button.AddComponent<BoxCollider>().size = new Vector3(2f, 0.8f, 0.2f);
		return new UiItem(button.AddComponent<tk2dUIItem>());
	}
}
