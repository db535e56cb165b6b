/*
 * Gameplay tests for the main game. Each builds a small episode in code through Episode's builder
 * callback (events, tap items, doors, rails, monitors) and starts it. They drive the player with
 * simulated taps, drags and time, then check the player, the UI stack, PlayerStatus, stored
 * progress and the sound names collected in Played. Timings in the asserts add up along each test,
 * so changing one Host.Run shifts every check after it.
 */
using System.Collections.Generic;
using MainGame;
using MainGame.Action;
using Shared;
using Shared.Action;
using UnityEngine;
using Xunit;
using WaitForDuration = Shared.Action.WaitForDuration;

namespace Tests
{
	public class MainGameEpisodeTests : MainGameTest
	{
		/// <summary>
		/// Adds a SetText event that writes the given text to the object named InfoText.
		/// </summary>
		static SetText Say(Episode e, string name, string text)
		{
			SetText say = e.Event<SetText>(name);
			say.Text = text;
			Episode.TargetByName(say, "_textMesh", "InfoText");
			return say;
		}

		/// <summary>
		/// Fields alternate field name and value, so the array needs an even length.
		/// </summary>
		static void Set(Object target, params object[] fields)
		{
			for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
		}

		/// <summary>
		/// The collectables WaitForCollection still counts, read at the moment of the assert.
		/// </summary>
		static int Count { get { return WaitForCollection.CollectableCount; } }

		/// <summary>
		/// Starting an episode pushes the MainGameUi whose info text mesh is shared by the scene
		/// and the event root. The SetText event fills it, and the music is played.
		/// </summary>
		[Fact]
		public void EpisodeStartPushesTheHudPlaysItsMusicAndStartsTheSceneEvents()
		{
			Episode episode = new Episode("Intro", e => Say(e, "Greeting", "Find the file."));
			Start(episode);
			MainGameUi hud = Assert.IsType<MainGameUi>(Ui.getTopObject());
			TMPro.TextMeshPro infoText = Field<TMPro.TextMeshPro>(hud, "_infoTextMesh");
			Assert.Same(infoText, episode.Scene.getInfoTextMesh());
			Assert.Same(infoText, episode.Events.getRoot().getObject("InfoText"));
			Assert.Equal("Find the file.", infoText.text);
			Assert.Equal(new[] { "TheInquisitorsQuestion" }, Played.FindAll(name => name == "TheInquisitorsQuestion"));

			// After a second Start, Played holds exactly one entry of the track.
			Start(episode);
			Assert.Single(Played, name => name == "TheInquisitorsQuestion");
			Assert.Empty(Errors());
		}

		[Fact]
		public void ResumingSkipsToTheSavePointPlacesThePlayerAndRestoresItemsTapItemsDoorsAndFlags()
		{
			// Progress is written under Episode1 before the episode starts. The save point name is
			// the episode name and the save point name joined by an underscore: Resume and Hall
			// give Resume_Hall.
			LocalStorage storage = new LocalStorage("Episode1");
			storage.setString(AppText.Key_SavePointName, "Resume_Hall");
			storage.setString(AppText.Key_Items, XmlTool.Serialize(new List<PlayerItem> {
				new PlayerItem { Key = "Badge" }, new PlayerItem { Key = "Note" }, new PlayerItem { Key = "Keycard", DidComplete = true } }));
			storage.setString(AppText.Key_CollectedTapItems, XmlTool.Serialize(new List<string> { "Badge" }));
			storage.setString(AppText.Key_UnlockedDoors, XmlTool.Serialize(new List<string> { "VaultDoor" }));
			storage.setBool(AppText.Key_DidBreakRail, true);
			storage.save();

			Episode episode = new Episode("Resume", e => {
				e.TapItem<CollectibleItem>("Badge", new Vector3(3f, 0f, 0f));
				e.Door("VaultDoor", new Vector3(0f, 0f, 9f), 7);
				Say(e, "Intro", "You arrive.");
				SavePoint(e, "Hall", new Vector3(0f, 0f, 6f), true);
				Say(e, "Back", "Back in the hall.");
			});
			// Events before the save point are skipped: Intro is gone and the text is the one set
			// after the save.
			Start(episode);
			Assert.Equal("Back in the hall.", episode.Scene.getInfoTextMesh().text);
			Assert.Null(episode.Events.transform.Find("Intro"));
			// With useTransform true the player is placed at the save point's position, z 6.
			Assert.Equal(new Vector3(0f, 0f, 6f), episode.Player.transform.position);
			// The Badge tap item was stored as collected, so its scene object is gone.
			Assert.True(GameObject.Find("Item_Badge") == null);
			Assert.NotNull(PlayerStatus.Instance.getItem("Note"));
			Assert.True(PlayerStatus.Instance.getItem("Keycard").DidComplete);
			Assert.True(PlayerStatus.Instance.DidBreakRail);
			Assert.Equal(1, Count);

			// Walking forward reaches VaultDoor, which was restored as unlocked and opens: its
			// left half ends at x -2.25.
			episode.Player.transform.forward = Vector3.forward;
			episode.Player.makeWalk();
			Host.Run(1.5f, Frame);
			Assert.Equal(-2.25f, GameObject.Find("VaultDoor/LeftDoor").transform.position.x, 2);
			Assert.Empty(Errors());
		}

