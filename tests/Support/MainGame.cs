using System;
using System.Collections.Generic;
using System.IO;
using MainGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;
using WaitForTap = MainGame.Action.WaitForTap;
using WaitForTapUi = MainGame.Action.WaitForTapUi;

namespace Tests
{
	/// <summary>An episode world: the main game's rooms registered, item content from tests/Data/MainGame, the sounds played logged.</summary>
	public abstract class MainGameTest : GameTest
	{
		protected MainGameTest()
		{
			Host.AddResourceFolder(Path.Combine(Host.DataPath, "..", "tests", "Data", "MainGame"));
			// Statics of the game start as a new process has them.
			MainGame.Action.WaitForCollection.CollectableCount = 0;
			ItemCollectedUi.SetCollectedItemName(null);
			InventoryMenu.InventoryMenuUi.ForcedOpenItemKey = null;
			MainGameRooms.Register();
		}

		/// <summary>Loads the episode's level and runs (the HUD comes up and the scene events start).</summary>
		protected static void Start(Episode episode, float seconds = 0.5f)
		{
			Application.LoadLevel(episode.Level);
			Host.Step(Frame);
			LogSounds();
			Host.Run(seconds, Frame);
		}

		protected static UiManager Ui { get { return SingletonBehavior<UiManager>.Instance; } }

		/// <summary>A tap through the UI camera at the middle of the object's collider.</summary>
		protected static void Tap(GameObject target)
		{
			Camera camera = Ui.getUiCamera().ScreenCamera;
			Host.Tap(camera.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center), Frame);
		}

		protected static void Tap(UiItem item) { Tap(item.Tk2dUiItem.gameObject); }

		/// <summary>A single (or double) tap where no UI is, apart from earlier taps: the scene's touch handlers get it.</summary>
		protected static void TapScreen(int taps = 1)
		{
			Host.Run(0.35f, Frame);
			for (int i = 0; i < taps; i++) Host.Tap(new Vector2(100f, 100f), Frame);
		}

		/// <summary>Taps the "tap here" prompt showing (the one of the holder's WaitForTap if given).</summary>
		protected static void TapPrompt(GameObject holder = null)
		{
			var prompt = holder == null ? UnityEngine.Object.FindObjectOfType<WaitForTapUi>()
				: Field<WaitForTapUi>(holder.GetComponentInChildren<WaitForTap>(), "_tapUi");
			Tap(Field<UiItem>(prompt, "_button"));
			Host.Step(Frame);
		}

		/// <summary>Taps the item-collected screen once shown and lets it close.</summary>
		protected static ItemCollectedUi CloseItemCollected()
		{
			Host.Run(0.4f, Frame);
			ItemCollectedUi shown = Assert.IsType<ItemCollectedUi>(Ui.getTopObject());
			Tap(Field<UiItem>(shown, "_screenButton"));
			Host.Run(0.5f, Frame);
			return shown;
		}

