using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CinemaDirector;
using MainGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Tests of the framework's sound, pause, action, cutscene, debug and prefab: scenes built as their files
	/// would hold them; dialogue lines and voices come from tests/Data/Scenes.</summary>
	public abstract class SceneTest : GameTest
	{
		protected SceneTest()
		{
			Host.AddResourceFolder(Path.Combine(Host.DataPath, "..", "tests", "Data", "Scenes"));
		}

		public override void Dispose()
		{
			ForgetMutes();
			DeviceNative.Stub_SetVersionName("1.0");
			base.Dispose();
		}

		/// <summary>The loaded sound types (static, one process) forget the mute they read, as a restarted game has them.</summary>
		protected static void ForgetMutes()
		{
			FieldInfo isMuted = typeof(SoundType).GetField("_isMuted", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (SoundType type in new[] { SoundType.Effects, SoundType.Voices, SoundType.Music, SoundType.UnmuteableMusic, SoundType.GameEffects, SoundType.LoopingEffects })
				if (type != null) isMuted.SetValue(type, null);
		}

		protected static UiManager Ui { get { return SingletonBehavior<UiManager>.Instance; } }

		/// <summary>Registers the level (a scene object carrying T and what build adds), loads it and runs a frame.</summary>
		public static T LoadScene<T>(Action<GameObject> build = null, string level = "Scene") where T : Scene
		{
			T scene = null;
			Host.RegisterLevel(level, () => {
				scene = new GameObject(level).AddComponent<T>();
				if (build != null) build(scene.gameObject);
			});
			Application.LoadLevel(level);
			Host.Step(Frame);
			return scene;
		}

		protected static Scene LoadScene(Action<GameObject> build = null, string level = "Scene")
		{
			return LoadScene<DefaultScene>(build, level);
		}

		/// <summary>A room level: a Room named after the level, carrying T.</summary>
		public static void RegisterRoom<T>(string level, Action<T> build) where T : Component
		{
			Host.RegisterLevel(level, () => {
				GameObject room = new GameObject(level);
				room.AddComponent<Room>();
				build(room.AddComponent<T>());
			});
		}

		public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.transform.localPosition = localPosition;
			return child;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}

		/// <summary>The top of an action tree as a scene holds it: the ActionRoot and its behaviour on one object.</summary>
		public static T Root<T>(GameObject parent, string name, bool autoPlay = true, bool destroyOnDone = false) where T : ActionBehavior
		{
			GameObject go = Child(parent, name);
			ActionRoot root = go.AddComponent<ActionRoot>();
			Host.SetField(root, "_autoPlay", autoPlay);
			Host.SetField(root, "_destroyOnDone", destroyOnDone);
			return go.AddComponent<T>();
		}

		/// <summary>A plain serialized value (an action target, an object entry) with its private fields set.</summary>
		protected static T Serialized<T>(T value, params object[] fieldsAndValues)
		{
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
				typeof(T).GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(value, fieldsAndValues[i + 1]);
			return value;
		}

		/// <summary>A tk2d button (item and collider, 2 by 0.8 units).</summary>
		public static UiItem Button(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject button = Child(parent, name, localPosition);
			button.AddComponent<BoxCollider>().size = new Vector3(2f, 0.8f, 0.2f);
			return new UiItem(button.AddComponent<tk2dUIItem>());
		}

		/// <summary>A tap through the UI camera at the middle of the object's collider.</summary>
		protected static void Tap(GameObject target)
		{
			Camera camera = Ui.getUiCamera().ScreenCamera;
			Host.Tap(camera.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center), Frame);
		}

		/// <summary>Steps frames until the condition holds; false if it did not in time.</summary>
		protected static bool RunUntil(Func<bool> condition, float seconds = 5f)
		{
			for (float time = 0f; time < seconds; time += Frame)
			{
				if (condition()) return true;
				Host.Step(Frame);
			}
			return condition();
		}

		protected static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
		}
	}

	/// <summary>A main game scene whose events (a CutsceneSequenceGroup) play "Cutscenes/First" beside the scene's
	/// inactive "SecondCutscene", then say Line2, behind the transition Fade (held 0.2 s, then undone); with the HUD room and the cutscene room and its subtitle panel.
	/// First (1 s) voices Line1 from 0.1 to 0.7 s, raises "Half" at 0.5 s (the scene's Listener waits for it) and at
	/// 0.2 s plays its actor's action root (a 5 s wait). Shown and Voices note each subtitle shown and voice played.</summary>
	public class CutsceneScene
	{
		public const string Line1 = "Dialogue/Line1", Line2 = "Dialogue/Line2";
		public MainGameScene Scene;
		public CutsceneSequenceGroup Events;
		public WaitForCutsceneEvent Listener;
		public GameObject Panel;
		public TextMeshPro Subtitle;
		public readonly List<string> Shown = new List<string>(), Voices = new List<string>();
		public PingPongGroup Fade;

		class Recorder : MonoBehaviour
		{
			public CutsceneScene Scene;
			readonly HashSet<Sound> seen = new HashSet<Sound>();

			void LateUpdate()
			{
				string text = Scene.Panel != null && Scene.Panel.activeInHierarchy ? Scene.Subtitle.text : "";
				if (text != "" && (Scene.Shown.Count == 0 || Scene.Shown[Scene.Shown.Count - 1] != text)) Scene.Shown.Add(text);
				foreach (Sound sound in FindObjectsOfType<Sound>())
					if (sound.SoundType == SoundType.Voices && seen.Add(sound)) Scene.Voices.Add(sound.name);
				foreach (PingPongGroup group in FindObjectsOfType<PingPongGroup>())
					if (group.name == "Fade") Scene.Fade = group;
			}
		}

		public CutsceneScene()
		{
			Host.RegisterPrefab("Cutscenes/First", () => {
				GameObject first = new GameObject("First");
				Host.SetField(first.AddComponent<Cutscene>(), "duration", 1f);
				GameObject shots = SceneTest.Add<ShotTrack>(SceneTest.Add<DirectorGroup>(first, "Director").gameObject, "Shots").gameObject;
				CinemaShot wide = SceneTest.Add<CinemaShot>(shots, "Wide"), close = SceneTest.Add<CinemaShot>(shots, "Close");
				wide.shotCamera = SceneTest.Add<Camera>(first, "WideCamera");
				close.shotCamera = SceneTest.Add<Camera>(first, "CloseCamera");
				Host.SetField(wide, "duration", 0.4f);
				Host.SetField(close, "firetime", 0.4f);
				Host.SetField(close, "duration", 0.6f);
				TriggerCutsceneEvent half = SceneTest.Add<TriggerCutsceneEvent>(first, "Half");
				Host.SetField(half, "firetime", 0.5f);
				Host.SetField(half, "_eventName", "Half");
				CinemaAudioOverride voice = SceneTest.Add<CinemaAudioOverride>(first, "Voice");
				Host.SetField(voice, "firetime", 0.1f);
				Host.SetField(voice, "duration", 0.6f);
				Host.SetField(voice, "_textKey", Line1);
				SceneTest.Root<WaitForDuration>(first, "Actor", false).Duration = 5f;
				ActorTrackGroup track = SceneTest.Add<ActorTrackGroup>(first, "ActorTrack");
				Host.SetField(track, "actor", first.transform.Find("Actor"));
				Host.SetField(SceneTest.Add<ActionRootStarter>(track.gameObject, "Play"), "firetime", 0.2f);
				return first;
			});
			Host.RegisterPrefab("Fade", () => {
				GameObject fade = new GameObject("Fade");
				fade.AddComponent<ActionRoot>();
				fade.AddComponent<PingPongGroup>();
				SceneTest.Add<WaitForDuration>(fade, "Hold").Duration = 0.2f;
				return fade;
			});
			SceneTest.RegisterRoom<UiObject>("MainGame_Ui", hud => SceneTest.Add<TextMeshPro>(hud.gameObject, "InfoText"));
			SceneTest.RegisterRoom<CutsceneUi>("MainGame_Cutscene", ui => {
				Panel = SceneTest.Child(ui.gameObject, "DialoguePanel");
				Subtitle = SceneTest.Add<TextMeshPro>(Panel, "DialogueText");
				Subtitle.gameObject.AddComponent<Shared.Dialogue>();
				Host.SetField(ui, "_dialogueObject", Panel);
				Host.SetField(ui, "_dialogueTextMesh", Subtitle);
				Host.SetField(ui, "_pauseButton", SceneTest.Button(ui.gameObject, "PauseButton", new Vector3(3f, 2f, 0f)));
				Host.SetField(ui, "_infoTextSprite", SceneTest.Add<tk2dSprite>(ui.gameObject, "InfoBackdrop"));
				Host.SetField(ui, "_infoTextMesh", SceneTest.Add<TextMeshPro>(ui.gameObject, "InfoText"));
			});
		}

		public void Load()
		{
			Scene = SceneTest.LoadScene<MainGameScene>(scene => {
				GameObject second = SceneTest.Child(scene, "SecondCutscene");
				Host.SetField(second.AddComponent<Cutscene>(), "duration", 0.5f);
				SceneTest.Add<DirectorGroup>(second, "Director");
				second.SetActive(false);
				Events = SceneTest.Root<CutsceneSequenceGroup>(scene, "SceneEvents", false);
				Host.SetField(scene.GetComponent<MainGameScene>(), "_sceneEvents", Events);
				Host.SetField(Events, "_transitionPrefab", Resources.Load<PingPongGroup>("Fade"));
				GameObject both = SceneTest.Add<ParallelGroup>(Events.gameObject, "Both").gameObject;
				Host.SetField(SceneTest.Add<PlayCutsceneAtPath>(both, "PlayFirst"), "_path", "First");
				Host.SetField(SceneTest.Add<PlayCutscene>(both, "PlaySecond"), "_cutscenePrefab", second);
				ActionTextSelector line = SceneTest.Add<ActionTextSelector>(Events.gameObject, "SayLine2");
				line.TextKey = Line2;
				line.gameObject.AddComponent<PlayDialogue>();
				Listener = SceneTest.Root<WaitForCutsceneEvent>(scene, "Listener");
				Listener.EventName = "Half";
			}, "Cutscenes");
			new GameObject("Recorder").AddComponent<Recorder>().Scene = this;
		}
	}
}