		/// <summary>
		/// Adds a SaveProgress event named "Save" plus the name, placed at position and facing +x.
		/// </summary>
		static SaveProgress SavePoint(Episode e, string name, Vector3 position, bool useTransform)
		{
			SaveProgress save = e.Event<SaveProgress>("Save" + name);
			save.transform.position = position;
			save.transform.forward = Vector3.right;
			Set(save, "_savePointName", name, "_shouldUseTransform", useTransform);
			return save;
		}

		/// <summary>
		/// The status changes below happen before the save point, which sits behind a 0.5 s wait.
		/// The save then writes them under Episode1 and the chronicle to the global key, and a
		/// fresh run reads both back.
		/// </summary>
		[Fact]
		public void SavePointWritesTheEpisodeAndChroniclesThatANewRunReadsBackAndClearProgressWipesTheEpisode()
		{
			Episode episode = new Episode("Save", e => {
				e.Event<WaitForDuration>("Wait").Duration = 0.5f;
				SavePoint(e, "Hall", Vector3.zero, false);
			});
			Start(episode, 0.2f);
			PlayerStatus status = PlayerStatus.Instance;
			status.addInventoryItem("Badge");
			status.addInventoryItem("KoleChronicle");
			status.collectTapItem("Badge");
			status.unlockDoor("VaultDoor");
			status.DidBreakRail = true;
			Host.Run(1f, Frame);
			// Episode Save with save point Hall gives the stored name Save_Hall.
			Assert.Equal("Save_Hall", PlayerStatus.GetSavePointName("Episode1"));
			Assert.Contains("key=\"KoleChronicle\" isNew=\"false\"", PlayerPrefs.GetString("_GlobalChronicles"));
			// Saving again at the current save point keeps its name as it was.
			status.saveProgress();
			Host.Run(0.5f, Frame);
			Assert.Equal("Save_Hall", PlayerStatus.GetSavePointName("Episode1"));

			// A new run of the game over the same PlayerPrefs file.
			NewWorld();
			MainGameRooms.Register();
			// An episode with no builder is enough to load the stored progress.
			Start(new Episode("Save", null));
			status = PlayerStatus.Instance;
			Assert.NotNull(status.getItem("Badge"));
			Assert.NotNull(status.getItem("KoleChronicle"));
			Assert.True(status.getDidCollectTapItem("Badge") && status.getIsDoorUnlocked("VaultDoor") && status.DidBreakRail);
			Assert.Equal("KoleChronicle", Assert.Single(PlayerStatus.GetGlobalChronicles()).Key);

			// Clearing Episode1 empties its save point name and items; the global chronicles stay.
			PlayerStatus.ClearProgress("Episode1");
			Assert.Equal("", PlayerStatus.GetSavePointName("Episode1"));
			Assert.Equal("", new LocalStorage("Episode1").getString(AppText.Key_Items));
			Assert.Single(PlayerStatus.GetGlobalChronicles());
			Assert.Empty(Errors());
		}

		static int AnimatorState(Player player)
		{
			// Reads the PlayerState parameter from the animator's parameter table.
			return (int)Field<Dictionary<string, object>>(Field<Animator>(player, "_animator"), "m_Parameters")["PlayerState"];
		}