		protected static string Text(object target, string field) { return Field<TextMeshPro>(target, field).text; }
	}

	/// <summary>
	/// An episode scene "MainGame_Episode1_&lt;script&gt;" as its file holds it: MainGameScene with its events and
	/// scene prefabs, the ground, the player (controller, animator, camera rig, a foot) and the tap controls;
	/// the builder adds the rest. It runs at each load, so the fields are the live objects.
	/// </summary>
	public class Episode
	{
		public readonly string Level;
		public MainGameScene Scene;
		public SequenceGroup Events;
		public GameObject ScenePrefabs, Foot;
		public Player Player;
		public PlayerCameraController CameraRig;
		public Camera Camera;

		public Episode(string script, Action<Episode> build, Vector3 playerPosition = default(Vector3))
		{
			Level = "MainGame_Episode1_" + script;
			Host.RegisterLevel(Level, () => {
				BuildScene(playerPosition);
				if (build != null) build(this);
			});
		}

		void BuildScene(Vector3 playerPosition)
		{
			Scene = new GameObject("MainGameScene").AddComponent<MainGameScene>();
			Events = Root<SequenceGroup>(Scene.gameObject, "SceneEvents");
			Host.SetField(Events.GetComponent<ActionRoot>(), "_destroyOnDone", true);
			Host.SetField(Scene, "_sceneEvents", Events);
			ScenePrefabs = Child(Scene.gameObject, "ScenePrefabs");
			ScenePrefabs.SetActive(false);
			Host.SetField(Scene, "_scenePrefabs", ScenePrefabs);
			Box(Scene.gameObject, "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));

			Player = AddPlayer(Scene.gameObject, playerPosition);
			CameraRig = Player.GetComponentInChildren<PlayerCameraController>();
			Camera = CameraRig.GetComponentInChildren<Camera>();
			Foot = Player.transform.Find("Foot").gameObject;

			// Taps anywhere: a tap selector looping for good, first child the single tap, second the double.
			PlayerStateController controls = Child(Scene.gameObject, "Controls").AddComponent<PlayerStateController>();
			TapSelector taps = Root<TapSelector>(controls.gameObject, "TapSelector");
			Host.SetField(taps.GetComponent<ActionRoot>(), "_autoPlay", true);
			taps.MaxLoopCount = 0;
			Host.SetField(taps, "_tapSpeed", 0.3f);
			Host.SetField(controls, "_singleTapEvent", Child(taps.gameObject, "SingleTap").AddComponent<TriggerEvent>());
			Host.SetField(controls, "_doubleTapEvent", Child(taps.gameObject, "DoubleTap").AddComponent<TriggerEvent>());
			Host.SetField(controls, "_player", Player);
		}

		/// <summary>The player: a character controller and animator, a camera rig with the main camera, and a foot that feels the ground.</summary>
		public static Player AddPlayer(GameObject parent, Vector3 position)
		{
			GameObject body = Child(parent, "Player", position);
			CharacterController controller = body.AddComponent<CharacterController>();
			controller.center = new Vector3(0f, 1.1f, 0f);
			controller.height = 2.2f;
			Animator animator = body.AddComponent<Animator>();
			PlayerCameraController rig = Child(body, "CameraRig", new Vector3(0f, 1.5f, 0f)).AddComponent<PlayerCameraController>();
			GameObject camera = Child(rig.gameObject, "Camera", new Vector3(0f, 0f, -4.5f));
			camera.tag = "MainCamera";
			GameObject foot = Child(body, "Foot");
			Trigger(foot, new Vector3(0.2f, 0.1f, 0.3f));
			foot.AddComponent<Rigidbody>().isKinematic = true;
			foot.AddComponent<CharacterFoot>();
			Player player = body.AddComponent<Player>();
			Host.SetField(player, "_animator", animator);
			Host.SetField(player, "_characterController", controller);
			Host.SetField(player, "_cameraController", rig);
			Host.SetField(rig, "_player", player);
			Host.SetField(rig, "_camera", camera.AddComponent<Camera>());
			Host.SetField(rig, "_meshRenderers", new List<SkinnedMeshRenderer>());
			return player;
		}

		/// <summary>A scene event step, run in the order added.</summary>
		public T Event<T>(string name) where T : ActionBehavior { return Child(Events.gameObject, name).AddComponent<T>(); }

		public GameObject Object(string name, Vector3 position) { return Child(Scene.gameObject, name, position); }

		/// <summary>A tap item: a looping "tap here" (3 units wide) whose tap raises the item's event.</summary>
		public T TapItem<T>(string key, Vector3 position, bool isLocked = false) where T : MainGame.TapItem
		{
			GameObject go = Object("Item_" + key, position);
			T item = go.AddComponent<T>();
			Host.SetField(item, "_itemKey", key);
			Host.SetField(item, "_onTapEvent", TapLoop(go, "Taps", new Vector3(3f, 3f, 3f), true));
			Host.SetField(item, "_isLocked", isLocked);
			return item;
		}

		/// <summary>
		/// A locked door: trigger area, two solid leaves, the locked prompt (a looping "tap here" whose tap asks
		/// the door if it is armed: armed opens the puzzle, else a line of text) and the opening (leaves slide apart).
		/// </summary>
		public LockedDoor Door(string name, Vector3 position, int unscrambleNumber)
		{
			GameObject go = Object(name, position);
			Trigger(go, new Vector3(4f, 3f, 4f)).center = new Vector3(0f, 1.5f, 0f);
			LockedDoor door = go.AddComponent<LockedDoor>();
			TriggerEvent onTap = TapLoop(go, "LockedState", new Vector3(4f, 3f, 4f), false);
			onTap.name = "OnTap";
			onTap.transform.parent.Find("WaitForTap").GetComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
			BinarySelector hasItem = Child(onTap.transform.parent.gameObject, "HasItem").AddComponent<BinarySelector>();
			Host.SetField(door, "_showUnscrambleEvent", Child(hasItem.gameObject, "ShowUnscramble").AddComponent<TriggerEvent>());
			SetText noItem = Child(hasItem.gameObject, "NoItem").AddComponent<SetText>();
			noItem.Text = "Something else is needed.";
			TargetByName(noItem, "_textMesh", "InfoText");
			SequenceGroup unlocked = Root<SequenceGroup>(go, "UnlockedState", false);
			foreach (string leaf in new[] { "LeftDoor", "RightDoor" })
			{
				float side = leaf == "LeftDoor" ? -1f : 1f;
				Host.SetField(door, "_" + char.ToLower(leaf[0]) + leaf.Substring(1), Box(go, leaf, new Vector3(side * 0.75f, 1f, 0f), new Vector3(1.5f, 2f, 0.2f)));
				MoveBy slide = Child(unlocked.gameObject, "Open" + leaf).AddComponent<MoveBy>();
				slide.Offset = new Vector3(side * 1.5f, 0f, 0f);
				slide.Duration = 0.5f;
				TargetByName(slide, "_target", leaf);
			}
			Host.SetField(door, "_lockedStateAction", onTap.transform.parent.GetComponent<ActionRoot>());
			Host.SetField(door, "_unlockedStateAction", unlocked.GetComponent<ActionRoot>());
			Host.SetField(door, "_hasItemSelector", hasItem);
			Host.SetField(door, "_unscrambleNumber", unscrambleNumber);
			return door;
		}

		/// <summary>A monitor screen (a renderer showing a room through its image effect texture) under "Monitors".</summary>
		public GameObject Monitor(string name, Vector3 position)
		{
			Transform monitors = Scene.transform.Find("Monitors") ?? Object("Monitors", Vector3.zero).transform;
			GameObject screen = Child(monitors.gameObject, name, position);
			screen.AddComponent<MeshRenderer>();
			screen.AddComponent<ImageEffectTexture>();
			// The tap trigger a collectable monitor puts on its screen: "tap here", then "OnTapTrigger".
			if (ScenePrefabs.transform.Find("MonitorTrigger") == null)
			{
				TriggerEvent onTap = TapLoop(ScenePrefabs, "MonitorTrigger", new Vector3(4f, 4f, 6f), true, 1);
				onTap.name = "OnTapTrigger";
				Host.SetField(onTap.transform.parent.GetComponent<ActionRoot>(), "_destroyOnDone", true);
			}
			return screen;
		}

		/// <summary>A TurnOnMonitor step (or one under <paramref name="parent"/>) loading "Monitor_&lt;room&gt;" with its data.</summary>
		public MainGame.Action.TurnOnMonitor TurnOn(GameObject screen, string room, string data, bool isCollectable, GameObject parent = null)
		{
			var turnOn = Child(parent ?? Events.gameObject, "TurnOn" + screen.name).AddComponent<MainGame.Action.TurnOnMonitor>();
			Host.SetField(turnOn, "_monitorObject", screen);
			Host.SetField(turnOn, "_monitorRoom", room);
			Host.SetField(turnOn, "_monitorData", data);
			Host.SetField(turnOn, "_isCollectable", isCollectable);
			Host.SetField(turnOn, "_monitorTurnOnAction", Resources.Load<GameObject>(MainGameRooms.MonitorOn));
			return turnOn;
		}

		/// <summary>A "tap here" loop: waits for the player in its trigger and the tap on its prompt, then raises the returned event.</summary>
		static TriggerEvent TapLoop(GameObject parent, string name, Vector3 triggerSize, bool active, int loops = 0)
		{
			SequenceGroup loop = Root<SequenceGroup>(parent, name, active);
			Host.SetField(loop.GetComponent<ActionRoot>(), "_autoPlay", active);
			loop.MaxLoopCount = loops;
			GameObject wait = Child(loop.gameObject, "WaitForTap");
			Trigger(wait, triggerSize);
			Host.SetField(wait.AddComponent<WaitForTap>(), "_triggerUiObjectPrefab", Resources.Load<GameObject>(MainGameRooms.TapPrompt));
			return Child(loop.gameObject, "Tapped").AddComponent<TriggerEvent>();
		}

		/// <summary>A solid box (a wall, a door leaf).</summary>
		public static GameObject Box(GameObject parent, string name, Vector3 localPosition, Vector3 size)
		{
			GameObject box = Child(parent, name, localPosition);
			box.AddComponent<BoxCollider>().size = size;
			return box;
		}

		public static BoxCollider Trigger(GameObject target, Vector3 size)
		{
			BoxCollider trigger = target.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = size;
			return trigger;
		}

		/// <summary>An action tree on its own object, played by its owner (not on start, kept when done).</summary>
		public static T Root<T>(GameObject parent, string name, bool active = true) where T : ActionBehavior
		{
			GameObject go = Child(parent, name);
			ActionRoot root = go.AddComponent<ActionRoot>();
			Host.SetField(root, "_autoPlay", false);
			Host.SetField(root, "_destroyOnDone", false);
			go.SetActive(active);
			return go.AddComponent<T>();
		}

		/// <summary>Points an action's ActionTarget field at the object its root holds under a name.</summary>
		public static void TargetByName(object action, string field, string name)
		{
			object target = null;
			for (Type type = action.GetType(); target == null; type = type.BaseType)
			{
				var info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				if (info != null) target = info.GetValue(action);
			}
			target.GetType().GetField("_name", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, name);
		}

		public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.transform.localPosition = localPosition;
			return child;
		}
	}

	/// <summary>The main game's rooms and prefabs as their scene files would hold them.</summary>
	public static class MainGameRooms
	{
		public const string TapPrompt = "Tests/MainGame/TapPrompt", MonitorOn = "Tests/MainGame/MonitorOn", MonitorCamera = "Tests/MainGame/MonitorCamera";

		public static void Register()
		{
			Host.RegisterLevel("MainGame_Ui", BuildHud);
			Host.RegisterLevel("MainGame_ItemCollected", BuildItemCollected);
			Host.RegisterLevel("UnscrambleGame_Ui", BuildUnscramble);
			Host.RegisterLevel("BarcodeGame_Ui", BuildBarcodeGame);
			Host.RegisterPrefab(TapPrompt, () => {
				GameObject prompt = new GameObject("TapPrompt");
				prompt.layer = LayerMask.NameToLayer("UI");
				Host.SetField(prompt.AddComponent<WaitForTapUi>(), "_button", Button(prompt, "Button", Vector3.zero, 1f, 1f));
				return prompt;
			});
			// A monitor's turn-on: its screen (named "MonitorRenderer" by the step) brightens to white.
			Host.RegisterPrefab(MonitorOn, () => {
				GameObject on = new GameObject("MonitorOn");
				on.AddComponent<ActionRoot>();
				on.AddComponent<SequenceGroup>();
				TweenRendererColor brighten = Episode.Child(on, "Brighten").AddComponent<TweenRendererColor>();
				brighten.Color = Color.white;
				brighten.Duration = 0.5f;
				Episode.TargetByName(brighten, "_target", "MonitorRenderer");
				return on;
			});
			// The camera a monitor room renders through, with its grain, static and glitch (off until shown).
			Host.RegisterPrefab(MonitorCamera, () => {
				GameObject camera = new GameObject("MonitorCamera");
				camera.AddComponent<Camera>();
				Host.SetField(camera.AddComponent<ImageEffectCamera>(), "_resolution", new Vector2(256f, 256f));
				camera.AddComponent<tk2dCamera>().enabled = false;
				camera.AddComponent<NoiseAndGrain>().enabled = false;
				camera.AddComponent<CameraFilterPack_TV_Vcr>().enabled = false;
				camera.AddComponent<CameraFilterPack_FX_Glitch1>().enabled = false;
				return camera;
			});
		}

		/// <summary>A monitor room prefab "Rooms/Monitor/Monitor_&lt;room&gt;": camera, image, label, its backdrop, maybe a flicker.</summary>
		public static void RegisterMonitorRoom(string room, Monitor.MonitorType type, bool flickers = false)
		{
			Host.RegisterPrefab("Rooms/Monitor/Monitor_" + room, () => {
				GameObject go = new GameObject("Monitor_" + room);
				Monitor.MonitorRoom monitorRoom = go.AddComponent<Monitor.MonitorRoom>();
				Host.SetField(monitorRoom, "_cameraPrefab", Resources.Load<GameObject>(MonitorCamera));
				Host.SetField(monitorRoom, "_monitorType", type);
				Child(go, "Image").AddComponent<tk2dSprite>();
				Text(go, "Label", new Vector3(0f, -1f, 0f));
				Child(go, "LabelBackdrop").AddComponent<tk2dSlicedSprite>();
				if (flickers)
				{
					SequenceGroup flicker = Episode.Root<SequenceGroup>(go, "Flicker");
					Host.SetField(flicker.GetComponent<ActionRoot>(), "_autoPlay", true);
					Child(flicker.gameObject, "Flicker").AddComponent<MainGame.Action.FlickerScreen>();
					Child(flicker.gameObject, "Hold").AddComponent<WaitForDuration>().Duration = 2f;
				}
				return go;
			});
		}

		/// <summary>A barcode room "BarcodeGame_&lt;n&gt;": its answer (the text it loads with), item and answer object.</summary>
		public static void RegisterBarcode(int number, string answer, string itemKey)
		{
			Host.RegisterLevel("BarcodeGame_" + number, () => {
				var barcode = Room<MiniGame.BarcodeGame.Barcode>("BarcodeGame_" + number);
				TextMeshPro answerText = Text(barcode.gameObject, "Answer", Vector3.zero);
				answerText.text = answer;
				Host.SetField(barcode, "_answerTextMesh", answerText);
				Host.SetField(barcode, "_itemKey", itemKey);
				Host.SetField(barcode, "_answerObject", Child(barcode.gameObject, "AnswerObject"));
			});
		}

		public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
		{
			GameObject child = StartScenes.Child(parent, name);
			child.transform.localPosition = localPosition;
			return child;
		}

		public static UiItem Button(GameObject parent, string name, Vector3 localPosition, float width = 1f, float height = 0.6f)
		{
			GameObject button = Child(parent, name, localPosition);
			button.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
			return new UiItem(button.AddComponent<tk2dUIItem>());
		}

		public static TextMeshPro Text(GameObject parent, string name, Vector3 localPosition)
		{
			return Child(parent, name, localPosition).AddComponent<TextMeshPro>();
		}

		public static T Room<T>(string name) where T : Component
		{
			T room = StartScenes.Room<T>(name);
			room.gameObject.layer = LayerMask.NameToLayer("UI");
			return room;
		}

		static UiItem Hint(GameObject parent)
		{
			UiItem hint = Button(parent, "Hint", new Vector3(5f, 2.8f, 0f));
			Child(hint.Tk2dUiItem.gameObject, "Disable").AddComponent<DisableGameObject>();
			return hint;
		}

		/// <summary>"MainGame_Ui": inventory and pause buttons, the inventory tutorial, the info line and its backdrop.</summary>
		static void BuildHud()
		{
			MainGameUi hud = Room<MainGameUi>("MainGame_Ui");
			GameObject go = hud.gameObject;
			Host.SetField(hud, "_inventoryButton", Button(go, "InventoryButton", new Vector3(-4.5f, 2.6f, 0f)));
			Host.SetField(hud, "_pauseButton", Button(go, "PauseButton", new Vector3(4.5f, 2.6f, 0f)));
			GameObject tutorial = Child(go, "InventoryTutorial", new Vector3(-4.5f, 1.8f, 0f));
			tutorial.SetActive(false);
			Host.SetField(hud, "_inventoryTutorialObject", tutorial);
			Host.SetField(hud, "_infoTextSprite", Child(go, "InfoBackdrop", new Vector3(0f, -2.6f, 0f)).AddComponent<tk2dSprite>());
			Host.SetField(hud, "_infoTextMesh", Text(go, "InfoText", new Vector3(0f, -2.6f, 0f)));
		}

		/// <summary>"MainGame_ItemCollected": item, texts, a screen-wide button, and the show (a ping-pong that
		/// waits shown and plays back out, then pops the screen).</summary>
		static void BuildItemCollected()
		{
			ItemCollectedUi ui = Room<ItemCollectedUi>("MainGame_ItemCollected");
			GameObject go = ui.gameObject;
			Host.SetField(ui, "_itemSprite", Child(go, "Item").AddComponent<tk2dSprite>());
			Host.SetField(ui, "_messageTextMesh", Text(go, "Message", new Vector3(0f, -1f, 0f)));
			Host.SetField(ui, "_titleTextMesh", Text(go, "Title", new Vector3(0f, 2f, 0f)));
			Host.SetField(ui, "_screenButton", Button(go, "Screen", Vector3.zero, 11f, 6f));
			GameObject show = Child(go, "Show");
			show.AddComponent<ActionRoot>();
			show.AddComponent<SequenceGroup>();
			PingPongGroup pingPong = Child(show, "Animation").AddComponent<PingPongGroup>();
			pingPong.MaxLoopCount = 2;
			Child(pingPong.gameObject, "Slide").AddComponent<WaitForDuration>().Duration = 0.3f;
			Child(show, "Pop").AddComponent<PopUi>();
			Host.SetField(ui, "_animationAction", pingPong);
		}

		/// <summary>"UnscrambleGame_Ui": back and hint, title and question, the tile row and the win foreground.</summary>
		static void BuildUnscramble()
		{
			var ui = Room<MiniGame.UnscrambleGame.UnscrambleGameUi>("UnscrambleGame_Ui");
			GameObject go = ui.gameObject;
			Host.SetField(ui, "_backButton", Button(go, "Back", new Vector3(-5f, 2.8f, 0f)));
			Host.SetField(ui, "_hintButton", Hint(go));
			Host.SetField(ui, "_titleTextMesh", Text(go, "Title", new Vector3(0f, 2.8f, 0f)));
			Host.SetField(ui, "_questionTextMesh", Text(go, "Question", new Vector3(0f, 1.5f, 0f)));
			GameObject tile = Child(Child(go, "Tiles"), "Tile");
			tile.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
			var tileUi = tile.AddComponent<MiniGame.UnscrambleGame.Tile>();
			Host.SetField(tileUi, "_textMesh", Text(tile, "Letter", Vector3.zero));
			Host.SetField(tileUi, "_correctAction", Episode.Root<SequenceGroup>(tile, "Correct").GetComponent<ActionRoot>());
			Host.SetField(ui, "_tilePrefab", tileUi);
			Host.SetField(ui, "_tileSpacing", 0.2f);
			GameObject foreground = Child(go, "Foreground");
			foreground.SetActive(false);
			Host.SetField(ui, "_foregroundObject", foreground);
		}

		/// <summary>"BarcodeGame_Ui": back and hint, the instruction, keys named by what they type and "Scan",
		/// the scan (started by the toggle, done 0.5 s later, looping) and the win animation.</summary>
		static void BuildBarcodeGame()
		{
			var ui = Room<MiniGame.BarcodeGame.BarcodeGameUi>("BarcodeGame_Ui");
			GameObject go = ui.gameObject;
			Host.SetField(ui, "_backButton", Button(go, "Back", new Vector3(-5f, 2.8f, 0f)));
			Host.SetField(ui, "_hintButton", Hint(go));
			Host.SetField(ui, "_instructionText", Text(go, "Instruction", new Vector3(0f, 2f, 0f)));
			Host.SetField(ui, "_barcodeContainer", Child(go, "Barcode"));
			var keys = new List<UiItem>();
			foreach (string key in new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "<", "Scan" })
				keys.Add(Button(go, key, new Vector3(-5f + keys.Count * 0.9f, -2.5f, 0f), 0.8f, 0.6f));
			Host.SetField(ui, "_keys", keys);
			SequenceGroup scan = Episode.Root<SequenceGroup>(go, "Scan");
			Host.SetField(scan.GetComponent<ActionRoot>(), "_autoPlay", true);
			scan.MaxLoopCount = 0;
			Host.SetField(ui, "_scanStartToggle", Child(scan.gameObject, "Start").AddComponent<ToggleEvent>());
			Child(scan.gameObject, "Scanning").AddComponent<WaitForDuration>().Duration = 0.5f;
			Host.SetField(ui, "_scanCompleteEvent", Child(scan.gameObject, "Complete").AddComponent<TriggerEvent>());
			Host.SetField(ui, "_winAction", Episode.Root<SequenceGroup>(go, "Win").GetComponent<ActionRoot>());
		}
	}
}
