/*
 * Scene-level tests of cutscene sequences, the debug menu and prefab spawning. CutsceneTests load
 * a CutsceneScene and check the order of cutscenes, subtitles in Shown, voice names in Voices,
 * cutscene-mode toggles and pausing; DebugTests build the debug menu room in code and drive it
 * with Host.Touch, with debug switched on or off by the version name; PrefabTests register prefab
 * builders with the host and check what spawners and selectors instantiate. Time advances through
 * Host.Run, Host.Step and RunUntil, and each test ends by requiring that Errors() is empty.
 */
using System.Collections.Generic;
using System.Linq;
using CinemaDirector;
using MainGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CutsceneTests : SceneTest
	{
		[Fact]
		public void CutsceneSequencePlaysItsCutscenesInTurnWithSubtitlesVoicesAndEventsThenLeavesCutsceneMode()
		{
			// Load is called only after the handlers below are attached, so no toggle or start is
			// missed.
			CutsceneScene scene = new CutsceneScene();
			List<bool> toggles = new List<bool>();
			List<string> started = new List<string>();
			// The toggle log is expected to read false, then true once the sequence starts, then
			// false again when it ends.
			CutsceneManager.Instance.OnToggleCutsceneSequence += toggles.Add;
			CutsceneManager.Instance.OnPlayCutscene += cutscene => started.Add(cutscene.name);
			scene.Load();

			// Up to 2 s is allowed for the first cutscene to start, and by then the fade is
			// expected to be inactive.
			Assert.True(RunUntil(() => started.Count > 0, 2f));
			Assert.False(scene.Fade.gameObject.activeSelf);
			Assert.Equal(new List<bool> { false, true }, toggles);
			Assert.True(CutsceneManager.Instance.getIsCutsceneSequenceEnabled());
			// 0.3 s later only First has started; the cutscene UI is on top with First's subtitle,
			// and a WaitForDuration inside the cutscene is still running.
			Host.Run(0.3f, Frame);
			Assert.Equal(new List<string> { "First" }, started);
			Assert.IsType<CutsceneUi>(Ui.getTopObject());
			Assert.Equal("Who was at the door?", scene.Subtitle.text);
			Assert.True(scene.Panel.activeSelf);
			Assert.True(CutsceneManager.Instance.getCurrentCutscene().GetComponentInChildren<WaitForDuration>().IsRunning);
			Assert.False(scene.Listener.IsDone);
			// Listener finishes within the next 0.3 s, by which time the cutscene camera is
			// CloseCamera; the ?. turns a missing camera into a failed comparison instead of a
			// throw.
			Host.Run(0.3f, Frame);
			Assert.True(scene.Listener.IsDone);
			Assert.Equal("CloseCamera", CutsceneManager.Instance.getCutsceneCamera()?.name);

			// Up to 5 s is allowed for the whole Events sequence: both cutscenes ran in order,
			// each subtitle and voice once, the subtitle is cleared, and the main game UI is back
			// on top.
			Assert.True(RunUntil(() => scene.Events.IsDone, 5f));
			Assert.Equal(new List<string> { "First", "SecondCutscene" }, started);
			Assert.Equal(new List<string> { "Who was at the door?", "Nobody I knew." }, scene.Shown);
			Assert.Equal(new List<string> { "Line1", "Line2" }, scene.Voices);
			Assert.Equal("", scene.Subtitle.text);
			Assert.True(scene.Events.DidSucceed);
			Assert.Equal(new List<bool> { false, true, false }, toggles);
			Assert.Equal("MainGame_Ui", Ui.getTopObject().name);
			// The fade object is expected to be gone within another second.
			Assert.True(RunUntil(() => scene.Fade == null, 1f));
			Assert.Empty(Errors());
		}

		[Fact]
		public void CutsceneAndItsVoiceHoldWhileTheSceneIsPausedAndSubtitlesStayHiddenWhenTheSettingIsOff()
		{
			CutsceneScene scene = new CutsceneScene();
			// With the subtitle setting off, voices still play but nothing reaches Shown.
			CutsceneUi.SubtitlesOn = false;
			scene.Load();
			Assert.True(RunUntil(() => scene.Voices.Count == 1, 2f));
			Cutscene first = CutsceneManager.Instance.getCurrentCutscene();
			// The voice is the AudioSource on the Sound named after the first line, Line1.
			AudioSource voice = Object.FindObjectsOfType<Sound>().First(sound => sound.name == "Line1").GetComponent<AudioSource>();
			scene.Scene.triggerOnPause();
			// Running time is read right after the pause; over 0.5 s it must not change, the state
			// must be Paused and the voice stopped.
			float time = first.RunningTime;
			Host.Run(0.5f, Frame);
			Assert.Equal(Cutscene.CutsceneState.Paused, first.State);
			Assert.Equal(time, first.RunningTime);
			Assert.False(voice.isPlaying);
			scene.Scene.triggerOnResume();
			// One frame after resume is enough for the voice to play and the cutscene clock to
			// move again.
			Host.Step(Frame);
			Assert.True(voice.isPlaying);
			Assert.True(first.RunningTime > time);
			Assert.True(RunUntil(() => scene.Events.IsDone, 5f));
			Assert.Empty(scene.Shown);
			Assert.Equal(new List<string> { "Line1", "Line2" }, scene.Voices);
			Assert.Empty(Errors());
		}
	}

	public class DebugTests : SceneTest
	{
		/// <summary>
		/// Puts five touches down 60 px apart in one frame, lifts them the next, and runs 0.1 s:
		/// the gesture these tests expect to open the debug menu when debug is on.
		/// </summary>
		static void FiveFingers()
		{
			for (int finger = 0; finger < 5; ++finger)
				Host.Touch(new Vector2(100f + 60f * finger, 80f), TouchPhase.Began, finger);
			Host.Step(Frame);
			for (int finger = 0; finger < 5; ++finger)
				Host.Touch(new Vector2(100f + 60f * finger, 80f), TouchPhase.Ended, finger);
			Host.Run(0.1f, Frame);
		}

		/// <summary>
		/// Registers the DebugMenu_Ui room built in code, with a close button, a scrollable List
		/// and a button template carrying a Label and a DebugItemHandler, so the buttons the menu
		/// makes from it can be found by their labels.
		/// </summary>
		static void RegisterMenu()
		{
			RegisterRoom<DebugMenuUi>("DebugMenu_Ui", menu => {
				Host.SetField(menu, "_closeButton", Button(menu.gameObject, "CloseButton", new Vector3(3f, 2.5f, 0f)));
				GameObject list = Child(menu.gameObject, "List");
				Host.SetField(menu, "_scrollArea", list.AddComponent<tk2dUIScrollableArea>());
				GameObject template = Button(list, "DebugButton", new Vector3(0f, 2f, 0f)).Tk2dUiItem.gameObject;
				Add<TextMeshPro>(template, "Label");
				template.AddComponent<DebugItemHandler>();
				Host.SetField(menu, "_debugButtonPrefab", template);
			});
		}

		[Fact]
		public void DebugMenuListsTheDebugButtonsPausesTheSceneAndTogglesTheFpsCounterAndTouchDisplay()
		{
			// This version name is expected to switch debug on; the next test sets none and
			// expects debug off.
			DeviceNative.Stub_SetVersionName("2.1d");
			SingletonBehavior<GameManager>.Instance.dummyCall();
			RegisterMenu();
			Scene scene = LoadScene();
			Assert.True(DebugManager.Instance.IsDebug);
			FpsCounter fps = scene.GetComponent<FpsCounter>();
			// 1.2 s lets the counter show a reading ending in FPS.
			Host.Run(1.2f, Frame);
			Assert.Contains(Object.FindObjectsOfType<TextMeshPro>(), text => text.name == "FpsCounter" && text.text.EndsWith("FPS"));

			FiveFingers();
			DebugMenuUi menu = Assert.IsType<DebugMenuUi>(Ui.getTopObject());
			// Each label's text keys its button, the label's parent; ToDictionary throws if two
			// buttons share a caption.
			Dictionary<string, GameObject> buttons = menu.GetComponentsInChildren<TextMeshPro>().ToDictionary(text => text.text, text => text.transform.parent.gameObject);
			// Subset here requires the four captions to be among the menu's captions, so other
			// buttons may also exist.
			Assert.Subset(new HashSet<string>(buttons.Keys), new HashSet<string> { "Clear Player Prefs", "Toggle FPS", "Toggle Touch Display", "Toggle UI" });
			Assert.True(scene.getIsPaused());

			// FPS starts on, so one tap turns the counter off and removes its text; the touch
			// display starts off and one tap turns it on.
			Tap(buttons["Toggle FPS"]);
			Assert.False(fps.enabled);
			Assert.DoesNotContain(Object.FindObjectsOfType<TextMeshPro>(), text => text.name == "FpsCounter");
			DebugTouchManager touchDisplay = AppObject.Instance.GetComponent<DebugTouchManager>();
			Assert.False(touchDisplay.enabled);
			Tap(buttons["Toggle Touch Display"]);
			Assert.True(touchDisplay.enabled);

			// The close button's world position goes through the UI camera into the screen
			// coordinates Host.Touch takes.
			Vector2 close = Ui.getUiCamera().ScreenCamera.WorldToScreenPoint(menu.transform.Find("CloseButton").position);
			Host.Touch(close, TouchPhase.Began);
			Host.Step(Frame);
			// While the finger is down, with the touch display now on, a DebugTouchDisplay is
			// expected to exist.
			Assert.NotNull(Object.FindObjectOfType<DebugTouchDisplay>());
			Host.Touch(close, TouchPhase.Ended);
			Host.Run(0.1f, Frame);
			// Lifting the finger over the close button closes the menu and unpauses the scene.
			Assert.False(Ui.getTopObject() is DebugMenuUi);
			Assert.False(scene.getIsPaused());
			Assert.Empty(Errors());
		}

		[Fact]
		public void DebugStaysOffForAReleaseVersionSoNoCounterIsAddedAndFiveFingersOpenNothing()
		{
			RegisterMenu();
			// No version name is set here, so debug stays off: no FpsCounter on the scene, and the
			// five-finger gesture opens nothing.
			Scene scene = LoadScene();
			Assert.False(DebugManager.Instance.IsDebug);
			Assert.Null(scene.GetComponent<FpsCounter>());
			Host.Run(0.6f, Frame);
			FiveFingers();
			Assert.Null(Object.FindObjectOfType<DebugMenuUi>());
			Assert.False(scene.getIsPaused());
			Assert.Empty(Errors());
		}
	}

	public class PrefabTests : SceneTest
	{
		/// <summary>
		/// Builds a named object at a local offset, so the tests can see whether spawned copies
		/// keep that offset.
		/// </summary>
		static GameObject Prop(string name, Vector3 position)
		{
			GameObject prop = new GameObject(name);
			prop.transform.localPosition = position;
			return prop;
		}

		[Fact]
		public void PrefabSpawnerLoadsTheForcedOrARandomPrefabAndSelectorsLoadFiveAFrame()
		{
			// Spawners join the _prefabDirectory Props/ with a name to get these paths; the
			// selectors' Furniture and Desk are expected to reach Collections/Furniture/Desk.
			Host.RegisterPrefab("Props/Lamp", () => Prop("Lamp", new Vector3(0f, 3f, 0f)));
			Host.RegisterPrefab("Props/Chair", () => Prop("Chair", Vector3.zero));
			Host.RegisterPrefab("Collections/Furniture/Desk", () => Prop("Desk", new Vector3(0f, 1f, 0f)));
			PrefabSpawner forced = null, random = null;
			List<PrefabSelector> selectors = new List<PrefabSelector>();
			LoadScene(root => {
				forced = Add<PrefabSpawner>(root, "Forced");
				random = Add<PrefabSpawner>(root, "Random");
				foreach (PrefabSpawner spawner in new[] { forced, random })
				{
					Host.SetField(spawner, "_prefabDirectory", "Props/");
					Host.SetField(spawner, "_prefabNames", new List<string> { "Lamp", "Chair" });
					// Forced names Chair; Random gets an empty name and is expected to pick one
					// from its list.
					Host.SetField(spawner, "_forcedPrefabName", spawner == forced ? "Chair" : "");
				}
				random.transform.position = new Vector3(5f, 0f, 0f);
				// Seven selectors against five loads a frame: the first frame that loads any loads
				// exactly five, and the next frame the last two.
				for (int i = 0; i < 7; ++i)
				{
					PrefabSelector selector = Add<PrefabSelector>(root, "Selector" + i);
					selector.transform.position = new Vector3(i, 0f, 0f);
					selector.CollectionPath = "Furniture";
					selector.PrefabName = "Desk";
					selectors.Add(selector);
				}
			});

			// Spawners have loaded by the end of LoadScene, and their clones carry the (Clone)
			// suffix.
			Assert.Equal("Chair(Clone)", forced.transform.GetChild(0).name);
			Assert.Contains(random.getPrefabName(), new[] { "Lamp", "Chair" });
			Assert.Equal(random.getPrefabName() + "(Clone)", random.transform.GetChild(0).name);
			// The Random copy sits at the spawner's (5,0,0) whichever prefab it got, so Lamp's
			// 3-unit height is not kept.
			Near(new Vector3(5f, 0f, 0f), random.transform.GetChild(0).position);

			Assert.True(RunUntil(() => selectors.Any(selector => selector.transform.childCount > 0), 1f));
			Assert.Equal(5, selectors.Count(selector => selector.transform.childCount > 0));
			Host.Step(Frame);
			// After one more frame all seven selectors have a Desk, kept at its 1-unit offset
			// above the selector.
			Assert.All(selectors, selector => Near(selector.transform.position + Vector3.up, selector.transform.GetChild(0).position));
			Assert.Empty(Errors());
		}
	}
}