		/// <summary>Lifts the foot off the ground and sets it down again (as the walk animation does).</summary>
		static void Step(Episode episode)
		{
			// Cleared first so the caller sees only the sounds of this one step.
			Played.Clear();
			episode.Foot.transform.localPosition = new Vector3(0f, 0.3f, 0f);
			Host.Step(Frame);
			episode.Foot.transform.localPosition = Vector3.zero;
			Host.Step(Frame);
		}

		[Fact]
		public void TapsWalkStopAndRunThePlayerWhoFallsHitsWallsAndStepsOnDefaultGround()
		{
			// The wall is centred at z 9 with depth 1, so its near face is at z 8.5. The player
			// starts at height 1 and has fallen to 0 by the first assert.
			Episode episode = new Episode("Walk", e => Episode.Box(e.Scene.gameObject, "Wall", new Vector3(0f, 1f, 9f), new Vector3(4f, 2f, 1f)),
				new Vector3(0f, 1f, 0f));
			Start(episode, 1f);
			Player player = episode.Player;
			Assert.Equal(0f, player.transform.position.y, 3);
			Assert.Equal(PlayerState.Idle, player.getState());

			TapScreen();
			// One tap makes the player walk, about 2 units in the following second.
			Assert.Equal((int)PlayerState.Walk, AnimatorState(player));
			Host.Run(1f, Frame);
			Assert.InRange(player.transform.position.z, 1.8f, 2.2f);
			Step(episode);
			// The footstep sound's name must be a substring of "1234"; exactly one plays for the
			// step.
			Assert.Single(Played, name => "1234".Contains(name));

			// A second tap stops the player at once. The position then holds, and a step while
			// idle plays nothing.
			TapScreen();
			Assert.Equal(PlayerState.Idle, player.getState());
			float stoppedAt = player.transform.position.z;
			Host.Run(0.5f, Frame);
			Assert.Equal(stoppedAt, player.transform.position.z, 3);
			Step(episode);
			Assert.Empty(Played);

			// A double tap makes the player run, 2.5 to 3.5 units in 0.4 s. The wall then stops
			// the run at z 8.0, since z plus 0.5 meets the wall face at 8.5.
			TapScreen(2);
			Assert.Equal((int)PlayerState.Run, AnimatorState(player));
			Host.Run(0.4f, Frame);
			Assert.InRange(player.transform.position.z - stoppedAt, 2.5f, 3.5f);
			Host.Run(1.5f, Frame);
			Assert.Equal(PlayerState.Idle, player.getState());
			Assert.Equal(8.5f, player.transform.position.z + 0.5f, 2);
			Assert.Empty(Errors());
		}

		/// <summary>A slow drag (longer than a tap) a quarter of the screen to the right.</summary>
		static void Drag()
		{
			// Starts at (300, 300) and moves a quarter of the screen width to the right in ten
			// equal frames before lifting.
			Vector2 from = new Vector2(300f, 300f), by = new Vector2(Screen.width / 4f, 0f);
			Host.Touch(from, TouchPhase.Began);
			Host.Step(Frame);
			for (int i = 1; i <= 10; i++)
			{
				Host.Touch(from + by * (i / 10f), TouchPhase.Moved);
				Host.Step(Frame);
			}
			Host.Touch(from + by, TouchPhase.Ended);
			Host.Run(0.6f, Frame);
		}

