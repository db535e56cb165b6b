/*
 * Drives whole game episodes end to end through the EpisodeTest base. Each test builds an Episode
 * with a setup callback that adds objects and scripted events, starts it, then presses UI items,
 * taps the screen and advances time. It checks the top of the UI stack, private fields read by
 * Field, the sounds in Played and, in the gate tests, the name of the action currently running.
 * Every test ends by asserting Errors() is empty, so a logged error fails it.
 */
using System.Collections.Generic;
using InventoryMenu;
using MainGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EpisodeHudTests : EpisodeTest
	{
		[Fact]
		public void InfoTextTypesTheMessageWithItsSoundShowsTheBackdropAndRestoresTheOldTextAfterASecond()
		{
			Episode episode = new Episode("Info", null);
			Start(episode);
			GameObject backdrop = Field<tk2dSprite>(Top<MainGameUi>(), "_infoTextSprite").gameObject;
			TextMeshPro info = episode.Scene.getInfoTextMesh();
			Assert.False(backdrop.activeSelf);

			bool done = false;
			// "It is locked." has 13 characters and types in: after 0.3 s between 1 and 12 show,
			// and by 1.0 s all 13. The text stays past 1.5 s and is cleared by 2.1 s, which hides
			// the backdrop and only then runs the callback.
			episode.Scene.setInfoText("It is locked.", () => done = true);
			Host.Run(0.3f, Frame);
			Assert.Equal("It is locked.", info.text);
			Assert.InRange(info.maxVisibleCharacters, 1, 12);
			Assert.True(backdrop.activeSelf);
			Assert.Contains("InfoText", Played);
			Host.Run(0.7f, Frame);
			Assert.Equal(13, info.maxVisibleCharacters);
			Host.Run(0.5f, Frame);
			Assert.Equal("It is locked.", info.text);
			Assert.False(done);
			Host.Run(0.6f, Frame);
			Assert.Equal(string.Empty, info.text);
			Assert.False(backdrop.activeSelf);
			Assert.True(done);
			Assert.Empty(Errors());
		}

		[Fact]
		public void PausePausesTheSceneWithItsMusicResumesOpensSettingsAndQuitsToTheMainMenuOnYes()
		{
			Episode episode = new Episode("Pause", null);
			Start(episode, 1f);
			MainGameUi hud = Top<MainGameUi>();
			// The tap sets the player moving, so the frozen z while paused and the growing z after
			// resume can be measured.
			TapScreen();
			Press(Item(hud, "_pauseButton"));
			PauseMenuUi pause = Top<PauseMenuUi>();
			Assert.NotNull(pause);
			Assert.True(episode.Scene.getIsPaused());
			// Pausing plays this music track, checked in Played.
			Assert.Contains("TwoSidesToEveryWall", Played);
			float z = episode.Player.transform.position.z;
			Host.Run(0.5f, Frame);
			// While paused, z stays the same to three decimals over half a second.
			Assert.Equal(z, episode.Player.transform.position.z, 3);

			Press(Item(pause, "_resumeButton"));
			Assert.Same(hud, Ui.getTopObject());
			Assert.False(episode.Scene.getIsPaused());
			Host.Run(0.5f, Frame);
			// After resume, the player covers more than 0.5 units in half a second.
			Assert.True(episode.Player.transform.position.z > z + 0.5f);

			Press(Item(hud, "_pauseButton"));
			pause = Top<PauseMenuUi>();
			Press(Item(pause, "_settingsButton"));
			var settings = Top<SettingsMenu.SettingsMenuUi>();
			Assert.NotNull(settings);
			Press(Item(settings.GetComponentInChildren<MainMenu.HeaderUi>(), "_backButton"));
			// Backing out of settings returns to the pause menu, with the scene still paused.
			Assert.Same(pause, Ui.getTopObject());
			Assert.True(episode.Scene.getIsPaused());

			Press(Item(pause, "_mainMenuButton"));
			Popup.ConfirmationUi popup = Top<Popup.ConfirmationUi>();
			Assert.Equal("Quit to the main menu?", Field<TextMeshPro>(popup, "_message").text);
			// No returns to the pause menu; a second try answered Yes, plus one more second, ends
			// in the MainMenu level.
			Press(Item(popup, "_noButton"));
			Assert.Same(pause, Ui.getTopObject());
			Press(Item(pause, "_mainMenuButton"));
			Press(Item(Top<Popup.ConfirmationUi>(), "_yesButton"), 1f);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Empty(Errors());
		}
	}

	public class EpisodeCutsceneTests : EpisodeTest
	{
		[Fact]
		public void CutsceneModeHidesThePlayerPushesTheOverlayWithSpeakerSubtitlesAndPopsItAfterTheTap()
		{
			GameObject poster = null;
			// The sequence has three steps: Play with a cutscene prefab, Line with a dialogue text
			// key, and Tap with a tap-prompt prefab.
			Episode episode = new Episode("Cutscene", e => {
				poster = e.Object("Poster", new Vector3(0f, 1f, 3f));
				poster.AddComponent<HideInCutscenes>();
				// The scene's own camera, which the tap prompt is placed through while the player is hidden.
				GameObject camera = e.Object("SceneCamera", new Vector3(0f, 1.5f, -6f));
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
				GameObject sequence = e.Event<CutsceneSequenceGroup>("Cutscene").gameObject;
				Host.SetField(Episode.Child(sequence, "Play").AddComponent<PlayCutscene>(), "_cutscenePrefab", Resources.Load<GameObject>(Cutscene));
				GameObject line = Episode.Child(sequence, "Line");
				line.AddComponent<ActionTextSelector>().TextKey = "Cutscene_Kole_1";
				line.AddComponent<PlayDialogue>();
				Host.SetField(Episode.Child(sequence, "Tap").AddComponent<MainGame.Action.WaitForCutsceneTap>(), "_triggerUiObjectPrefab", Resources.Load<GameObject>(MainGameRooms.TapPrompt));
			});
			Start(episode);
			CutsceneUi overlay = Top<CutsceneUi>();
			Assert.NotNull(overlay);
			Assert.True(SingletonBehavior<CutsceneManager>.Instance.getIsCutsceneSequenceEnabled());
			// Cutscene mode hides the player and the poster marked HideInCutscenes.
			Assert.False(episode.Player.gameObject.activeSelf);
			Assert.False(poster.activeSelf);

			Host.Run(1f, Frame);
			TextMeshPro line = Field<TextMeshPro>(overlay, "_dialogueTextMesh");
			// The dialogue shows a speaker prefix before the line; 1.2 s later it is cleared and
			// hidden while the overlay stays on top.
			Assert.Equal("Kole: We begin.", line.text);
			Assert.True(Field<GameObject>(overlay, "_dialogueObject").activeSelf);
			Host.Run(1.2f, Frame);
			Assert.Equal(string.Empty, line.text);
			Assert.False(Field<GameObject>(overlay, "_dialogueObject").activeSelf);
			Assert.Same(overlay, Ui.getTopObject());

			// Tapping the prompt's Button child ends the cutscene: the HUD is back on top and the
			// player is shown, while the poster is still reported inactive.
			Tap(overlay.GetComponentInChildren<MainGame.Action.WaitForTapUi>().transform.Find("Button").gameObject);
			Host.Run(0.2f, Frame);
			Assert.IsType<MainGameUi>(Ui.getTopObject());
			Assert.True(episode.Player.gameObject.activeSelf);
			Assert.False(poster.activeSelf);
			Assert.Empty(Errors());
		}
	}

	public class EpisodeSubtitleTests : EpisodeTest
	{
		[Fact]
		public void SubtitlesTurnedOffFromTheCutscenePauseMenuHideTheDialogueOnReturn()
		{
			Episode episode = new Episode("Subtitles", e => {
				GameObject sequence = e.Event<CutsceneSequenceGroup>("Cutscene").gameObject;
				// A 0.2 s wait comes before the dialogue line, yet the dialogue object is already
				// active when the checks begin.
				Episode.Child(sequence, "Wait").AddComponent<WaitForDuration>().Duration = 0.2f;
				GameObject line = Episode.Child(sequence, "Line");
				line.AddComponent<ActionTextSelector>().TextKey = "Cutscene_Kole_1";
				line.AddComponent<PlayDialogue>();
			});
			Start(episode);
			CutsceneUi overlay = Top<CutsceneUi>();
			GameObject dialogue = Field<GameObject>(overlay, "_dialogueObject");
			Assert.True(dialogue.activeSelf);

			Press(Item(overlay, "_pauseButton"));
			PauseMenuUi pause = Top<PauseMenuUi>();
			Press(Item(pause, "_settingsButton"));
			var settings = Top<SettingsMenu.SettingsMenuUi>();
			// The toggle sets the static CutsceneUi.SubtitlesOn, which applies to the overlay once
			// it is back on top.
			Press(Item(Field<SettingsMenu.BinaryToggle>(settings, "_subtitlesToggle"), "_offButton"));
			Assert.False(CutsceneUi.SubtitlesOn);
			Press(Item(settings.GetComponentInChildren<MainMenu.HeaderUi>(), "_backButton"));
			Press(Item(pause, "_resumeButton"));
			Assert.Same(overlay, Ui.getTopObject());
			// The dialogue text is kept while its object is hidden, so turning subtitles off hides
			// the line without clearing it.
			Assert.Equal("Kole: We begin.", Field<TextMeshPro>(overlay, "_dialogueTextMesh").text);
			Assert.False(dialogue.activeSelf);
			Assert.Empty(Errors());
		}
	}

	public class EpisodeInventoryTests : EpisodeTest
	{
		/// <summary>
		/// Sets the instruction to the first item key and gives each item its own GiveItem event,
		/// named "Give" plus the key; at least one item is needed, since items[0] is read when the
		/// setup runs.
		/// </summary>
		static Episode Collecting(params string[] items)
		{
			return new Episode("Inventory", e => {
				Host.SetField(e.Event<MainGame.Action.SetInventoryInstruction>("Instruction"), "_itemKey", items[0]);
				foreach (string item in items)
					Host.SetField(e.Event<MainGame.Action.GiveItem>("Give" + item), "_itemKey", item);
			});
		}

		/// <summary>
		/// Reads the private slot list; the tests read it again after each section switch.
		/// </summary>
		static List<Item> Slots(InventoryMenuUi inventory) { return Field<List<Item>>(inventory, "_items"); }

		static bool Marked(SectionButton tab) { return Field<tk2dBaseSprite>(tab, "_newIndicatorSprite").gameObject.activeSelf; }

		[Fact]
		public void InventoryShowsOwnedAndLockedSlotsMarksNewTabsLiftsTheFirstItemForTheTutorialAndOpensItsGame()
		{
			Episode episode = Collecting("ClinicianOffice", "GartelChronicle");
			Start(episode);
			// Two popups close in turn, and between them the HUD shows its inventory tutorial.
			ClosePopup();
			MainGameUi hud = Ui.getObject<MainGameUi>();
			Assert.True(Field<GameObject>(hud, "_inventoryTutorialObject").activeSelf);
			ClosePopup();

			Press(Item(hud, "_inventoryButton"));
			InventoryMenuUi inventory = Ui.getObject<InventoryMenuUi>();
			Assert.True(episode.Scene.getIsPaused());
			TutorialUi tutorial = Top<TutorialUi>();
			Assert.NotNull(tutorial);
			List<Item> slots = Slots(inventory);
			// The information section has 18 slots.
			Assert.Equal(18, slots.Count);
			// For the tutorial, the first slot sits one unit in front of the tutorial overlay in
			// z; once the tutorial is gone it returns to the inventory's z.
			Assert.Equal(tutorial.transform.position.z - 1f, slots[0].transform.position.z, 3);
			Assert.True(slots[0].IsActive);
			Assert.True(slots[0].NewIndicator.activeSelf);
			Assert.Equal("ClinicianOffice", Field<string>(Field<tk2dSprite>(slots[0], "_itemSprite"), "_spriteName"));
			Assert.False(Field<tk2dSprite>(slots[0], "_lockSprite").gameObject.activeSelf);
			Assert.False(slots[1].IsActive);
			// A slot not owned keeps its item sprite, but at half alpha with the Grayscale shader
			// and the lock sprite shown.
			tk2dSprite locked = Field<tk2dSprite>(slots[1], "_itemSprite");
			Assert.Equal("SeraKarute", Field<string>(locked, "_spriteName"));
			Assert.Equal(0.5f, locked.color.a);
			Assert.Equal("Grayscale", locked.GetComponent<Renderer>().material.shader.name);
			Assert.True(Field<tk2dSprite>(slots[1], "_lockSprite").gameObject.activeSelf);
			SectionButton[] tabs = inventory.GetComponentsInChildren<SectionButton>();
			Assert.True(Marked(tabs[0]));
			Assert.True(Marked(tabs[1]));
			InventoryInstruction instruction = inventory.GetComponentInChildren<InventoryInstruction>();
			Assert.Equal("Open the office file.", Field<TextMeshPro>(instruction, "_textMesh").text);

			// Opening the owned item's document game marks the item complete. Going back removes
			// the tutorial and clears the new marks on the slot and its tab, while the chronicle
			// tab stays marked. It also hides the instruction and clears
			// InventoryInstruction.ItemKey.
			Press(Item(slots[0], "_button"), 0.3f);
			var document = Ui.getObject<MiniGame.DocumentGame.DocumentGameUi>();
			Assert.NotNull(document);
			Assert.True(Status.getItem("ClinicianOffice").DidComplete);
			Press(Item(Top<MiniGame.HeaderUi>(), "_backButton"));
			Assert.Same(inventory, Ui.getTopObject());
			Assert.True(tutorial == null);
			Assert.Equal(inventory.transform.position.z, slots[0].transform.position.z, 3);
			Assert.False(slots[0].NewIndicator.activeSelf);
			Assert.False(Marked(tabs[0]));
			Assert.True(Marked(tabs[1]));
			Assert.False(instruction.gameObject.activeSelf);
			Assert.Null(InventoryInstruction.ItemKey);

			Played.Clear();
			// A locked slot plays LockedItem and opens nothing.
			Press(Item(slots[1], "_button"));
			Assert.Contains("LockedItem", Played);
			Assert.Same(inventory, Ui.getTopObject());

			Press(Item(inventory, "_chroniclesButton"));
			slots = Slots(inventory);
			// The chronicles section has 10 slots and shows the family tree button.
			Assert.Equal(10, slots.Count);
			Assert.True(slots[0].IsActive);
			Assert.Equal("GartelChronicle", Field<string>(Field<tk2dSprite>(slots[0], "_itemSprite"), "_spriteName"));
			Assert.True(Item(inventory, "_familyTreeButton").Tk2dUiItem.gameObject.activeSelf);

			Press(Item(inventory, "_backButton"));
			Assert.Same(hud, Ui.getTopObject());
			Assert.False(episode.Scene.getIsPaused());
			Assert.Empty(Errors());
		}

		[Fact]
		public void TheSlotGridIsCentredOnTheContainerInBothSectionsAfterSwitching()
		{
			Start(Collecting("ClinicianOffice"));
			ClosePopup();
			Press(Item(Top<MainGameUi>(), "_inventoryButton"));
			InventoryMenuUi inventory = Ui.getObject<InventoryMenuUi>();
			// Expected grid centres: 0.3 below the inventory for information, and 0.7 further down
			// for chronicles; switching back restores the first centre.
			Vector3 start = inventory.transform.position + new Vector3(0f, -0.3f, 0f);
			AssertCentredAt(start, inventory);
			Press(Item(inventory, "_chroniclesButton"));
			AssertCentredAt(start + new Vector3(0f, -0.7f, 0f), inventory);
			Press(Item(inventory, "_informationButton"));
			AssertCentredAt(start, inventory);
			Assert.Empty(Errors());
		}

		static void AssertCentredAt(Vector3 centre, InventoryMenuUi inventory)
		{
			// Averages the slot positions and compares x and y to three decimals; z is not
			// checked. An empty container divides by zero and gives NaN, which fails the
			// comparison.
			Vector3 sum = Vector3.zero;
			foreach (Transform slot in inventory.ItemContainer.transform)
				sum += slot.position;
			sum /= inventory.ItemContainer.transform.childCount;
			Assert.Equal(centre.x, sum.x, 3);
			Assert.Equal(centre.y, sum.y, 3);
		}
	}

	public class EpisodeGateTests : EpisodeTest
	{
		/// <summary>
		/// Adds an event of type T by name and, when a field name is given, sets that private field
		/// to value, which may be null.
		/// </summary>
		static T Gate<T>(Episode e, string name, string field = null, object value = null) where T : ActionBehavior
		{
			T gate = e.Event<T>(name);
			if (field != null) Host.SetField(gate, field, value);
			return gate;
		}

		static string Current(Episode episode) { return episode.Events.CurrentAction.name; }

		/// <summary>Opens the inventory section's first slot, its document, and goes back to the HUD.</summary>
		static void ReadFirstSlot(bool chronicles)
		{
			Press(Item(Ui.getObject<MainGameUi>(), "_inventoryButton"));
			InventoryMenuUi inventory = Ui.getObject<InventoryMenuUi>();
			if (chronicles) Press(Item(inventory, "_chroniclesButton"));
			Press(Item(Field<List<Item>>(inventory, "_items")[0], "_button"), 0.3f);
			Press(Item(Top<MiniGame.HeaderUi>(), "_backButton"));
			Press(Item(inventory, "_backButton"));
		}

		[Fact]
		public void ScriptGatesWaitForTheCollectionTheTappedItemTheGivenItemAndTheReading()
		{
			TapItem badge = null;
			Episode episode = new Episode("Gates", e => {
				// The script runs in order: Count sets one pending collectable and Give hands over
				// the office item, then each Wait gate holds until its condition is met.
				badge = e.TapItem<CollectibleItem>("GartelChronicle", new Vector3(0f, 0f, 2f));
				Gate<MainGame.Action.SetCollectionCount>(e, "Count", "_count", 1);
				Gate<MainGame.Action.GiveItem>(e, "Give", "_itemKey", "ClinicianOffice");
				Gate<MainGame.Action.WaitForCollection>(e, "Collection");
				Gate<MainGame.Action.WaitForTapItem>(e, "TapItem", "_item", badge);
				Gate<MainGame.Action.WaitForGetItem>(e, "GetItem", "_itemKey", "GartelChronicle");
				Gate<MainGame.Action.WaitForItemDone>(e, "ItemDone", "_itemKey", "ClinicianOffice");
				Gate<MainGame.Action.WaitForViewAllInformation>(e, "ViewAll");
				Gate<MainGame.Action.WaitForViewChronicle>(e, "ViewChronicle");
				Gate<MainGame.Action.WaitForGameDone>(e, "GameDone");
			});
			Start(episode);
			Assert.Equal("Give", Current(episode));
			// Give is holding on its item-collected popup with one collectable pending; closing
			// the popup takes the count to 0 and moves the script through Collection to TapItem.
			Assert.Equal(1, MainGame.Action.WaitForCollection.CollectableCount);
			CloseItemCollected();
			Assert.Equal(0, MainGame.Action.WaitForCollection.CollectableCount);
			Assert.Equal("TapItem", Current(episode));

			// Tapping the badge's prompt and waiting half a second passes TapItem; GetItem then
			// holds until the collected-chronicle popup closes.
			TapPrompt();
			Host.Run(0.5f, Frame);
			Assert.Equal("GetItem", Current(episode));
			CloseItemCollected();
			Assert.Equal("ItemDone", Current(episode));

			// Reading the office document passes both ItemDone and ViewAll and stops at
			// ViewChronicle; reading the chronicle passes the last gates and finishes the script.
			ReadFirstSlot(false);
			Assert.Equal("ViewChronicle", Current(episode));
			ReadFirstSlot(true);
			Assert.True(episode.Events.IsDone);
			Assert.Empty(Errors());
		}

		[Fact]
		public void PlayerIsStoppedAndGamesCountUpTheCollectionAndHoldTheGameGateWhileNegativeCountsAndUnknownItemsPassAtOnce()
		{
			Episode episode = new Episode("Counts", e => {
				// Wait 1 s, then Idle: the walk started by the tap is stopped. A count of -3, an
				// empty item key and an item not yet owned are all expected to pass without
				// holding.
				e.Event<WaitForDuration>("Wait").Duration = 1f;
				Gate<MainGame.Action.MakePlayerIdle>(e, "Idle");
				Gate<MainGame.Action.SetCollectionCount>(e, "Count", "_count", -3);
				Gate<MainGame.Action.WaitForCollection>(e, "Collection");
				Gate<MainGame.Action.WaitForItemDone>(e, "NoKey", "_itemKey", "");
				Gate<MainGame.Action.WaitForItemDone>(e, "Unknown", "_itemKey", "SeraKarute");
				Gate<MainGame.Action.GiveItem>(e, "Give", "_itemKey", "SeraKarute");
				Gate<MainGame.Action.WaitForGameDone>(e, "GameDone");
			});
			Start(episode);
			TapScreen();
			Assert.Equal(PlayerState.Walk, episode.Player.getState());
			Host.Run(1f, Frame);
			Assert.Equal(PlayerState.Idle, episode.Player.getState());
			Assert.Equal("Give", Current(episode));
			// After SeraKarute is given, the count reads 1 and stays 1 once the popup closes,
			// unlike the gate test above, where closing took it to 0; GameDone then holds.
			Assert.Equal(1, MainGame.Action.WaitForCollection.CollectableCount);
			CloseItemCollected();
			Assert.Equal(1, MainGame.Action.WaitForCollection.CollectableCount);
			Host.Run(1f, Frame);
			Assert.Equal("GameDone", Current(episode));
			Assert.Empty(Errors());
		}
	}

	public class EpisodeEndTests : EpisodeTest
	{
		[Fact]
		public void CreditsGiveTheLastChronicleThenRollWithoutTheirHeaderThenShowTheChronicleAndLeaveForTheMainMenu()
		{
			Application.LoadLevel("GameCredits");
			LogSounds();
			// Credits timeline as asserted: at 1.5 s, cutscene mode and the chronicle popup with
			// GainChronicle; by 8.5 s, the credits screen without its header, with the chronicle
			// complete and no longer new; by 29.5 s, the chronicle document; back then reaches
			// MainMenu after 1 s.
			Host.Run(1.5f, Frame);
			Assert.True(SingletonBehavior<CutsceneManager>.Instance.getIsCutsceneSequenceEnabled());
			ItemCollectedUi popup = Top<ItemCollectedUi>();
			Assert.Equal("Kole chronicle", Field<TextMeshPro>(popup, "_messageTextMesh").text);
			Assert.Equal("Chronicle collected", Field<TextMeshPro>(popup, "_titleTextMesh").text);
			Assert.Contains("GainChronicle", Played);

			Host.Run(7f, Frame);
			var credits = Top<CreditsScreen.CreditsScreenUi>();
			Assert.NotNull(credits);
			Assert.False(credits.GetComponentInChildren<MainMenu.HeaderUi>(true).gameObject.activeSelf);
			Assert.True(Item(Ui.getObject<GameCredits.GameCreditsUi>(), "_closeButton").IsEnabled);
			PlayerItem kole = PlayerStatus.GetGlobalChronicles().Find(i => i.Key == "KoleChronicle");
			Assert.True(kole.DidComplete);
			Assert.False(kole.IsNew);
			Assert.Contains("InnocencesEnd", Played);

			Host.Run(21f, Frame);
			var chronicle = Ui.getObject<MiniGame.DocumentGame.DocumentGameUi>();
			Assert.Equal("Kole remembers.", Field<TextMeshPro>(chronicle, "_textMesh").text);
			Press(Item(Top<MiniGame.HeaderUi>(), "_backButton"), 1f);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Empty(Errors());
		}
	}

	public class EpisodeButtonTests : EpisodeTest
	{
		static Vector2 At(UiItem item)
		{
			// Screen point of the button's collider centre through the UI camera, used to place
			// raw touches.
			return Ui.getUiCamera().ScreenCamera.WorldToScreenPoint(item.Tk2dUiItem.GetComponent<Collider>().bounds.center);
		}

		/// <summary>
		/// First tk2dSprite under the item, inactive ones included.
		/// </summary>
		static Color SpriteColor(UiItem item) { return item.Tk2dUiItem.GetComponentInChildren<tk2dSprite>(true).color; }

		static void AssertColor(Color expected, Color actual)
		{
			// Each channel is compared to three decimals, so tweened float colours can match.
			Assert.Equal(expected.r, actual.r, 3);
			Assert.Equal(expected.g, actual.g, 3);
			Assert.Equal(expected.b, actual.b, 3);
			Assert.Equal(expected.a, actual.a, 3);
		}

		[Fact]
		public void ButtonsDimWhilePressedAndRestoreWithAClickSoundTheAnimatedOnesByATween()
		{
			// Dimmed is the normal colour with r, g and b halved: 0.8, 0.6 and 0.4 become 0.4, 0.3
			// and 0.2.
			Color normal = new Color(0.8f, 0.6f, 0.4f, 1f), dimmed = new Color(0.4f, 0.3f, 0.2f, 1f);
			Start(new Episode("Buttons", null));
			Press(Item(Top<MainGameUi>(), "_pauseButton"));
			PauseMenuUi pause = Top<PauseMenuUi>();
			UiItem resume = Item(pause, "_resumeButton"), settings = Item(pause, "_settingsButton");
			TextMeshPro label = settings.Tk2dUiItem.GetComponentInChildren<TextMeshPro>();

			// A plain button dims on touch-down within one frame, and its label turns mid grey;
			// releasing over it restores both within 0.2 s and plays ButtonClick.
			Host.Touch(At(settings), TouchPhase.Began);
			Host.Step(Frame);
			AssertColor(dimmed, SpriteColor(settings));
			AssertColor(new Color(0.5f, 0.5f, 0.5f, 1f), label.color);
			Played.Clear();
			Host.Touch(At(settings), TouchPhase.Ended);
			Host.Step(Frame);
			Host.Run(0.2f, Frame);
			AssertColor(normal, SpriteColor(settings));
			AssertColor(Color.white, label.color);
			Assert.Contains("ButtonClick", Played);
			Press(Item(Top<SettingsMenu.SettingsMenuUi>().GetComponentInChildren<MainMenu.HeaderUi>(), "_backButton"));

			// The resume button tweens instead: 0.1 s in, red lies strictly between the two
			// values, and by 0.3 s it is fully dimmed.
			Host.Touch(At(resume), TouchPhase.Began);
			Host.Step(Frame);
			Host.Run(0.1f, Frame);
			Assert.InRange(SpriteColor(resume).r, 0.41f, 0.79f);
			Host.Run(0.2f, Frame);
			AssertColor(dimmed, SpriteColor(resume));
			Played.Clear();
			// Releasing far from the button restores its colour without a click, and the pause
			// menu stays on top because resume never ran.
			Host.Touch(new Vector2(10f, 10f), TouchPhase.Ended);
			Host.Step(Frame);
			Host.Run(0.3f, Frame);
			AssertColor(normal, SpriteColor(resume));
			Assert.DoesNotContain("ButtonClick", Played);
			Assert.Same(pause, Ui.getTopObject());
			Assert.Empty(Errors());
		}
	}

	public class EpisodeStartUpTests : EpisodeTest
	{
		/// <summary>
		/// Native setter for the version name, declared here for this class's own use.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("shared")] static extern void Stub_SetVersionName(string name);

		/// <summary>
		/// Sets the version name back to 1.0 after the test's debug name, before the base class
		/// cleans up.
		/// </summary>
		public override void Dispose()
		{
			Stub_SetVersionName("1.0");
			base.Dispose();
		}

		[Fact]
		public void StartUpReportsCrashesHidesTheKeyboardFieldSetsEnglishStartsAnalyticsLogsCutscenesAndTheDebugMenuGivesEveryItem()
		{
			// A new process: its first scene starts the game manager, which runs the hooks.
			NewProcess();
			Stub_SetVersionName("1.0d");
			// Each hook's result is reset first so the checks below show that start-up set it:
			// crash reporting off, keyboard input shown, saved locale set to fr.
			CrashlyticsManager.IsStarted = false;
			TouchScreenKeyboard.hideInput = false;
			PlayerPrefs.SetString(TextManager.DefaultLocaleKey, "fr");
			Start(new Episode("Debug", e => Host.SetField(e.Event<PlayCutscene>("Intro"), "_cutscenePrefab", Resources.Load<GameObject>(Cutscene))), 1.5f);
			Assert.True(CrashlyticsManager.IsStarted);
			Assert.True(TouchScreenKeyboard.hideInput);
			Assert.Equal("en", PlayerPrefs.GetString(TextManager.DefaultLocaleKey));
			// Analytics starts a session under the debug key name and logs a cutscene view whose
			// parameters include the Cutscene name.
			Assert.Contains(FlurryAnalytics.Events, e => e.Kind == "StartSession" && e.Name == "FLURRY_DEBUG_API_KEY");
			Assert.Contains(FlurryAnalytics.Events, e => e.Kind == "LogEvent" && e.Name == AppText.Analytics_Cutscene_View.ToString() && e.Parameters.ContainsValue("Cutscene"));

			// Five touches beginning together at separate positions, held for one frame and then
			// lifted, are expected to open the debug menu.
			var fingers = new UnityEngine.Touch[5];
			for (int i = 0; i < 5; i++)
				fingers[i] = new UnityEngine.Touch { fingerId = i, position = new Vector2(100f + 50f * i, 100f), phase = TouchPhase.Began };
			Host.SetTouches(fingers);
			Host.Step(Frame);
			Host.SetTouches();
			Host.Run(0.2f, Frame);
			DebugMenuUi menu = Top<DebugMenuUi>();
			TextMeshPro entry = System.Array.Find(menu.GetComponentsInChildren<TextMeshPro>(), t => t.text == "Get All Items");
			Press(new UiItem(entry.GetComponentInParent<tk2dUIItem>()));
			// Get All Items yields 28 items across both lists, which matches the 18 information
			// and 10 chronicle slots counted in the inventory test.
			Assert.Equal(28, Status.getInformationItems().Count + Status.getChronicleItems().Count);
			Assert.Null(InventoryMenuUi.ForcedOpenItemKey);
			Assert.Empty(Errors());
		}
	}
}
