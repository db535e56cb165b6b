/*
 * Tests of the shared framework against a simulated host. Each test registers levels, rooms or
 * prefabs and opens a scene. It then advances time with Host.Run or Host.Step, or feeds in
 * touches, and checks the loaded level, the UI stack, raised events or stored values. Scene and
 * room loading, the UI stack and buttons, touch routing and the tap selector, texts, and local
 * storage across restarts each have their own class. Most tests end by asserting that Errors() is
 * empty, so any error logged along the way fails them.
 */
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FrameworkSceneTests : FrameworkTest
	{
		/// <summary>
		/// First a direct load that drops a second request made in the same frame. Then a load
		/// through the loading screen, which holds for the 1 second wait in that scene's events and
		/// drops a request made while it runs.
		/// </summary>
		[Fact]
		public void ScenesLoadDirectlyAndThroughTheLoadingScreenIgnoringRequestsMeanwhile()
		{
			Level("Start");
			Level("Target");
			Level("Other");
			// The loading screen's UI is registered as its own level and built as a room named
			// LoadingScreen_Ui holding a LoadingScreenUi.
			Host.RegisterLevel("LoadingScreen_Ui", () => StartScenes.Room<LoadingScreen.LoadingScreenUi>("LoadingScreen_Ui"));
			Level<DefaultUiScene>("LoadingScreen", scene => {
				GameObject events = StartScenes.Child(scene.gameObject, "SceneEvents");
				events.AddComponent<ActionRoot>();
				// The sequence set as _sceneEvents holds one WaitForDuration of 1 second, and that
				// wait decides the loading screen timings checked below.
				Host.SetField(scene, "_sceneEvents", events.AddComponent<SequenceGroup>());
				Host.SetField(StartScenes.Child(events, "Wait").AddComponent<WaitForDuration>(), "_duration", 1f);
				// The probe calls SceneLoader.GetIsLoading every frame while the loading screen is
				// up, so the final Errors() check also covers that call during a load.
				StartScenes.Child(scene.gameObject, "Asking").AddComponent<LoadProbe>();
			});
			Open("Start");
			int willLoad = 0;
			Loader.OnSceneWillLoad += () => willLoad++;

			Loader.loadScene("Target");
			// Issued before the first load has finished, so it is dropped: after two frames the
			// loaded level is Target, not Other.
			Loader.loadScene("Other");
			Host.Run(2 * Frame);
			Assert.Equal("Target", Application.loadedLevelName);
			Assert.Equal("Start", Loader.PreviousScene);
			Assert.False(SceneLoader.GetIsLoading());

			// A second subscription is added before the next load; the counter is expected to end
			// at two once both accepted loads are done.
			Loader.OnSceneWillLoad += () => willLoad++;
			// The second argument sends this load through the loading screen.
			Loader.loadScene("Start", true);
			Host.Run(0.2f);
			Assert.IsType<LoadingScreen.LoadingScreenUi>(Ui.getTopObject());
			Assert.True(SceneLoader.GetIsLoading());
			// Made while the loading screen is running, and dropped like the earlier extra
			// request.
			Loader.loadScene("Other");
			// At 1.0 s in total the 1 second wait still holds, so LoadingScreen is the loaded
			// level; 0.3 s more reaches Start.
			Host.Run(0.8f);
			Assert.Equal("LoadingScreen", Application.loadedLevelName);
			Host.Run(0.3f);
			Assert.Equal("Start", Application.loadedLevelName);
			// PreviousScene names the scene that was left, Target, not the loading screen that
			// came between.
			Assert.Equal("Target", Loader.PreviousScene);
			Assert.False(SceneLoader.GetIsLoading());
			Assert.Equal(2, willLoad);
			Assert.Empty(Errors());
		}
	}

	/// <summary>A scene script that asks each frame whether a load runs, as the game's actions do when they end.</summary>
	class LoadProbe : MonoBehaviour
	{
		void Update() { SceneLoader.GetIsLoading(); }
	}

	public class FrameworkRoomTests : FrameworkTest
	{
		/// <summary>
		/// Shop is a room level; Cellar and Inn are prefabs. The unordered Inn arrives first. The
		/// two ordered requests arrive in the order asked, Shop then Cellar, though they load by
		/// different means.
		/// </summary>
		[Fact]
		public void RoomsLoadAsLevelsOrPrefabsAndOrderedOnesArriveInRequestOrder()
		{
			Level("Town");
			RoomLevel("Town_Shop");
			foreach (string room in new[] { "Town_Cellar", "Town_Inn" })
			{
				string name = room;
				// The prefab path is Rooms/<scene>/<scene>_<room>, so the request ("Town",
				// "Cellar") below finds Rooms/Town/Town_Cellar.
				Host.RegisterPrefab("Rooms/Town/" + name, () => { GameObject go = new GameObject(name); go.AddComponent<Room>(); return go; });
			}
			Open("Town");
			List<Room> arrived = new List<Room>();
			Rooms.loadRoom(new RoomLoadData("Town", "Shop", arrived.Add) { IsOrdered = true });
			Rooms.loadRoom(new RoomLoadData("Town", "Cellar", arrived.Add) { IsOrdered = true, IsPrefab = true });
			Rooms.loadRoom(new RoomLoadData("Town", "Inn", arrived.Add) { IsPrefab = true });
			Host.Run(2 * Frame);
			Assert.Equal(new[] { "Town_Inn", "Town_Shop", "Town_Cellar" }, arrived.Select(room => room.name));
			// Unity's == also counts a destroyed room as null, so a room removed after arriving
			// fails here too.
			Assert.All(arrived, room => Assert.False(room == null));
			Assert.Empty(Errors());
		}

		/// <summary>
		/// Opening the room level Town_Shop on its own brings up Town with the shop in it. A room
		/// request still pending when the scene changes to Harbour never calls back.
		/// </summary>
		[Fact]
		public void ARoomOpenedAloneLoadsItsSceneAndPendingRoomsAreDroppedOnASceneChange()
		{
			Level("Town");
			Level("Harbour");
			RoomLevel("Town_Shop");
			Open("Town_Shop");
			Host.Run(2 * Frame);
			Assert.Equal("Town", Application.loadedLevelName);
			Room shop = Object.FindObjectOfType<Room>();
			Assert.Equal("Town_Shop", shop.name);
			// Nothing stays queued once the room opened alone has arrived.
			Assert.Equal(0, Rooms.getQueuedRoomCount());

			List<Room> arrived = new List<Room>();
			// Queued in the same frame as the scene change below, so it is still pending when
			// Harbour loads.
			Rooms.loadRoom(new RoomLoadData("Town", "Shop", arrived.Add));
			Loader.loadScene("Harbour");
			Host.Run(3 * Frame);
			Assert.Equal("Harbour", Application.loadedLevelName);
			Assert.Empty(arrived);
			Assert.Empty(Errors());
		}
	}

	public class FrameworkUiTests : FrameworkTest
	{
		/// <summary>
		/// Checks the transitions applied to covered screens, the order of foreground and exit
		/// events on pops, and popping to or by type. It also checks that a screen destroyed inside
		/// the stack is passed over.
		/// </summary>
		[Fact]
		public void PushedScreensGoToTheBackgroundAndComeBackWhenPopped()
		{
			Level("Menu");
			Open("Menu");
			// First is a LoadingScreenUi so the typed lookups below can find it by type while it
			// is buried.
			UiObject first = Screen<LoadingScreen.LoadingScreenUi>("First"), second = Screen<UiObject>("Second"), third = Screen<UiObject>("Third");
			List<string> log = new List<string>();
			foreach (UiObject screen in new[] { first, second, third })
			{
				screen.OnExit += o => log.Add("exit " + o.name);
				screen.OnEnterForeground += o => log.Add("back " + o.name);
			}

			GameObject pinned = StartScenes.Child(first.gameObject, "Pinned");
			// The UiFixedObject child keeps its place when a transition moves its parent screen.
			pinned.AddComponent<UiFixedObject>();
			Ui.pushObject(first, null);
			// The translate transition moves the covered first screen to z 10 while the pinned
			// child stays at the origin.
			Ui.pushObject(second, new UiTranslateTransition(0f, 0f, 10f));
			Assert.Equal(new Vector3(0f, 0f, 10f), first.transform.position);
			Assert.Equal(Vector3.zero, pinned.transform.position);
			// The hide transition deactivates both screens below, first and second.
			Ui.pushObject(third, new UiHideTransition());
			Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
			Assert.Same(third, Ui.getTopObject());
			Assert.Same(first, Ui.getObject<LoadingScreen.LoadingScreenUi>());
			Assert.True(Ui.checkIsInStack<LoadingScreen.LoadingScreenUi>());
			// Pushing raises neither event.
			Assert.Empty(log);

			// Popping Third reactivates both hidden screens and logs "back Second" before "exit
			// Third".
			Ui.popObject();
			Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
			// Pops what lies above the first LoadingScreenUi, here only Second, and returns that
			// screen. First goes back to the origin.
			Assert.Same(first, Ui.popToObject<LoadingScreen.LoadingScreenUi>());
			Assert.Equal(Vector3.zero, first.transform.position);
			Assert.Equal(new[] { "back Second", "exit Third", "back First", "exit Second" }, log);
			// No DocumentUi is in the stack, so this returns false and pops nothing.
			Assert.False(Ui.popObject<MiniGame.DocumentGame.DocumentUi>());
			Assert.True(Ui.popObject<LoadingScreen.LoadingScreenUi>());
			// The popped screens are destroyed only after a frame, hence the step before the null
			// checks.
			Host.Step();
			Assert.True(first == null && second == null && third == null);
			Assert.Equal(0, Ui.getObjectCount());

			// A destroyed screen in the stack is passed over: the live one below it comes back, then goes with the next pop.
			UiObject lower = Screen<UiObject>("Lower"), lost = Screen<UiObject>("Lost"), upper = Screen<UiObject>("Upper");
			log.Clear();
			foreach (UiObject screen in new[] { lower, upper })
			{
				screen.OnExit += o => log.Add("exit " + o.name);
				screen.OnEnterForeground += o => log.Add("back " + o.name);
			}
			Ui.pushObject(lower, null);
			Ui.pushObject(lost, null);
			Ui.pushObject(upper, null);
			// Lost has no log handlers. Its destruction completes on the next step while it still
			// sits between Lower and Upper.
			Object.Destroy(lost.gameObject);
			Host.Step();
			Ui.popObject();
			Ui.popObject();
			Assert.Equal(new[] { "back Lower", "exit Upper", "exit Lower" }, log);
			Assert.Equal(0, Ui.getObjectCount());
			Assert.Empty(Errors());
		}

		/// <summary>
		/// A touch down and up at the button's screen point through the UI camera. While held, the
		/// sprite dims and TouchManager is disabled. On release the four events are raised in
		/// order, the colour is restored and the click sound plays. A disabled button then ignores
		/// a tap.
		/// </summary>
		[Fact]
		public void AButtonTappedThroughTheUiCameraRaisesItsEventsDimsAndClicks()
		{
			Level("Menu");
			Open("Menu");
			UiObject screen = Screen<UiObject>("Screen");
			UiItem button = StartScenes.Button(screen.gameObject, "Button", new Vector3(1f, 1f, 0f));
			button.Tk2dUiItem.gameObject.AddComponent<UiItemHandler>();
			tk2dSprite sprite = StartScenes.Child(button.Tk2dUiItem.gameObject, "Sprite").AddComponent<tk2dSprite>();
			screen.initUiItem(button);
			List<string> events = new List<string>();
			button.OnDownEvent += item => events.Add("down");
			button.OnUpEvent += item => events.Add("up");
			button.OnClickEvent += item => events.Add("click");
			button.OnReleaseEvent += item => events.Add("release");
			Ui.pushObject(screen, null);
			Host.Step();

			Vector2 point = UiPoint(button.Tk2dUiItem);
			Host.Touch(point, TouchPhase.Began);
			Host.Step();
			Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), sprite.color);
			// World touches are off while the button is held and come back on after release.
			Assert.False(SingletonBehavior<TouchManager>.Instance.enabled);
			Host.Touch(point, TouchPhase.Ended);
			Host.Step();
			Assert.Equal(new[] { "down", "up", "click", "release" }, events);
			Assert.Equal(Color.white, sprite.color);
			Assert.True(SingletonBehavior<TouchManager>.Instance.enabled);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "ButtonClick");

			// Once disabled, the tap adds no event and the count stays at the four from before.
			button.IsEnabled = false;
			Host.Tap(point);
			Assert.Equal(4, events.Count);
			Assert.Empty(Errors());
		}
	}

	public class FrameworkTouchTests : FrameworkTest
	{
		/// <summary>
		/// Left and Right, both priority 1, sit either side of the screen centre at depths 0 and 2.
		/// Back, with priority 2, is created farther away at depth 5.
		/// </summary>
		[Fact]
		public void TouchesGoToTheFirstHitHandlersByPriorityUntilAllTouchesEnd()
		{
			Level<DefaultScene>("Field", scene => {
				GameObject camera = new GameObject("Camera");
				camera.tag = "MainCamera";
				camera.transform.position = new Vector3(0f, 0f, -10f);
				camera.AddComponent<Camera>();
			});
			Open("Field");
			FrameworkTouchProbe left = FrameworkTouchProbe.Create("Left", new Vector3(-0.5f, 0f, 0f), 2f, 1);
			FrameworkTouchProbe right = FrameworkTouchProbe.Create("Right", new Vector3(0.5f, 0f, 2f), 2f, 1);
			FrameworkTouchProbe back = FrameworkTouchProbe.Create("Back", new Vector3(0f, 0f, 5f), 20f, 2);
			Host.Step();
			Camera main = Camera.main;
			Vector2 middle = main.WorldToScreenPoint(new Vector3(0f, 0f, 0f)), farLeft = main.WorldToScreenPoint(new Vector3(-6f, 0f, 5f));
			// Right is at x 0.5, depth 2. A world x of 1.4 hits it at depth 2. The same x at depth
			// 0 is nearer the camera at z -10, so it projects farther from the screen centre and
			// misses: the check is made on screen points.
			Assert.True(right.checkCollision(main.WorldToScreenPoint(new Vector3(1.4f, 0f, 2f))));
			Assert.False(right.checkCollision(main.WorldToScreenPoint(new Vector3(1.4f, 0f, 0f))));

			// The gesture starts over Left and Right. The later Moved, the second finger (index 1)
			// and the first finger's Ended all happen at farLeft, outside both. Yet both probes
			// keep receiving calls until the last finger lifts.
			Host.Touch(middle, TouchPhase.Began);
			Host.Step();
			Host.Touch(farLeft, TouchPhase.Moved);
			Host.Touch(farLeft, TouchPhase.Began, 1);
			Host.Step();
			Host.Touch(farLeft, TouchPhase.Ended);
			Host.Step();
			Host.Touch(farLeft, TouchPhase.Ended, 1);
			Host.Step();
			string[] heard = { "began 1", "moved 2", "moved 2", "ended 1" };
			Assert.Equal(heard, left.Calls);
			Assert.Equal(heard, right.Calls);
			// Back gets nothing from that gesture, even though the later touches are at farLeft.
			Assert.Empty(back.Calls);

			// A new gesture started at farLeft reaches only Back. After cancelCurrentTouch it
			// records "canceled", and the Ended that follows is not delivered.
			Host.Touch(farLeft, TouchPhase.Began);
			Host.Step();
			SingletonBehavior<TouchManager>.Instance.cancelCurrentTouch();
			Host.Step();
			Host.Touch(farLeft, TouchPhase.Ended);
			Host.Step();
			Assert.Equal(new[] { "began 1", "canceled" }, back.Calls);
			// Left still holds only its four calls from the first gesture.
			Assert.Equal(4, left.Calls.Count);
			Assert.Empty(Errors());
		}

		[Fact]
		public void TapSelectorRunsItsFirstChildOnASingleTapAndItsSecondOnADoubleTap()
		{
			Level("Field");
			Open("Field");
			GameObject single = new GameObject("Single"), twice = new GameObject("Twice");
			Host.Build(() => {
				GameObject taps = new GameObject("Taps");
				taps.AddComponent<ActionRoot>();
				TapSelector selector = taps.AddComponent<TapSelector>();
				// The 0.5 s pause before the last tap below is longer than this 0.3 s _tapSpeed.
				Host.SetField(selector, "_tapSpeed", 0.3f);
				selector.MaxLoopCount = 0;
				foreach (GameObject target in new[] { single, twice })
				{
					GameObject child = new GameObject("Toggle" + target.name);
					child.transform.parent = taps.transform;
					// Each child toggles the active state of one target, held through an
					// ActionTarget.
					ActionTarget toggled = ActionTarget.Create<GameObject>();
					toggled.setObject(target);
					Host.SetField(child.AddComponent<ToggleActive>(), "_object", toggled);
				}
			});
			Host.Step();
			Vector2 anywhere = new Vector2(10f, 10f);

			// Both targets start active. The first tap turns Single off. The second, straight
			// after, turns Twice off and leaves Single alone. After the 0.5 s pause, the third tap
			// turns Single back on.
			Host.Tap(anywhere);
			Assert.False(single.activeSelf);
			Assert.True(twice.activeSelf);
			Host.Tap(anywhere);
			Assert.False(single.activeSelf);
			Assert.False(twice.activeSelf);
			Host.Run(0.5f);
			Host.Tap(anywhere);
			Assert.True(single.activeSelf);
			Assert.False(twice.activeSelf);
			Assert.Empty(Errors());
		}
	}

	public class FrameworkTextTests : FrameworkTest
	{
		[Fact]
		public void TextsComeFromTheLocaleOrEnglishWithEscapesAndVariablesAndFillTextMeshes()
		{
			TextManager texts = Singleton<TextManager>.Instance;
			// Variables follow the key as alternating name and value pairs.
			Assert.Equal("Good evening, Ada.\nThe museum closes at 9...", texts.getText("Framework/Greeting", "name", "Ada", "hour", 9));
			// A key with no entry gives null.
			Assert.Null(texts.getText("Framework/Missing"));
			// {count>1?a:b} picks a when the comparison holds: count 3 gives "clues", count 1
			// gives "clue".
			Assert.Equal("3 clues left", TextFormatter.Format("{count} {count>1?clues:clue} left", "count", 3));
			Assert.Equal("1 clue left", TextFormatter.Format("{count} {count>1?clues:clue} left", "count", 1));
			// TextManager is a singleton shared with other tests, so the finally block puts the
			// locale back to en.
			texts.addSupportedLocales("fr");
			texts.setLocale("fr");
			try
			{
				Assert.Equal("Good evening, Ada.\nThe musée closes at 9...", texts.getText("Framework/Greeting", "name", "Ada", "hour", 9));
				TextSelector place = null, missing = null;
				Host.Build(() => {
					place = new GameObject("Place").AddComponent<TextMeshPro>().gameObject.AddComponent<TextSelector>();
					Host.SetField(place, "_textKey", "Framework/Place");
					missing = new GameObject("Missing").AddComponent<TextMeshPro>().gameObject.AddComponent<TextSelector>();
					Host.SetField(missing, "_textKey", "Framework/Missing");
				});
				Assert.Equal("musée", place.getTextMesh().text);
				// A TextSelector whose key has no text shows the ⊗⊗⊗ placeholder.
				Assert.Equal("⊗⊗⊗", missing.getTextMesh().text);
				// Asking for en by name gives the English text even while fr is current.
				Assert.True(place.updateText("en", "Framework/Place"));
				Assert.Equal("museum", place.getTextMesh().text);
			}
			finally
			{
				texts.setLocale("en");
			}
		}

		[Fact]
		public void AppTextFormatsItsArgumentsAndPluralizersPickTheWordByTheNumber()
		{
			// The placeholders are filled in order: 2 and "Start" give MainGame_2_Start.
			Assert.Equal("MainGame_2_Start", AppText.Scene_MainGame_Episode.format(2, "Start"));
			object[] one = { "", 1 }, three = { "", 3 };
			// The pluralizer reads the number at index 1 of the argument array and writes the
			// singular or plural word into index 0 in place: 1 gives "clue", 3 gives "clues".
			AppTextPluralizer clue = new AppTextPluralizer(0, 1, "clue", "clues");
			clue.pluralize(one);
			clue.pluralize(three);
			Assert.Equal(new object[] { "clue", 1 }, one);
			Assert.Equal(new object[] { "clues", 3 }, three);
		}
	}

	public class FrameworkStorageTests : FrameworkTest
	{
		/// <summary>
		/// Progress is saved by hand, while the game storage depends on the pause and the quit to
		/// be written. Each is read back after a restart, and clearing one namespace leaves the
		/// other alone.
		/// </summary>
		[Fact]
		public void StorageIsSavedOnPauseAndQuitReadBackAfterARestartAndClearedByNamespace()
		{
			Level("Start");
			Open("Start");
			LocalStorage progress = new LocalStorage("Progress");
			progress.setBool("Solved", true);
			progress.setFloat("Time", 1.5f);
			progress.save();
			// Set without a save call; only the pause that follows can write it.
			SingletonBehavior<GameManager>.Instance.getLocalStorage().setString(AppText.Key_SavePointName, "Lobby");
			Host.Pause(true);

			Restart("Start");
			LocalStorage game = SingletonBehavior<GameManager>.Instance.getLocalStorage();
			progress = new LocalStorage("Progress");
			Assert.Equal("Lobby", game.getString(AppText.Key_SavePointName));
			Assert.True(progress.getBool("Solved"));
			Assert.Equal(1.5f, progress.getFloat("Time"));
			// Clearing Progress leaves the game storage's save point name in place.
			progress.clearNamespace();
			Assert.False(progress.getBool("Solved"));
			Assert.Equal("Lobby", game.getString(AppText.Key_SavePointName));
			// Again not saved by hand; Host.Quit has to write it.
			game.setInt("Hints", 3);
			Host.Quit();

			Restart("Start");
			game = SingletonBehavior<GameManager>.Instance.getLocalStorage();
			Assert.Equal(3, game.getInt("Hints"));
			// The Progress clear made before the quit still holds after the second restart, so
			// Time reads as 0.
			Assert.Equal(0f, new LocalStorage("Progress").getFloat("Time"));
			game.clearNamespace();
			// After clearNamespace the key is gone and the given default, -1, comes back.
			Assert.Equal(-1, game.getInt("Hints", -1));
			Assert.Empty(Errors());
		}
	}
}