		[Fact]
		public void DraggingTurnsTheCameraWhenIdleAndThePlayerWhenMovingAndAWallPullsTheCameraIn()
		{
			Episode episode = new Episode("Look", null);
			Start(episode, 1f);
			Transform rig = episode.CameraRig.transform, player = episode.Player.transform;
			// The camera starts 4.5 units from its rig.
			Assert.Equal(4.5f, (episode.Camera.transform.position - rig.position).magnitude, 2);

			// Up to 45 degrees: each step eases from where the last has got to.
			Drag();
			float turned = rig.eulerAngles.y;
			Assert.InRange(turned, 20f, 45f);
			Assert.Equal(0f, player.eulerAngles.y, 1);

			// Walking makes the player take the rig's heading. A drag while moving then turns the
			// player instead.
			TapScreen();
			Host.Run(0.4f, Frame);
			Assert.Equal(turned, player.eulerAngles.y, 0);
			Drag();
			Assert.InRange(player.eulerAngles.y - turned, 20f, 45f);

			TapScreen();
			Host.Run(0.4f, Frame);
			// A pillar placed 2 units behind the rig blocks the camera, which is pulled in to
			// between 1 and 1.6 units.
			Vector3 behind = rig.position - rig.forward * 2f;
			Host.Build(() => Episode.Box(episode.Scene.gameObject, "Pillar", behind, new Vector3(1f, 3f, 1f)));
			Host.Run(0.2f, Frame);
			Assert.InRange((episode.Camera.transform.position - rig.position).magnitude, 1f, 1.6f);
			Assert.Empty(Errors());
		}

		[Fact]
		public void LockedItemSaysSoUntilUnlockedThenTheCollectedScreenShowsItAndClosingItAddsItToTheInventory()
		{
			CollectibleItem item = null;
			Episode episode = new Episode("Items", e => {
				// The collection count starts at 2, and the Badge item is created locked.
				Set(e.Event<SetCollectionCount>("Count"), "_count", 2);
				item = e.TapItem<CollectibleItem>("Badge", new Vector3(0f, 0f, 2f), true);
				e.Event<WaitForDuration>("Wait").Duration = 3f;
				Set(e.Event<UnlockItem>("Unlock"), "_item", item);
			});
			Start(episode);
			// Tapped while still locked: the message shows with the InfoText sound, the tap prompt
			// is hidden and no other screen opens. 1.5 s later the message clears and the prompt
			// is back.
			TapPrompt();
			Host.Run(0.8f, Frame);
			Assert.Equal("It is locked.", episode.Scene.getInfoTextMesh().text);
			Assert.Contains("InfoText", Played);
			GameObject prompt = Field<WaitForTapUi>(item.GetComponentInChildren<WaitForTap>(), "_tapUi").gameObject;
			Assert.False(prompt.activeSelf);
			Assert.IsType<MainGameUi>(Ui.getTopObject());
			Host.Run(1.5f, Frame);
			Assert.Equal("", episode.Scene.getInfoTextMesh().text);
			Assert.True(prompt.activeSelf);

			Host.Run(1f, Frame);
			// By now more than 3 s have passed, so UnlockItem has run. The tap marks the item
			// collected, but it reaches the inventory only once the collected screen is closed.
			TapPrompt();
			Assert.Contains("InteractButton", Played);
			Assert.True(PlayerStatus.Instance.getDidCollectTapItem("Badge"));
			Assert.Null(PlayerStatus.Instance.getItem("Badge"));
			Host.Run(0.5f, Frame);
			Assert.True(GameObject.Find("Item_Badge") == null);
			ItemCollectedUi shown = CloseItemCollected();
			Assert.Equal("Police badge", Text(shown, "_messageTextMesh"));
			Assert.Equal("Information collected", Text(shown, "_titleTextMesh"));
			Assert.Equal("Badge", Field<string>(Field<tk2dSprite>(shown, "_itemSprite"), "_spriteName"));
			Assert.Contains("GainItem", Played);
			Assert.NotNull(PlayerStatus.Instance.getItem("Badge"));
			// Closing the screen adds the item, drops the count from 2 to 1 and shows the
			// inventory tutorial with Badge forced open.
			Assert.Equal(1, Count);
			MainGameUi hud = Assert.IsType<MainGameUi>(Ui.getTopObject());
			Assert.True(Field<GameObject>(hud, "_inventoryTutorialObject").activeSelf);
			Assert.Equal("Badge", InventoryMenu.InventoryMenuUi.ForcedOpenItemKey);
			Assert.Empty(Errors());
		}

