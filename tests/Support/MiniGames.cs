/*
 * Builds the mini-games' rooms in code and opens them the way the game does, for mini-game tests.
 * The constructor empties the analytics events and adds tests/Data/MiniGames as a resource folder.
 * It then registers the shared header, keyboard and item-collected rooms plus two small prefabs,
 * and loads MiniGameScene for a frame, so each test starts in a scene holding a DefaultScene. Each
 * game's Register method adds that game's levels, and those must be registered before Open,
 * BarcodeItemTapped or LockedDoorTapped start the game. Those three build an object in the scene,
 * trigger it and run 0.3 s so the rooms can load; Tap, Swipe, Drag and TurnWheel then act through
 * the UI camera.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MainGame;
using MiniGame;
using MiniGame.BarcodeGame;
using MiniGame.DocumentGame;
using MiniGame.ExtraLettersGame;
using MiniGame.InaccuracyGame;
using MiniGame.UnscrambleGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// The mini-games' rooms as their scene files would hold them, what opens them (an inventory slot,
	/// a barcode item, a locked door), taps and drags through the UI camera. Texts: tests/Data/MiniGames.
	/// </summary>
	public abstract class MiniGameTest : GameTest
	{
		protected MiniGameTest()
		{
			// Resolved from Host.DataPath one level up, then into tests/Data/MiniGames.
			Host.AddResourceFolder(Path.Combine(Host.DataPath, "..", "tests", "Data", "MiniGames"));
			FlurryAnalytics.Events.Clear();
			Host.RegisterLevel("MiniGameScene", () => {
				new GameObject("Scene").AddComponent<DefaultScene>();
				LogSounds();
			});
			Host.RegisterPrefab("Rooms/MiniGame/MiniGame_Header", BuildHeader);
			Host.RegisterLevel("MiniGame_Keyboard", BuildKeyboard);
			Host.RegisterLevel("MainGame_ItemCollected", BuildItemCollected);
			// An empty object, used as the redaction game's cursor prefab.
			Host.RegisterPrefab("MiniGames/Empty", () => new GameObject("Empty"));
			// The redaction game's bar prefab: a sliced sprite plus an inactive Show slide.
			Host.RegisterPrefab("MiniGames/BlackBar", () => {
				GameObject bar = new GameObject("BlackBar");
				bar.AddComponent<tk2dSlicedSprite>();
				Slide(bar, "Show").gameObject.SetActive(false);
				return bar;
			});
			// The scene is loaded only after all registrations, and the frame step happens before
			// any test body runs.
			Application.LoadLevel("MiniGameScene");
			Host.Step(Frame);
		}

		protected static UiManager Ui { get { return SingletonBehavior<UiManager>.Instance; } }
		/// <summary>
		/// Uses as, so the result is null when the top object is another type or when there is
		/// none.
		/// </summary>
		protected static T Top<T>() where T : UiObject { return Ui.getTopObject() as T; }

		/// <summary>
		/// Every LogEvent entry with this name, not just the first, so tests can count repeats.
		/// </summary>
		protected static List<FlurryAnalytics.Event> Logged(AppText name)
		{
			return FlurryAnalytics.Events.FindAll(e => e.Kind == "LogEvent" && e.Name == name.ToString());
		}

		/// <summary>
		/// The expected message is fixed, so this check only fits tests whose reward item is the
		/// brass key.
		/// </summary>
		protected static void RewardShown()
		{
			Xunit.Assert.Equal("Brass key", Field<TextMeshPro>(Top<ItemCollectedUi>(), "_messageTextMesh").text);
		}

		/// <summary>
		/// Goes through the UI camera's ScreenCamera, whereas MenuTest reads the Camera component
		/// from getUiCamera().
		/// </summary>
		static Vector2 ScreenPoint(Vector3 world) { return Ui.getUiCamera().ScreenCamera.WorldToScreenPoint(world); }

		/// <summary>
		/// Aims at the collider's bounds centre when there is a collider, and otherwise at the
		/// pivot. Unlike MenuTest.Tap, it steps no extra frame afterwards.
		/// </summary>
		protected static void Tap(GameObject target)
		{
			Collider collider = target.GetComponent<Collider>();
			Host.Tap(ScreenPoint(collider != null ? collider.bounds.center : target.transform.position), Frame);
		}

		protected static void Tap(UiItem item) { Tap(item.Tk2dUiItem.gameObject); }

		/// <summary>A finger put down, moved in two steps and lifted, then the snap or swap let run.</summary>
		protected static void Swipe(Vector2 start, Vector2 end)
		{
			// Four frames: Began at start, Moved at the midpoint, Moved at end, Ended at end. From
			// (100, 200) to (100, 240) the midpoint is (100, 220). SetTouches is then called with
			// no touches before 0.6 s is run.
			Host.Touch(start, TouchPhase.Began); Host.Step(Frame);
			Host.Touch((start + end) / 2f, TouchPhase.Moved); Host.Step(Frame);
			Host.Touch(end, TouchPhase.Moved); Host.Step(Frame);
			Host.Touch(end, TouchPhase.Ended); Host.Step(Frame);
			Host.SetTouches();
			Host.Run(0.6f, Frame);
		}

		/// <summary>
		/// Uses both objects' pivots, not their collider centres.
		/// </summary>
		protected static void Drag(GameObject from, GameObject to) { Swipe(ScreenPoint(from.transform.position), ScreenPoint(to.transform.position)); }

		protected static void TurnWheel(Component menu)
		{
			// Swipes 40 pixels from the menu's screen position, e.g. from (320, 180) to (320,
			// 220), which is upward because Unity's screen y grows upward.
			Vector2 start = ScreenPoint(menu.transform.position);
			Swipe(start, start + new Vector2(0f, 40f));
		}


		// ---- Scene pieces ----

		protected static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
		{
			GameObject child = StartScenes.Child(parent, name);
			child.transform.localPosition = new Vector3(x, y, 0f);
			child.SetActive(active);
			return child;
		}

		/// <summary>
		/// A box collider of width by height (1 by 0.6 by default) and 0.2 deep, a UiItemHandler,
		/// and a tk2dUIItem wrapped in a new UiItem.
		/// </summary>
		protected static UiItem Button(GameObject parent, string name, float x, float y, float width = 1f, float height = 0.6f)
		{
			GameObject button = Child(parent, name, x, y);
			button.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
			button.AddComponent<UiItemHandler>();
			return new UiItem(button.AddComponent<tk2dUIItem>());
		}

		protected static TextMeshPro Text(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			TextMeshPro text = Child(parent, name, x, y).AddComponent<TextMeshPro>();
			text.fontSize = 4f;
			return text;
		}

		/// <summary>A ping-pong animation started by its own root, as scenes hold them.</summary>
		protected static PingPongGroup Slide(GameObject parent, string name)
		{
			GameObject slide = Child(parent, name);
			Host.SetField(slide.AddComponent<ActionRoot>(), "_destroyOnDone", false);
			return slide.AddComponent<PingPongGroup>();
		}

		/// <summary>An action root with a sequence of the given steps (a ToggleEvent, WaitForDuration or TriggerEvent each).</summary>
		static ActionRoot Sequence(GameObject parent, string name, bool autoPlay, int loops, params System.Type[] steps)
		{
			GameObject go = Child(parent, name);
			ActionRoot root = go.AddComponent<ActionRoot>();
			Host.SetField(root, "_autoPlay", autoPlay);
			Host.SetField(root, "_destroyOnDone", false);
			Host.SetField(go.AddComponent<SequenceGroup>(), "_maxLoopCount", loops);
			foreach (System.Type step in steps)
			{
				GameObject action = Child(go, step.Name);
				if (step == typeof(ToggleEvent)) action.AddComponent<ToggleEvent>();
				else if (step == typeof(TriggerEvent)) action.AddComponent<TriggerEvent>();
				else action.AddComponent<WaitForDuration>().Duration = 0.5f;
			}
			return root;
		}

		protected static T Room<T>(string name) where T : Component
		{
			T room = StartScenes.Room<T>(name);
			// Rooms are put on the UI layer, the layer the UI camera's taps are aimed at.
			room.gameObject.layer = LayerMask.NameToLayer("UI");
			return room;
		}

		static TextMeshPro ScrollText(Component ui, float y)
		{
			// A scroll area with a scrollbar at x 5.4 and a Content container; the text sits at x
			// -5 inside the content with a line length of 10. Any ui passed here must have both
			// _textMesh and _textScrollArea fields.
			tk2dUIScrollableArea scroll = Child(ui.gameObject, "Scroll").AddComponent<tk2dUIScrollableArea>();
			scroll.scrollBar = Child(scroll.gameObject, "ScrollBar", 5.4f, 0f).AddComponent<tk2dUIScrollbar>();
			scroll.contentContainer = Child(scroll.gameObject, "Content");
			TextMeshPro text = Text(scroll.contentContainer, "Text", -5f, y);
			text.lineLength = 10f;
			Host.SetField(ui, "_textMesh", text);
			Host.SetField(ui, "_textScrollArea", scroll);
			return text;
		}

		/// <summary>A game's hint button: its item, slide-away animation, disable action and cooldown display.</summary>
		static UiItem HintButton(GameObject parent, float x, float y)
		{
			UiItem item = Button(parent, "HintButton", x, y, 1.2f, 0.6f);
			GameObject button = item.Tk2dUiItem.gameObject;
			Slide(button, "Slide");
			// The Disable action targets the hint button's own GameObject.
			Child(button, "Disable").AddComponent<DisableGameObject>().Object = button;
			HintButton hint = button.AddComponent<HintButton>();
			Host.SetField(hint, "_button", item);
			tk2dSlicedSprite fill = Child(button, "Fill").AddComponent<tk2dSlicedSprite>();
			// The fill sprite starts at 120 by 60 and is stored as _fillSprite for the cooldown
			// display.
			fill.dimensions = new Vector2(120f, 60f);
			Host.SetField(hint, "_fillSprite", fill);
			Host.SetField(hint, "_background", Child(button, "Background").AddComponent<tk2dSprite>());
			Host.SetField(hint, "_textMesh", Text(button, "Label"));
			return item;
		}

		static GameObject BuildHeader()
		{
			// Returned as a prefab object, so the UI layer and the Room component are set here
			// directly instead of through Room<T>.
			GameObject header = new GameObject("MiniGame_Header");
			header.layer = LayerMask.NameToLayer("UI");
			header.AddComponent<Room>();
			HeaderUi ui = header.AddComponent<HeaderUi>();
			Host.SetField(ui, "_iconSprite", Child(header, "Icon", -4f, 2.9f).AddComponent<tk2dSprite>());
			Host.SetField(ui, "_titleTextMesh", Text(header, "Title", -3f, 3f));
			Host.SetField(ui, "_subtitleTextMesh", Text(header, "SubTitle", -3f, 2.6f));
			Host.SetField(ui, "_backButton", Button(header, "Back", -5f, 2.9f));
			return header;
		}

		static void BuildKeyboard()
		{
			KeyboardUi keyboard = Room<KeyboardUi>("MiniGame_Keyboard");
			GameObject keys = Child(keyboard.gameObject, "Keys");
			// 26 letter keys, ten per row, 0.9 apart from x -4.5, with rows 0.7 apart downward
			// from y -1.2. 'k' (i = 10) sits at (-4.5, -1.9) and 'z' (i = 25) at (0, -2.6).
			for (int i = 0; i < 26; i++)
				Button(keys, ((char)('a' + i)).ToString(), -4.5f + (i % 10) * 0.9f, -1.2f - (i / 10) * 0.7f, 0.8f);
			Host.SetField(keyboard, "_characterContainer", keys);
			Host.SetField(keyboard, "_deleteKey", Button(keyboard.gameObject, "Delete", 3.5f, -2.6f));
			Host.SetField(keyboard, "_closeKey", Button(keyboard.gameObject, "Close", 4.8f, -2.6f));
			// The keyboard slides up on open and back down on close, as often as it is used.
			PingPongGroup slide = Slide(keyboard.gameObject, "Slide");
			slide.MaxLoopCount = 0;
			MoveBy up = Child(slide.gameObject, "Up").AddComponent<MoveBy>();
			up.Target = keyboard.gameObject;
			// Moves the keyboard up by 3 units over 0.1 s.
			up.Offset = new Vector3(0f, 3f, 0f);
			up.Duration = 0.1f;
			Host.SetField(keyboard, "_pingPongAction", slide);
		}

		static void BuildItemCollected()
		{
			ItemCollectedUi ui = Room<ItemCollectedUi>("MainGame_ItemCollected");
			Host.SetField(ui, "_itemSprite", Child(ui.gameObject, "Icon").AddComponent<tk2dSprite>());
			Host.SetField(ui, "_messageTextMesh", Text(ui.gameObject, "Message"));
			Host.SetField(ui, "_titleTextMesh", Text(ui.gameObject, "Title", 0f, 1f));
			// The screen button is 10 by 6, so a tap anywhere on the room lands on it.
			Host.SetField(ui, "_screenButton", Button(ui.gameObject, "Screen", 0f, 0f, 10f, 6f));
			Host.SetField(ui, "_animationAction", Slide(ui.gameObject, "Animation"));
		}

		/// <summary>Opens the item's game from an inventory slot holding it (behind the UI) and lets the rooms load.</summary>
		protected static PlayerItem Open(string key)
		{
			PlayerItem item = new PlayerItem { Key = key, IsNew = true };
			// Set inside the builder passed to Host.Build and read after the following frame step.
			InventoryMenu.Item slot = null;
			Host.Build(() => {
				GameObject root = new GameObject("Slot");
				root.layer = LayerMask.NameToLayer("UI");
				// z = 500 places the slot behind the UI rooms.
				root.transform.position = new Vector3(0f, 0f, 500f);
				slot = root.AddComponent<InventoryMenu.Item>();
				Host.SetField(slot, "_button", Button(root, "Button", 0f, 0f));
				Host.SetField(slot, "_newIndicator", Child(root, "New"));
				Host.SetField(slot, "_itemSprite", Child(root, "Sprite").AddComponent<tk2dSprite>());
				Host.SetField(slot, "_itemBorder", Child(root, "Border").AddComponent<tk2dSprite>());
				Host.SetField(slot, "_grayscaleShader", Shader.Find("Grayscale"));
				Host.SetField(slot, "_lockSprite", Child(root, "Lock").AddComponent<tk2dSprite>());
			});
			// The slot is initialised with the item only after a frame has passed. Its button is
			// then tapped, and 0.3 s is run for the game's rooms to load.
			Host.Step(Frame);
			slot.init(item, null);
			Tap(Field<UiItem>(slot, "_button"));
			Host.Run(0.3f, Frame);
			return item;
		}

		// ---- The games' rooms ----

		protected static void RegisterRedaction()
		{
			Host.RegisterLevel("RedactionGame_Ui", () => {
				var ui = Room<MiniGame.RedactionGame.RedactionGameUi>("RedactionGame_Ui");
				GameObject go = ui.gameObject;
				ScrollText(ui, 2f);
				Host.SetField(ui, "_closeInputButton", Button(go, "CloseInput", -4.5f, -2.8f));
				Host.SetField(ui, "_hintButton", HintButton(go, 4.5f, -0.5f));
				Host.SetField(ui, "_hintTopAnchor", Child(go, "HintTop", 4.5f, 2.5f));
				// Both prefabs are loaded when the level is built, from the ones the constructor
				// registered.
				Host.SetField(ui, "_blackBarPrefab", Resources.Load<GameObject>("MiniGames/BlackBar"));
				Host.SetField(ui, "_cursorPrefab", Resources.Load<GameObject>("MiniGames/Empty"));
			});
		}

		/// <summary>The barcode screen, and barcode room n whose text holds the answer, won for the item.</summary>
		protected static void RegisterBarcode(int number, string answer, string itemKey)
		{
			Host.RegisterLevel("BarcodeGame_Ui", () => {
				var ui = Room<BarcodeGameUi>("BarcodeGame_Ui");
				GameObject go = ui.gameObject;
				Host.SetField(ui, "_backButton", Button(go, "Back", -5f, 2.8f));
				Host.SetField(ui, "_hintButton", HintButton(go, 4.5f, 2.8f));
				Host.SetField(ui, "_instructionText", Text(go, "Instruction", -3f, 2.8f));
				Host.SetField(ui, "_barcodeContainer", Child(go, "Barcode", 0f, 1f));
				var keys = new List<UiItem>();
				// Twelve keys in one row, 0.9 apart from x -5: '0' at -5, '9' at 3.1, '<' at 4 and
				// Scan at 4.9. Each key gets its own Label text and Sprite child.
				string[] names = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "<", "Scan" };
				for (int i = 0; i < names.Length; i++)
				{
					keys.Add(Button(go, names[i], -5f + i * 0.9f, -2f, 0.8f));
					Text(keys[i].Tk2dUiItem.gameObject, "Label").text = names[i];
					Child(keys[i].Tk2dUiItem.gameObject, "Sprite").AddComponent<tk2dSprite>();
				}
				Host.SetField(ui, "_keys", keys);
				// The scan waits for the "Scan" key, then reports; it loops, so a wrong scan can be retried.
				ActionRoot scan = Sequence(go, "Scan", true, 0, typeof(ToggleEvent), typeof(WaitForDuration), typeof(TriggerEvent));
				// The scan's toggle and trigger are found among its children and handed to the
				// screen.
				Host.SetField(ui, "_scanStartToggle", scan.GetComponentInChildren<ToggleEvent>());
				Host.SetField(ui, "_scanCompleteEvent", scan.GetComponentInChildren<TriggerEvent>());
				// Win is an empty, one-shot sequence that does not auto-play.
				Host.SetField(ui, "_winAction", Sequence(go, "Win", false, 1));
			});
			// The number picks the level name, so 3 gives BarcodeGame_3. The room's Digits text
			// holds the answer.
			Host.RegisterLevel("BarcodeGame_" + number, () => {
				var barcode = Room<Barcode>("BarcodeGame_" + number);
				TextMeshPro text = Text(barcode.gameObject, "Digits");
				text.text = answer;
				Host.SetField(barcode, "_answerTextMesh", text);
				Host.SetField(barcode, "_itemKey", itemKey);
				Host.SetField(barcode, "_answerObject", Child(barcode.gameObject, "Answer"));
			});
		}

		/// <summary>A barcode item of the episode, its tap event played as the player's tap on it would.</summary>
		protected static void BarcodeItemTapped(string itemKey)
		{
			BarcodeItem item = null;
			Host.Build(() => {
				item = new GameObject(itemKey).AddComponent<BarcodeItem>();
				Host.SetField(item, "_itemKey", itemKey);
				// OnTap is a one-shot sequence that does not auto-play and holds a single
				// TriggerEvent, which becomes the item's _onTapEvent.
				Host.SetField(item, "_onTapEvent", Sequence(item.gameObject, "OnTap", false, 1, typeof(TriggerEvent)).GetComponentInChildren<TriggerEvent>());
			});
			Host.Step(Frame);
			// The item holds only this one ActionRoot, so playing it plays that trigger.
			item.GetComponentInChildren<ActionRoot>().play();
			Host.Run(0.3f, Frame);
		}

		protected static void RegisterDocument(string documentKey)
		{
			Host.RegisterLevel("DocumentGame_Ui", () => {
				var ui = Room<DocumentGameUi>("DocumentGame_Ui");
				ScrollText(ui, 2f);
				Host.SetField(ui, "_commentaryButton", Button(ui.gameObject, "Commentary", 4.5f, -2.5f));
				Host.SetField(ui, "_instructionObject", Child(ui.gameObject, "Instruction", 3f, -2.5f));
			});
			Host.RegisterLevel("DocumentGame_" + documentKey, () => {
				var document = Room<DocumentUi>("DocumentGame_" + documentKey);
				Host.SetField(document, "_backgroundSprite", document.gameObject.AddComponent<tk2dSprite>());
				// The document's own collider is 8 by 12, much larger than the other pieces here.
				document.gameObject.AddComponent<BoxCollider>().size = new Vector3(8f, 12f, 0.1f);
			});
		}

		protected static void RegisterUnscramble()
		{
			Host.RegisterLevel("UnscrambleGame_Ui", () => {
				var ui = Room<UnscrambleGameUi>("UnscrambleGame_Ui");
				GameObject go = ui.gameObject;
				Host.SetField(ui, "_backButton", Button(go, "Back", -5f, 2.8f));
				Host.SetField(ui, "_hintButton", HintButton(go, 4.5f, 2.8f));
				Host.SetField(ui, "_titleTextMesh", Text(go, "Title", -3f, 2.8f));
				Host.SetField(ui, "_questionTextMesh", Text(go, "Question", -3f, 1.5f));
				// The tile prefab lives in a Tiles child at y -1, and its Correct action is an
				// empty one-shot sequence.
				GameObject tile = Child(Child(go, "Tiles", 0f, -1f), "Tile");
				tile.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
				Child(tile, "Sprite").AddComponent<tk2dSlicedSprite>();
				var component = tile.AddComponent<Tile>();
				Host.SetField(component, "_textMesh", Text(tile, "Letter"));
				Host.SetField(component, "_correctAction", Sequence(tile, "Correct", false, 1));
				Host.SetField(ui, "_tilePrefab", component);
				Host.SetField(ui, "_tileSpacing", 0.2f);
				// The foreground starts inactive.
				Host.SetField(ui, "_foregroundObject", Child(go, "Foreground", active: false));
			});
		}

		/// <summary>A locked door of the episode asking unscramble n; its show event played as the player's tap with the item would.</summary>
		protected static void LockedDoorTapped(int number)
		{
			LockedDoor door = null;
			// One step list shared by all three of the door's sequences, each holding a single
			// TriggerEvent.
			System.Type[] trigger = { typeof(TriggerEvent) };
			Host.Build(() => {
				door = new GameObject("WardDoor").AddComponent<LockedDoor>();
				GameObject go = door.gameObject;
				Host.SetField(door, "_leftDoor", Child(go, "Left"));
				Host.SetField(door, "_rightDoor", Child(go, "Right"));
				Host.SetField(door, "_lockedStateAction", Sequence(go, "Locked", false, 1, trigger));
				// GetComponentInChildren finds the Locked sequence's trigger because it is the
				// only one built so far, so this rename must come before the other two sequences
				// are built.
				door.GetComponentInChildren<TriggerEvent>().name = "OnTap";
				Host.SetField(door, "_unlockedStateAction", Sequence(go, "Unlocked", false, 1, trigger));
				Host.SetField(door, "_showUnscrambleEvent", Sequence(go, "ShowUnscramble", false, 1, trigger).GetComponentInChildren<TriggerEvent>());
				Host.SetField(door, "_hasItemSelector", Child(go, "HasItem").AddComponent<BinarySelector>());
				Host.SetField(door, "_unscrambleNumber", number);
			});
			Host.Step(Frame);
			// Found by name, because the door holds three ActionRoots.
			door.transform.Find("ShowUnscramble").GetComponent<ActionRoot>().play();
			Host.Run(0.3f, Frame);
		}

		protected static void RegisterExtraLetters()
		{
			Host.RegisterLevel("ExtraLettersGame_Ui", () => {
				var ui = Room<ExtraLettersGameUi>("ExtraLettersGame_Ui");
				ScrollText(ui, 2f);
				Host.SetField(ui, "_tilePrefab", Text(ui.gameObject, "TextTile").gameObject);
				UiItem close = Button(ui.gameObject, "CloseLetters", -4.5f, -2.8f);
				// The close button carries an auto-playing Fade sequence of a toggle and a
				// trigger, with a loop count of 0 like the barcode scan's.
				Sequence(close.Tk2dUiItem.gameObject, "Fade", true, 0, typeof(ToggleEvent), typeof(TriggerEvent));
				Host.SetField(ui, "_closeLettersMenuButton", close);
			});
			Host.RegisterLevel("ExtraLettersGame_LettersMenu", () => {
				var ui = Room<LettersMenuUi>("ExtraLettersGame_LettersMenu");
				GameObject go = ui.gameObject;
				Host.SetField(ui, "_hintButton", HintButton(go, 4.5f, 1.5f));
				Host.SetField(ui, "_foreground", Child(go, "Foreground"));
				Host.SetField(ui, "_tileSpacing", 0.2f);
				GameObject tile = Child(Child(go, "Tiles", 0f, -1f), "Tile");
				tile.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
				var buttonTile = tile.AddComponent<ButtonTile>();
				// The tile's _button is its own tk2dUIItem, added without the UiItemHandler that
				// Button adds.
				Host.SetField(buttonTile, "_button", new UiItem(tile.AddComponent<tk2dUIItem>()));
				Host.SetField(buttonTile, "_textMesh", Text(tile, "Letter"));
				Host.SetField(buttonTile, "_backgroundSprite", Child(tile, "Background").AddComponent<tk2dSlicedSprite>());
				Host.SetField(buttonTile, "_toggleStateAction", Child(tile, "Toggle").AddComponent<PingPongGroup>());
				Host.SetField(buttonTile, "_fadeOutAction", Sequence(tile, "FadeOut", false, 1));
				ActionRoot correct = Sequence(tile, "Correct", false, 1);
				// The Correct action moves the tile itself over 0.3 s.
				MoveTo move = Child(correct.gameObject, "Move").AddComponent<MoveTo>();
				move.Target = tile;
				move.Duration = 0.3f;
				Host.SetField(buttonTile, "_correctAction", correct);
				// Enter auto-plays once, running a 0.5 s wait and then a trigger, with the two
				// renamed InitDelay and OnEnterDone.
				ActionRoot enter = Sequence(tile, "Enter", true, 1, typeof(WaitForDuration), typeof(TriggerEvent));
				enter.GetComponentInChildren<WaitForDuration>().name = "InitDelay";
				enter.GetComponentInChildren<TriggerEvent>().name = "OnEnterDone";
				Host.SetField(buttonTile, "_onEnterAction", enter);
				Host.SetField(ui, "_tilePrefab", tile);
			});
		}

		protected static void RegisterInaccuracy()
		{
			Host.RegisterLevel("InaccuracyGame_Ui", () => {
				var ui = Room<InaccuracyGameUi>("InaccuracyGame_Ui");
				GameObject go = ui.gameObject;
				// The text is placed lower (y 1) than in the other scroll games (y 2).
				ScrollText(ui, 1f);
				Host.SetField(ui, "_scanObject", Sequence(go, "Scan", true, 0, typeof(ToggleEvent), typeof(WaitForDuration), typeof(TriggerEvent)).gameObject);
				Host.SetField(ui, "_foregroundObject", Child(go, "Foreground", active: false));
				Host.SetField(ui, "_analyzeButton", Button(go, "Analyze", 4.5f, -2.8f));
				UiItem close = Button(go, "Close", -4.5f, -2.8f);
				// The close button gets a MeshRenderer and starts inactive, and so does the hint
				// button below.
				close.Tk2dUiItem.gameObject.AddComponent<MeshRenderer>();
				close.Tk2dUiItem.gameObject.SetActive(false);
				Host.SetField(ui, "_closeButton", close);
				UiItem hint = HintButton(go, 4.5f, -1.5f);
				hint.Tk2dUiItem.gameObject.SetActive(false);
				Host.SetField(ui, "_hintButton", hint);
			});
			Host.RegisterLevel("InaccuracyGame_ChoiceMenu", () => {
				var menu = Room<ChoiceMenuUi>("InaccuracyGame_ChoiceMenu");
				GameObject go = menu.gameObject;
				// The choice menu's own collider is 3 by 1.3.
				go.AddComponent<BoxCollider>().size = new Vector3(3f, 1.3f, 0.2f);
				go.AddComponent<tk2dUIItem>(); // the wheel takes the touches on it, so the word under it is not pressed
				GameObject box = Child(go, "Box");
				var choiceBox = box.AddComponent<ChoiceBoxUi>();
				Host.SetField(choiceBox, "_choiceBoxSprite", Child(box, "Frame").AddComponent<tk2dSlicedSprite>());
				Host.SetField(choiceBox, "_answerBorderSprite", Child(box, "Border").AddComponent<tk2dSlicedSprite>());
				Host.SetField(choiceBox, "_answerBackgroundObject", Child(box, "Background"));
				Host.SetField(menu, "_choiceBox", choiceBox);
				TextMeshPro choice = Text(Child(go, "Choices"), "Choice");
				// The single Choice text is centre-anchored and has a ChoiceUi that refers back to
				// it.
				choice.anchor = AnchorPositions.Center;
				var choiceUi = choice.gameObject.AddComponent<ChoiceUi>();
				Host.SetField(choiceUi, "_textMesh", choice);
				Host.SetField(menu, "_choice", choiceUi);
			});
		}
	}
}