		[Fact]
		public void BarcodeItemOpensTheBarcodeGameAndIsCollectedOnlyWhenItIsSolved()
		{
			// Registers barcode 3 with the answer "42" for the item Barcode_3.
			MainGameRooms.RegisterBarcode(3, "42", "Barcode_3");
			Start(new Episode("Barcode", e => e.TapItem<BarcodeItem>("Barcode_3", new Vector3(0f, 0f, 2f))));
			TapPrompt();
			Host.Run(0.5f, Frame);
			var barcode = Assert.IsType<MiniGame.BarcodeGame.BarcodeGameUi>(Ui.getTopObject());
			Assert.Equal("Type the number under the bars.", Text(barcode, "_instructionText"));
			// The answer field has one blank per digit of "42".
			Assert.Equal("__", Object.FindObjectOfType<MiniGame.BarcodeGame.Barcode>().AnswerTextMesh.text);
			// Leaving through the back button collects nothing, and the item stays in the scene.
			Tap(Field<UiItem>(barcode, "_backButton"));
			Host.Run(1f, Frame);
			Assert.True(GameObject.Find("Item_Barcode_3").activeSelf);
			Assert.False(PlayerStatus.Instance.getDidCollectTapItem("Barcode_3"));

			TapPrompt();
			Host.Run(0.5f, Frame);
			// Entering 4 and 2 and then Scan solves it; after the 9 s run the item is collected
			// and gone.
			foreach (string key in new[] { "4", "2", "Scan" })
				Tap(GameObject.Find("BarcodeGame_Ui/" + key));
			Host.Run(9f, Frame);
			Assert.True(PlayerStatus.Instance.getDidCollectTapItem("Barcode_3"));
			Assert.True(GameObject.Find("Item_Barcode_3") == null);
			Assert.Equal("Case photo", Text(CloseItemCollected(), "_messageTextMesh"));
			Assert.NotNull(PlayerStatus.Instance.getItem("Barcode_3"));
			Assert.Empty(Errors());
		}

		[Fact]
		public void LockedDoorSaysSoUntilArmedThenItsSolvedUnscrambleUnlocksItGivesTheRewardAndOpensIt()
		{
			// The door is locked with unscramble number 7 and armed only after a 3 s wait.
			Episode episode = new Episode("Door", e => {
				LockedDoor door = e.Door("VaultDoor", new Vector3(0f, 0f, 3f), -1);
				Set(e.Event<LockDoor>("Lock"), "_door", door, "_unscrambleNumber", 7);
				e.Event<WaitForDuration>("Wait").Duration = 3f;
				Set(e.Event<ActivateDoor>("Arm"), "_door", door);
			});
			Start(episode);
			TapScreen();
			Host.Run(1.5f, Frame);
			Assert.Equal(PlayerState.Idle, episode.Player.getState());
			// Walking is stopped short of the door at z 3, at z 2.4.
			Assert.Equal(2.4f, episode.Player.transform.position.z, 2);
			TapPrompt();
			Host.Run(0.2f, Frame);
			Assert.IsType<MainGameUi>(Ui.getTopObject());
			// Tapped before it is armed, the door only shows the message.
			Assert.Equal("Something else is needed.", episode.Scene.getInfoTextMesh().text);

			Host.Run(1f, Frame);
			// Once armed, the tap opens the unscramble game. The door counts as unlocked only 3.6
			// s later, after which the reward is collected and both halves slide to x -2.25 and
			// 2.25.
			TapPrompt();
			Host.Run(0.2f, Frame);
			var unscramble = Assert.IsType<MiniGame.UnscrambleGame.UnscrambleGameUi>(Ui.getTopObject());
			Assert.Equal("Which two letters open it?", Text(unscramble, "_questionTextMesh"));
			// DidComplete is already true here, yet the door is not unlocked until the run below.
			Assert.True(unscramble.DidComplete);
			Assert.False(PlayerStatus.Instance.getIsDoorUnlocked("VaultDoor"));
			Host.Run(3.6f, Frame);
			Assert.True(PlayerStatus.Instance.getIsDoorUnlocked("VaultDoor"));
			Assert.Equal("Keycard", Text(CloseItemCollected(), "_messageTextMesh"));
			Assert.NotNull(PlayerStatus.Instance.getItem("Keycard"));
			Host.Run(2f, Frame);
			Assert.Equal(-2.25f, GameObject.Find("VaultDoor/LeftDoor").transform.position.x, 2);
			Assert.Equal(2.25f, GameObject.Find("VaultDoor/RightDoor").transform.position.x, 2);
			Assert.False(GameObject.Find("VaultDoor").transform.Find("LockedState").gameObject.activeSelf);
			Assert.Empty(Errors());
		}

		[Fact]
		public void DoorWithNoPuzzleOpensOnEntry()
		{
			// Locked without an unscramble number and then armed, the door opens when the player
			// walks into it, and no mini game screen is pushed.
			Start(new Episode("Open", e => {
				LockedDoor door = e.Door("SideDoor", new Vector3(0f, 0f, 3f), 7);
				Set(e.Event<LockDoor>("Lock"), "_door", door);
				Set(e.Event<ActivateDoor>("Arm"), "_door", door);
			}));
			TapScreen();
			Host.Run(1.5f, Frame);
			Assert.IsType<MainGameUi>(Ui.getTopObject());
			Assert.Equal(-2.25f, GameObject.Find("SideDoor/LeftDoor").transform.position.x, 2);
			Assert.Empty(Errors());
		}

		[Fact]
		public void DroppedRailFallsLandsWithASoundFadesAndIsGoneOnLaterLoads()
		{
			// The drop event comes first, then a 3 s wait and a save point, so the flag from the
			// drop is stored.
			Episode episode = new Episode("Rail", e => {
				TriggerEvent drop = e.Event<TriggerEvent>("DropRail");
				e.Event<WaitForDuration>("Wait").Duration = 3f;
				SavePoint(e, "Landing", Vector3.zero, false);
				GameObject rail = Episode.Box(e.Scene.gameObject, "Rail", new Vector3(0f, 3f, 4f), new Vector3(2f, 0.2f, 0.2f));
				rail.AddComponent<Rigidbody>().useGravity = false;
				GameObject model = Episode.Box(rail, "Model", Vector3.zero, new Vector3(2f, 0.2f, 0.2f));
				model.AddComponent<MeshRenderer>();
				Set(rail.AddComponent<Rail>(), "_dropRailEvent", drop, "_model", model);
			});
			// By 0.1 s the drop has run: the flag is set, gravity is on and the model's collider
			// is off, but the landing sound has not played yet.
			Start(episode, 0.1f);
			GameObject railObject = GameObject.Find("Rail");
			Assert.True(PlayerStatus.Instance.DidBreakRail);
			Assert.True(railObject.GetComponent<Rigidbody>().useGravity);
			Assert.False(railObject.transform.Find("Model").GetComponent<Collider>().enabled);
			Assert.DoesNotContain("RailDrop", Played);

			// After landing, the rail plays RailDrop and loses its Rigidbody.
			Host.Run(1f, Frame);
			Assert.InRange(railObject.transform.position.y, 0.1f, 0.5f);
			Assert.Contains("RailDrop", Played);
			Assert.Null(railObject.GetComponent<Rigidbody>());
			Material material = railObject.transform.Find("Model").GetComponent<Renderer>().material;
			// The model's material fades to alpha 0 over the following 2.2 s.
			Host.Run(2.2f, Frame);
			Assert.Equal(0f, material.color.a, 2);

			// Started again after the save point, the rail is removed because the stored flag says
			// it was broken.
			Host.Run(0.5f, Frame);
			Start(episode);
			Assert.True(GameObject.Find("Rail") == null);
			Assert.Empty(Errors());
		}

		[Fact]
		public void CollectableImageMonitorShowsItsRoomClearsItsStaticWhenTappedGivesItsItemAndTurnsOff()
		{
			MainGameRooms.RegisterMonitorRoom("Photo", Monitor.MonitorType.Image);
			GameObject screen = null;
			// The monitor is turned on with the Photos/Photo image as a collectable. It is
			// switched off by an event after an 8 s wait.
			Start(new Episode("Monitor", e => {
				screen = e.Monitor("Screen", new Vector3(0f, 1.5f, 2.5f));
				e.TurnOn(screen, "Photo", "Photos/Photo", true);
				e.Event<WaitForDuration>("Wait").Duration = 8f;
				Set(e.Event<TurnOffMonitor>("TurnOff"), "_monitorObject", screen);
			}), 1f);
			// The monitor's room is placed beside it, named after it with "Room" appended.
			Transform room = screen.transform.parent.Find("ScreenRoom");
			Assert.Equal("Photo", Field<string>(room.GetComponentInChildren<tk2dSprite>(), "_spriteName"));
			Assert.Equal("Crime scene photo", room.GetComponentInChildren<TMPro.TextMeshPro>().text);
			GameObject camera = room.GetComponentInChildren<ImageEffectCamera>().gameObject;
			Assert.True(camera.GetComponent<tk2dCamera>().enabled);
			Assert.True(camera.GetComponent<CameraFilterPack_TV_Vcr>().enabled && camera.GetComponent<NoiseAndGrain>().enabled);
			// The room's camera renders into the texture the monitor's material shows.
			Assert.Same(camera.GetComponent<Camera>().targetTexture, screen.GetComponent<Renderer>().material.mainTexture);
			Assert.Equal(Color.white, screen.GetComponent<Renderer>().material.color);
			Assert.Equal(1, Count);

			// Tapping clears the static: the VCR and glitch filters go off at once and the noise
			// fades to 0 over 2 s. The item is then given and the count drops to 0.
			TapPrompt();
			Assert.False(camera.GetComponent<CameraFilterPack_TV_Vcr>().enabled || camera.GetComponent<CameraFilterPack_FX_Glitch1>().enabled);
			Assert.Contains("StaticToClear", Played);
			Host.Run(2f, Frame);
			Assert.Equal(0f, camera.GetComponent<NoiseAndGrain>().intensityMultiplier, 3);
			Assert.Equal("Crime scene photo", Text(CloseItemCollected(), "_messageTextMesh"));
			Assert.NotNull(PlayerStatus.Instance.getItem("Photo"));
			Assert.Equal(0, Count);

			// Once the 8 s wait is over, the monitor goes black and its children are removed.
			Host.Run(7f, Frame);
			Assert.Equal(Color.black, screen.GetComponent<Renderer>().material.color);
			Assert.Equal(0, screen.transform.childCount);
			Assert.Empty(Errors());
		}

		[Fact]
		public void BarcodeMonitorOpensTheBarcodeGameUntilSolvedAndHackMonitorCountsDown()
		{
			MainGameRooms.RegisterMonitorRoom("Code", Monitor.MonitorType.Barcode);
			MainGameRooms.RegisterMonitorRoom("Hack", Monitor.MonitorType.Hack);
			MainGameRooms.RegisterBarcode(3, "42", "Barcode_3");
			GameObject code = null, hack = null;
			Start(new Episode("Monitors", e => {
				code = e.Monitor("Code", new Vector3(-1f, 1.5f, 2.5f));
				hack = e.Monitor("Hack", new Vector3(1f, 1.5f, 2.5f));
				e.TurnOn(code, "Code", "3", true);
				e.TurnOn(hack, "Hack", "", true);
			}), 1f);
			// Both monitors count as collectables.
			Assert.Equal(2, Count);

			TapPrompt(code);
			Host.Run(0.5f, Frame);
			var barcode = Assert.IsType<MiniGame.BarcodeGame.BarcodeGameUi>(Ui.getTopObject());
			Assert.Equal("Type the number under the bars.", Text(barcode, "_instructionText"));
			// Backing out of the barcode game keeps the count and the code monitor's tap prompt.
			Tap(Field<UiItem>(barcode, "_backButton"));
			Host.Run(0.5f, Frame);
			Assert.IsType<MainGameUi>(Ui.getTopObject());
			Assert.Equal(2, Count);
			Assert.NotNull(Field<WaitForTapUi>(code.GetComponentInChildren<WaitForTap>(), "_tapUi"));

			// The hack monitor counts down: the count is unchanged at 0.5 s and has dropped by one
			// at 1.1 s.
			TapPrompt(hack);
			Host.Run(0.5f, Frame);
			Assert.Equal(2, Count);
			Host.Run(0.6f, Frame);
			Assert.Equal(1, Count);
			Assert.Empty(Errors());
		}

		[Fact]
		public void StaggeredMonitorsTurnOnInTurnFlickerShowInTheSceneAndAMonitorUiIsPushed()
		{
			// The Map room is registered with the third argument set, and Monitor_Wall is a prefab
			// that is both a room and a screen.
			MainGameRooms.RegisterMonitorRoom("Map", Monitor.MonitorType.Image, true);
			Host.RegisterPrefab("Rooms/Monitor/Monitor_Wall", () => {
				GameObject wall = new GameObject("Monitor_Wall");
				wall.AddComponent<Room>();
				wall.AddComponent<UiObject>();
				return wall;
			});
			GameObject first = null, second = null;
			Start(new Episode("Staggered", e => {
				first = e.Monitor("First", new Vector3(-1f, 1.5f, 2.5f));
				second = e.Monitor("Second", new Vector3(1f, 1.5f, 2.5f));
				GameObject group = Episode.Child(e.Events.gameObject, "Staggered");
				// The group waits 1 s before turning on its first monitor.
				Set(group.AddComponent<StaggeredMonitorGroup>(), "_initialWaitDuration", 1f);
				e.TurnOn(first, "Map", "Maps/Map", false, group);
				e.TurnOn(second, "Map", "Maps/Map", false, group);
				Set(e.Event<ShowMonitorInScene>("Show"), "_monitor", first.GetComponent<ImageEffectTexture>(), "_scale", 0.5f);
				Set(e.Event<PushMonitorUi>("Push"), "_roomName", "Wall");
			}), 0.2f);
			// At 0.2 s the first monitor is still black.
			Assert.Equal(Color.black, first.GetComponent<Renderer>().material.color);
			// At 1.7 s the first room is up with the VCR filter on while the second monitor is
			// still black; 1 s later the filter is off and the second room does not exist yet.
			Host.Run(1.5f, Frame);
			Transform firstRoom = first.transform.parent.Find("FirstRoom");
			Assert.Equal("City map", firstRoom.GetComponentInChildren<TMPro.TextMeshPro>().text);
			Assert.True(firstRoom.GetComponentInChildren<CameraFilterPack_TV_Vcr>().enabled);
			Assert.Equal(Color.black, second.GetComponent<Renderer>().material.color);
			Host.Run(1f, Frame);
			Assert.False(firstRoom.GetComponentInChildren<CameraFilterPack_TV_Vcr>().enabled);
			Assert.Null(first.transform.parent.Find("SecondRoom"));

			// At 5.2 s the second room exists. The first room has moved under its monitor at local
			// z -0.01 and scale 0.5, and the Wall room's screen is on top.
			Host.Run(2.5f, Frame);
			Assert.NotNull(first.transform.parent.Find("SecondRoom"));
			Assert.Same(first.transform, firstRoom.parent);
			Assert.Equal(new Vector3(0f, 0f, -0.01f), firstRoom.localPosition);
			Assert.Equal(0.5f, firstRoom.localScale.x, 3);
			Assert.Equal("Monitor_Wall", Ui.getTopObject().name);
			Assert.Empty(Errors());
		}
	}

	/// <summary>The cutscene overlay room comes with EpisodeTest.</summary>
	public class MainGameWallCutsceneTests : EpisodeTest
	{
		/// <summary>
		/// The player walks into the wall at z 3 and stops. A cutscene then hides the player, and
		/// when it ends a new tap must still leave the player idle at the wall.
		/// </summary>
		[Fact]
		public void APlayerHiddenByACutsceneWhileStoppedAtAWallStopsAtTheWallAgainAfterIt()
		{
			Episode episode = new Episode("Wall", e => Episode.Box(e.Scene.gameObject, "Wall", new Vector3(0f, 1f, 3f), new Vector3(4f, 2f, 1f)));
			Start(episode, 1f);
			Player player = episode.Player;
			TapScreen();
			Host.Run(1.5f, Frame);
			Assert.Equal(PlayerState.Idle, player.getState());

			CutsceneManager cutscenes = SingletonBehavior<CutsceneManager>.Instance;
			// While the cutscene sequence is enabled, the player object is inactive.
			cutscenes.setIsCutsceneSequenceEnabled(true);
			Host.Run(0.2f, Frame);
			Assert.False(player.gameObject.activeSelf);
			cutscenes.setIsCutsceneSequenceEnabled(false);
			Host.Run(0.2f, Frame);

			TapScreen();
			Host.Run(0.5f, Frame);
			Assert.Equal(PlayerState.Idle, player.getState());
			Assert.Empty(Errors());
		}
	}
}
