/*
 * Drives the game's front-end scenes through a simulated host. Each test loads a level or opens
 * the main menu, advances simulated time with Host.Run or Host.Step, and taps or swipes UI
 * objects. It then checks the UI stack through Ui.getTopObject, the loaded level name, the audio
 * that is playing, stored settings and recorded analytics events. The MenuTest base supplies the
 * shared helpers (StartMainMenu, Tap, Item, Top, Logged, Playing, Errors), and OpenEpisodeSelect
 * and OpenMusic below build the two starting rooms that several tests reuse. Many tests also
 * assert that no errors were logged during the run.
 */
using System.Linq;
using Shared;
using Shared.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test builds its own starting point through StartMainMenu, Application.LoadLevel, the
	/// room manager or one of the two local helpers, and every duration passed to Host is simulated
	/// seconds, so the timing asserts do not depend on wall-clock speed.
	/// </summary>
	public class MenuTests : MenuTest
	{
		[Fact]
		public void SplashShowsItsRoomAndMovesOnOnlyThroughItsSceneEvents()
		{
			// Registers a builder that LoadLevel runs for the splash level: it creates the scene
			// component, then sets the scene events' Wait step to 3 s and points its LoadScene
			// step at GameCredits through private fields.
			Host.RegisterLevel("SplashScreen", () => {
				SplashScreen.SplashScreenScene scene = new GameObject("SplashScreenScene").AddComponent<SplashScreen.SplashScreenScene>();
				SequenceGroup events = SceneEvents(scene, true);
				Host.SetField(Action<WaitForDuration>(events, "Wait"), "_duration", 3f);
				Host.SetField(Action<LoadScene>(events, "LoadScene"), "_sceneName", "GameCredits");
			});
			Host.RegisterLevel("SplashScreen_Ui", () => StartScenes.Room<SplashScreen.SplashScreenUi>("SplashScreen_Ui"));
			Application.LoadLevel("SplashScreen");
			// At 2 s the 3 s wait is still running, so the splash room is on top and only the
			// start of the timed view event has been logged.
			Host.Run(2f, Frame);
			Top<SplashScreen.SplashScreenUi>();
			Assert.Equal("SplashScreen", Application.loadedLevelName);
			Assert.True(Logged("LogTimedEvent", AppText.Analytics_SplashScreen_View));

			// 1.5 s more makes 3.5 s in all, which passes the 3 s wait, so the LoadScene step has
			// switched to GameCredits and the timed event has been ended.
			Host.Run(1.5f, Frame);
			Assert.Equal("GameCredits", Application.loadedLevelName);
			Assert.True(Logged("EndTimedEvent", AppText.Analytics_SplashScreen_View));
			Assert.Empty(Errors());
		}

		[Fact]
		public void TitleScrollsItsTiledBackgroundAndATapWithTheTimeoutLoadsTheMenuOnce()
		{
			Application.LoadLevel("MainMenu");
			Host.Run(0.5f, Frame);
			TitleScreen.TitleScreenUi title = Top<TitleScreen.TitleScreenUi>();
			tk2dTiledSprite[] backgrounds = title.GetComponentsInChildren<tk2dTiledSprite>();
			Assert.Equal(2, backgrounds.Length);
			// Both tiled backgrounds are exactly one 768 px image high, which is the spacing the
			// next asserts rely on.
			Assert.All(backgrounds, b => Assert.Equal(768f, b.dimensions.y));
			Assert.Contains("TheClinicians", Playing());
			// The copy sits one image (768 px, 7.68 units) above; both scroll down an image in 20 s.
			Assert.Equal(7.68f, backgrounds[1].transform.position.y - backgrounds[0].transform.position.y, 3);
			float startY = backgrounds[0].transform.position.y;
			Host.Run(4f, Frame);
			// A 7.68-unit move over 20 s covers 7.68 × 4 / 20 = 1.536 units in 4 s, so the 1.4 to
			// 1.6 range allows for frame timing, while the gap between the two copies must stay
			// one image.
			Assert.InRange(startY - backgrounds[0].transform.position.y, 1.4f, 1.6f);
			Assert.Equal(7.68f, backgrounds[1].transform.position.y - backgrounds[0].transform.position.y, 3);
			// While the title is shown its scene events are not running; after the tap they are
			// expected to run, which separates the title from the menu that follows.
			Assert.False(Scene.Current().SceneEvents.IsRunning);
			SequenceGroup exit = title.transform.Find("ExitAction").GetComponent<SequenceGroup>();
			Assert.False(exit.IsDone);

			// Start runs the title's ExitAction sequence. After 1.5 s exactly two UI objects are
			// on the stack and a single MainMenuUi exists, which is how the test checks that the
			// menu was loaded once.
			Tap(GameObject.Find("StartButton"));
			Host.Run(1.5f, Frame);
			Assert.True(exit.IsDone);
			Top<MainMenu.MainMenuUi>();
			Assert.Equal(2, Ui.getObjectCount());
			Assert.Single(Object.FindObjectsOfType<MainMenu.MainMenuUi>());
			Assert.True(Scene.Current().SceneEvents.IsRunning);
			Assert.True(Logged("EndTimedEvent", AppText.Analytics_TitleScreen_View));
			Assert.Empty(Errors());
		}

		[Fact]
		public void MainMenuPlayStartsEpisodeOneWithoutASaveAndItsButtonsOpenTheirRoomsHidingIt()
		{
			MainMenu.MainMenuUi menu = StartMainMenu();
			Assert.True(Scene.Current().SceneEvents.IsRunning);
			// Each pair is a menu button field and the room type it must open. The menu stays on
			// the stack but inactive while that room is on top, and the room's header BackButton
			// brings the same menu instance back and reactivates it.
			foreach (var open in new[] { ("_episodesButton", typeof(EpisodesMenu.EpisodesMenuUi)), ("_settingsButton", typeof(SettingsMenu.SettingsMenuUi)), ("_extrasButton", typeof(ExtrasMenu.ExtrasMenuUi)) })
			{
				Tap(Item(menu, open.Item1));
				Assert.IsType(open.Item2, Ui.getTopObject());
				Assert.False(menu.gameObject.activeSelf);
				Tap(Ui.getTopObject().GetComponentInChildren<MainMenu.HeaderUi>().transform.Find("BackButton").gameObject);
				Assert.Same(menu, Ui.getTopObject());
				Assert.True(menu.gameObject.activeSelf);
			}

			// With no save point stored for Episode1, Play loads the intro level directly and logs
			// Analytics_Episode_Play with Name set to Episode1.
			Tap(Item(menu, "_playButton"));
			Host.Run(0.2f, Frame);
			Assert.Equal("MainGame_Episode1_Intro", Application.loadedLevelName);
			Assert.Contains(FlurryAnalytics.Events, e => e.Name == AppText.Analytics_Episode_Play.ToString() && e.Parameters["Name"] == "Episode1");
			Assert.Empty(Errors());
		}

		[Fact]
		public void MainMenuPlayWithASaveOpensTheEpisodeSelect()
		{
			// A save point name stored for Episode1 before the menu starts makes Play open
			// EpisodeSelect instead of loading a level, so the loaded level stays MainMenu.
			new LocalStorage("Episode1").setString(AppText.Key_SavePointName, "Lab_Door");
			MainMenu.MainMenuUi menu = StartMainMenu();
			Tap(Item(menu, "_playButton"));
			Top<EpisodeSelectMenu.EpisodeSelectMenuUi>();
			Assert.False(menu.gameObject.activeSelf);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void HeaderBackButtonPopsItsScreen()
		{
			StartMainMenu();
			Tap(Item(Ui.getTopObject(), "_extrasButton"));
			ExtrasMenu.ExtrasMenuUi extras = Top<ExtrasMenu.ExtrasMenuUi>();
			// GameObject.Find only searches active objects, so the hidden main menu cannot supply
			// this BackButton. After the pop, extras == null relies on Unity's overloaded
			// equality, which is true once the object is destroyed.
			Tap(GameObject.Find("BackButton"));
			Top<MainMenu.MainMenuUi>();
			Assert.True(extras == null);
		}

		[Fact]
		public void EpisodesMenuLoadsEpisodeOneAndEpisodeTwoDoesNothing()
		{
			MainMenu.MainMenuUi menu = StartMainMenu();
			Tap(Item(menu, "_episodesButton"));
			EpisodesMenu.EpisodesMenuUi episodes = Top<EpisodesMenu.EpisodesMenuUi>();
			// The episode 2 button changes neither the level nor the top of the UI stack within
			// 0.2 s, while episode 1 loads the intro.
			Tap(Item(episodes, "_episode2Button"));
			Host.Run(0.2f, Frame);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Same(episodes, Ui.getTopObject());

			Tap(Item(episodes, "_episode1Button"));
			Host.Run(0.2f, Frame);
			Assert.Equal("MainGame_Episode1_Intro", Application.loadedLevelName);
		}

		[Fact]
		public void SettingsTogglesShowTheStoredStateAndMuteOrUnmuteTheirTypes()
		{
			LocalStorage storage = SingletonBehavior<GameManager>.Instance.getLocalStorage();
			// Subtitles are stored as off before the menu starts, so the toggles must take their
			// state from storage when the settings room is built.
			storage.setBool("SubtitlesOn", false);
			MainMenu.MainMenuUi menu = StartMainMenu();
			Tap(Item(menu, "_settingsButton"));
			SettingsMenu.SettingsMenuUi settings = Top<SettingsMenu.SettingsMenuUi>();
			// A toggle side's state is read from the collider under its On child: the selected
			// side's collider is disabled and its sprite white, and the other side stays tappable
			// and Grey (checked after the music tap below).
			Collider OnOf(string toggle) { return settings.transform.Find(toggle + "/On").GetComponent<Collider>(); }
			Assert.False(OnOf("_musicToggle").enabled);
			Assert.True(OnOf("_subtitlesToggle").enabled);
			Assert.Equal(Color.white, OnOf("_musicToggle").GetComponent<tk2dSprite>().color);
			// Showing the stored state must not log any LogEvent; only taps log, such as SetMusic
			// with Is On False below.
			Assert.DoesNotContain(FlurryAnalytics.Events, e => e.Kind == "LogEvent");

			try
			{
				// Off on music mutes Music only, Off on sfx mutes Effects, GameEffects and
				// LoopingEffects together, and Voices stay unmuted. The mute flags are stored as
				// ints, 1 for muted and 0 for unmuted, under MusicIsMuted and EffectsIsMuted.
				Tap(settings.transform.Find("_musicToggle/Off").gameObject);
				Tap(settings.transform.Find("_sfxToggle/Off").gameObject);
				Tap(settings.transform.Find("_subtitlesToggle/On").gameObject);
				Assert.True(SoundType.Music.IsMuted);
				Assert.True(SoundType.Effects.IsMuted && SoundType.GameEffects.IsMuted && SoundType.LoopingEffects.IsMuted);
				Assert.False(SoundType.Voices.IsMuted);
				Assert.True(MainGame.CutsceneUi.SubtitlesOn);
				Assert.Equal(1, storage.getInt("MusicIsMuted"));
				Assert.Equal(1, storage.getInt("EffectsIsMuted"));
				Assert.True(OnOf("_musicToggle").enabled);
				Assert.Equal(Grey, OnOf("_musicToggle").GetComponent<tk2dSprite>().color);
				Assert.Contains(FlurryAnalytics.Events, e => e.Name == AppText.Analytics_SettingsMenu_SetMusic.ToString() && e.Parameters["Is On"] == "False");

				// Tapping music On again unmutes it and writes 0 back to storage, so the toggle
				// works in both directions.
				Tap(settings.transform.Find("_musicToggle/On").gameObject);
				Assert.False(SoundType.Music.IsMuted);
				Assert.Equal(0, storage.getInt("MusicIsMuted"));

				// The controls button opens ControlsMenuUi on top and hides settings, the same
				// push-and-hide rule the main menu follows.
				Tap(Item(settings, "_controlsButton"));
				Top<SettingsMenu.ControlsMenuUi>();
				Assert.False(settings.gameObject.activeSelf);
				Assert.Empty(Errors());
			}
			finally
			{
				// The sound types outlive this test's world: leave them unmuted.
				SoundType.Music.IsMuted = SoundType.Effects.IsMuted = SoundType.GameEffects.IsMuted = SoundType.LoopingEffects.IsMuted = false;
			}
		}

		[Fact]
		public void ExtrasButtonsOpenTheirRooms()
		{
			MainMenu.MainMenuUi menu = StartMainMenu();
			Tap(Item(menu, "_extrasButton"));
			ExtrasMenu.ExtrasMenuUi extras = Top<ExtrasMenu.ExtrasMenuUi>();
			// Each pair is an extras button and the room type it opens; extras must be hidden
			// while that room is on top.
			foreach (var open in new[] { ("_musicButton", typeof(MusicMenu.MusicMenuUi)), ("_infoButton", typeof(InfoScreen.InfoScreenUi)), ("_creditsButton", typeof(CreditsScreen.CreditsScreenUi)) })
			{
				Tap(Item(extras, open.Item1));
				Assert.IsType(open.Item2, Ui.getTopObject());
				Assert.False(extras.gameObject.activeSelf);
				// Pops the room straight off the UI stack instead of using a button, then steps a
				// frame before the next tap, so only each button's open-and-hide path is under
				// test.
				Ui.popObject();
				Host.Step(Frame);
			}
			Assert.Empty(Errors());
		}

		[Fact]
		public void InfoButtonsOpenTheirPagesAndTheFeedbackMailAndLogEachClick()
		{
			MainMenu.MainMenuUi menu = StartMainMenu();
			Tap(Item(menu, "_extrasButton"));
			Tap(Item(Ui.getTopObject(), "_infoButton"));
			InfoScreen.InfoScreenUi info = Top<InfoScreen.InfoScreenUi>();
			// Each tuple is a button, the URL the device stub must receive and the analytics event
			// the tap must log.
			foreach (var open in new[] { ("_facebookButton", AppText.Url_Facebook, AppText.Analytics_InfoScreen_Click_Facebook), ("_twitterButton", AppText.Url_Twitter, AppText.Analytics_InfoScreen_Click_Twitter), ("_signUpButton", AppText.Url_SignUp, AppText.Analytics_InfoScreen_Click_SignUp), ("_termsButton", AppText.Url_Terms, AppText.Analytics_InfoScreen_Click_Terms) })
			{
				Tap(Item(info, open.Item1));
				Assert.Equal(open.Item2.ToString(), DeviceNative.Stub_GetLastUrl());
				Assert.True(Logged("LogEvent", open.Item3));
			}

			// Email attaches a MailView to the info screen, and the stub reports its subject and
			// recipients. Closing it through the stub with 1 removes the component on the next
			// frame.
			Tap(Item(info, "_emailButton"));
			Assert.EndsWith(" Feedback", DeviceNative.Stub_GetMailSubject());
			Assert.Equal("feedback@studio.example", DeviceNative.Stub_GetMailRecipients());
			Assert.True(Logged("LogEvent", AppText.Analytics_InfoScreen_Click_Email));
			Assert.True(DeviceNative.Stub_MailView_Close(1));
			Host.Step(Frame);
			Assert.Null(info.GetComponent<MailView>());
			Assert.Empty(Errors());
		}

		[Fact]
		public void LoadingScreenShowsBetweenScenesWhenAskedAndLogsItsViewTime()
		{
			// The loading level's scene events wait 1 s before moving on.
			Host.RegisterLevel("LoadingScreen", () => {
				DefaultUiScene scene = new GameObject("LoadingScreen").AddComponent<DefaultUiScene>();
				Host.SetField(Action<WaitForDuration>(SceneEvents(scene, true), "Wait"), "_duration", 1f);
			});
			Host.RegisterLevel("LoadingScreen_Ui", () => StartScenes.Room<LoadingScreen.LoadingScreenUi>("LoadingScreen_Ui"));
			Application.LoadLevel("GameCredits");
			Host.Step(Frame);
			// Passing true routes the load through LoadingScreen: at 0.5 s the loading level and
			// its room are shown, and at 1.2 s in all its 1 s wait has passed and the target is
			// loaded. PreviousScene records GameCredits, not LoadingScreen.
			SingletonBehavior<SceneLoader>.Instance.loadScene("MainGame_Episode1_Intro", true);
			Host.Run(0.5f, Frame);
			Assert.Equal("LoadingScreen", Application.loadedLevelName);
			Top<LoadingScreen.LoadingScreenUi>();
			Assert.True(Logged("LogTimedEvent", AppText.Analytics_LoadingScreen_View));

			Host.Run(0.7f, Frame);
			Assert.Equal("MainGame_Episode1_Intro", Application.loadedLevelName);
			Assert.Equal("GameCredits", SingletonBehavior<SceneLoader>.Instance.PreviousScene);
			Assert.True(Logged("EndTimedEvent", AppText.Analytics_LoadingScreen_View));

			// Without the flag the load goes straight to GameCredits, so each kind of loading-view
			// event has been logged exactly once over the whole test.
			SingletonBehavior<SceneLoader>.Instance.loadScene("GameCredits");
			Host.Run(0.5f, Frame);
			Assert.Equal("GameCredits", Application.loadedLevelName);
			foreach (string kind in new[] { "LogTimedEvent", "EndTimedEvent" })
				Assert.Single(FlurryAnalytics.Events, e => e.Kind == kind && e.Name == AppText.Analytics_LoadingScreen_View.ToString());
		}

		[Fact]
		public void ReviewPromptAfterTheCreditsAsksAgainADayLaterWhenPutOff()
		{
			// Starting the menu with GameCredits shows the review alert with the title checked
			// here. Pressing button 2 puts it off: the component is gone a frame later.
			MainMenu.MainMenuUi menu = StartMainMenu("GameCredits");
			Assert.NotNull(menu.GetComponent<AlertView>());
			Assert.Equal("Rate this game", DeviceNative.Stub_GetAlertTitle());
			Assert.True(DeviceNative.Stub_AlertView_PressButton(2));
			Host.Step(Frame);
			Assert.Null(menu.GetComponent<AlertView>());
			// The next review time is stored in seconds since TimeTool.EpochTime, one day ahead.
			// It was computed before this line, so it may be slightly earlier than tomorrow
			// measured now; for example, stored at T+86400 and checked 1 s later, tomorrow is
			// T+86401 and the range still holds.
			int tomorrow = (int)System.DateTime.UtcNow.AddDays(1).Subtract(TimeTool.EpochTime).TotalSeconds;
			Assert.InRange(new LocalStorage().getInt(AppText.Key_NextReviewPopupTime), tomorrow - 60, tomorrow);
		}

		/// <summary>
		/// The stored next-review time is set 10 s in the past or 600 s in the future, and the
		/// alert must appear only in the past case.
		/// </summary>
		[Theory]
		[InlineData(-10, true)]
		[InlineData(600, false)]
		public void ReviewPromptShowsOnceItsTimeHasPassed(int secondsFromNow, bool shows)
		{
			int now = (int)System.DateTime.UtcNow.Subtract(TimeTool.EpochTime).TotalSeconds;
			LocalStorage storage = SingletonBehavior<GameManager>.Instance.getLocalStorage();
			storage.setInt(AppText.Key_NextReviewPopupTime, now + secondsFromNow);
			Assert.Equal(shows, StartMainMenu().GetComponent<AlertView>() != null);
		}

		/// <summary>
		/// Button 1 opens the store page (the stub's last id starts with "com.") and stores
		/// DidReviewApp; button 0 stores -1 as the next review time. After either one, a later
		/// return through the credits shows no alert.
		/// </summary>
		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		public void ReviewPromptReviewedOrCancelledNeverAsksAgain(int button)
		{
			StartMainMenu("GameCredits");
			Assert.True(DeviceNative.Stub_AlertView_PressButton(button));
			Host.Step(Frame);
			LocalStorage saved = new LocalStorage();
			if (button == 1)
			{
				Assert.StartsWith("com.", DeviceNative.Stub_GetLastAppStoreId());
				Assert.True(saved.getBool(AppText.Key_DidReviewApp));
			}
			else
				Assert.Equal(-1, saved.getInt(AppText.Key_NextReviewPopupTime));

			SingletonBehavior<SceneLoader>.Instance.loadScene("GameCredits");
			Host.Run(0.2f, Frame);
			Assert.Null(StartMainMenu("GameCredits").GetComponent<AlertView>());
		}

		/// <summary>
		/// Stores and saves an Episode1 save point so that Play on a fresh main menu opens
		/// EpisodeSelect, then returns that room once it is on top.
		/// </summary>
		EpisodeSelectMenu.EpisodeSelectMenuUi OpenEpisodeSelect()
		{
			LocalStorage episode = new LocalStorage("Episode1");
			episode.setString(AppText.Key_SavePointName, "Lab_Door");
			episode.save();
			Tap(Item(StartMainMenu(), "_playButton"));
			return Top<EpisodeSelectMenu.EpisodeSelectMenuUi>();
		}

		[Fact]
		public void EpisodeSelectShowsTheCardsSwipesAndSnapsBackAndATapContinuesFromTheSavePoint()
		{
			EpisodeSelectMenu.EpisodeSelectMenuUi menu = OpenEpisodeSelect();
			EpisodeSelectMenu.Episode card = Assert.Single(menu.GetComponentsInChildren<EpisodeSelectMenu.Episode>());
			Assert.Equal("Continue", card.TextMesh.text);
			Assert.Equal("Episode1", Field<string>(card.transform.Find("Background").GetComponent<tk2dSprite>(), "_spriteName"));
			Assert.Equal("Episode one", menu.transform.Find("Title").GetComponent<TMPro.TextMeshPro>().text);
			// The ping-pong group's Direction is -1 with a save; the next test shows 1 without
			// one.
			Assert.Equal(-1, menu.GetComponentInChildren<PingPongGroup>().Direction);

			Camera camera = Ui.getUiCamera().GetComponent<Camera>();
			Vector2 start = camera.WorldToScreenPoint(card.transform.position);
			Transform container = menu.transform.Find("Episodes");
			// A 100-screen-pixel leftward drag in three moves shifts the Episodes container past
			// -0.3 and shrinks the card. With only one card, 0.7 s later both snap back to x 0 and
			// scale 1, the title and level are unchanged, and no Swipe sound is playing.
			Swipe(start, start + new Vector2(-20f, 0f), start + new Vector2(-60f, 0f), start + new Vector2(-100f, 0f));
			Assert.True(container.localPosition.x < -0.3f);
			Assert.True(card.transform.localScale.x < 1f);
			Host.Run(0.7f, Frame);
			Assert.Equal(0f, container.localPosition.x, 3);
			Assert.Equal(1f, card.transform.localScale.x, 3);
			Assert.Equal("Episode one", menu.transform.Find("Title").GetComponent<TMPro.TextMeshPro>().text);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.DoesNotContain("Swipe", Playing());

			// Tapping the card continues from the stored save point Lab_Door, which loads
			// MainGame_Episode1_Lab rather than the intro.
			Tap(card.gameObject);
			Host.Run(0.2f, Frame);
			Assert.Equal("MainGame_Episode1_Lab", Application.loadedLevelName);
			Assert.Empty(Errors());
		}

		[Fact]
		public void EpisodeSelectCardOffersTheStartWithoutASave()
		{
			StartMainMenu();
			// Loads the EpisodeSelect room directly, since Play without a save would load the
			// intro instead. The card then offers the start and loads the intro.
			SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData("EpisodeSelectMenu", "Ui", DefaultUiScene.OnUiRoomLoaded));
			Host.Run(0.2f, Frame);
			EpisodeSelectMenu.EpisodeSelectMenuUi menu = Top<EpisodeSelectMenu.EpisodeSelectMenuUi>();
			Assert.Equal("Start episode 1", menu.GetComponentInChildren<EpisodeSelectMenu.Episode>().TextMesh.text);
			Assert.Equal(1, menu.GetComponentInChildren<PingPongGroup>().Direction);
			Tap(menu.GetComponentInChildren<EpisodeSelectMenu.Episode>().gameObject);
			Host.Run(0.2f, Frame);
			Assert.Equal("MainGame_Episode1_Intro", Application.loadedLevelName);
		}

		[Fact]
		public void ConfirmationPopupShowsItsMessageNoPopsAndYesRunsTheRestart()
		{
			EpisodeSelectMenu.EpisodeSelectMenuUi menu = OpenEpisodeSelect();
			// No pops only the popup and keeps the Episode1 save point. Yes clears it to an empty
			// name and loads the intro.
			Tap(menu.transform.Find("RestartButton").gameObject);
			Popup.ConfirmationUi popup = Top<Popup.ConfirmationUi>();
			Assert.Equal("Start this episode again? Your progress in it will be lost.", popup.transform.Find("Message").GetComponent<TMPro.TextMeshPro>().text);
			Tap(Item(popup, "_noButton"));
			Assert.Same(menu, Ui.getTopObject());
			Assert.Equal("Lab_Door", MainGame.PlayerStatus.GetSavePointName("Episode1"));

			Tap(menu.transform.Find("RestartButton").gameObject);
			Tap(Item(Top<Popup.ConfirmationUi>(), "_yesButton"));
			Host.Run(0.2f, Frame);
			Assert.Equal("", MainGame.PlayerStatus.GetSavePointName("Episode1"));
			Assert.Equal("MainGame_Episode1_Intro", Application.loadedLevelName);
			Assert.Empty(Errors());
		}

		MusicMenu.MusicMenuUi OpenMusic()
		{
			Tap(Item(StartMainMenu(), "_extrasButton"));
			Tap(Item(Ui.getTopObject(), "_musicButton"));
			return Top<MusicMenu.MusicMenuUi>();
		}

		[Fact]
		public void MusicMenuPlaysATrackShowingItsTimeWithTheBackgroundMusicPushedAway()
		{
			MusicMenu.MusicMenuUi menu = OpenMusic();
			// After 1 s in the music room the menu's background track has stopped and the screen
			// is kept awake; both are restored 1 s after Back.
			Host.Run(1f, Frame);
			Assert.DoesNotContain("TheClinicians", Playing());
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			MusicMenu.Music[] rows = menu.GetComponentsInChildren<MusicMenu.Music>();
			Assert.Equal(new[] { "First track", "Second track" }, rows.Select(r => r.transform.Find("Title").GetComponent<TMPro.TextMeshPro>().text));
			TMPro.TextMeshPro time = rows[0].transform.Find("Time").GetComponent<TMPro.TextMeshPro>();
			// An idle row shows the track length. While playing it counts down: after 1.2 s of a 3
			// s track, 1.8 s remain and the display shows 00:01, so the remainder is rounded down.
			Assert.Equal("00:03", time.text);

			Tap(rows[0].gameObject);
			Assert.Equal(new[] { "TrackOne" }, Playing());
			Host.Run(1.2f, Frame);
			Assert.Equal("00:01", time.text);
			Assert.Equal("PauseSymbol", Field<string>(rows[0].transform.Find("Status").GetComponent<tk2dSprite>(), "_spriteName"));

			// Tapping the playing row again stops playback, resets the time to the full length and
			// hides the row's Background highlight.
			Tap(rows[0].gameObject);
			Assert.Empty(Playing());
			Assert.Equal("00:03", time.text);
			Assert.False(rows[0].transform.Find("Background").gameObject.activeSelf);

			Tap(GameObject.Find("BackButton"));
			Host.Run(1f, Frame);
			Assert.Contains("TheClinicians", Playing());
			Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
			Assert.Empty(Errors());
		}

		[Fact]
		public void MusicMenuAnotherRowSwitchesTheTrack()
		{
			MusicMenu.Music[] rows = OpenMusic().GetComponentsInChildren<MusicMenu.Music>();
			Tap(rows[0].gameObject);
			// A second row replaces the playing track rather than adding to it, and the highlight
			// moves to that row.
			Tap(rows[1].gameObject);
			Host.Run(1f, Frame);
			Assert.Equal(new[] { "TrackTwo" }, Playing());
			Assert.False(rows[0].transform.Find("Background").gameObject.activeSelf);
			Assert.True(rows[1].transform.Find("Background").gameObject.activeSelf);
		}

		[Fact]
		public void CreditsFadeEachBlockInTurnThenPopWithTheCreditsMusic()
		{
			Tap(Item(StartMainMenu(), "_extrasButton"));
			Tap(Item(Ui.getTopObject(), "_creditsButton"));
			CreditsScreen.CreditsScreenUi credits = Top<CreditsScreen.CreditsScreenUi>();
			Assert.Contains("InnocencesEnd", Playing());
			TMPro.TextMeshPro[] slides = credits.transform.Find("Slides").GetComponentsInChildren<TMPro.TextMeshPro>();
			Assert.Equal(new[] { "<b><u>Made by</u></b>\nThe game team\n", "<b><u>Music</u></b>\nThe composer\n", "Thank you for playing" }, slides.Select(t => t.text));

			// Slides fade in one at a time by face alpha: at 3.2 s only the first is opaque, and
			// at 9.6 s only the second. By 21.6 s the credits have popped back to extras and their
			// music has given way to TheInquisitorsQuestion.
			Host.Run(3.2f, Frame);
			Assert.Equal(new byte[] { 255, 0, 0 }, slides.Select(t => t.faceColor.a));
			Assert.DoesNotContain("TheClinicians", Playing());
			Host.Run(6.4f, Frame);
			Assert.Equal(new byte[] { 0, 255, 0 }, slides.Select(t => t.faceColor.a));
			Host.Run(12f, Frame);
			Top<ExtrasMenu.ExtrasMenuUi>();
			Assert.True(credits == null);
			Assert.Equal(new[] { "TheInquisitorsQuestion" }, Playing());
			Assert.Empty(Errors());
		}

		[Fact]
		public void ChroniclesShowTheGlobalChroniclesAndOpenTheFamilyTree()
		{
			// One chronicle is stored globally as XML before the menu starts. The chronicles room
			// reuses inventory Item slots without creating an InventoryMenuUi, and shows ten of
			// them with only the second of the first three active.
			var found = new System.Collections.Generic.List<MainGame.PlayerItem> { new MainGame.PlayerItem { Key = "LorisChronicle" } };
			SingletonBehavior<GameManager>.Instance.getLocalStorage().setString(AppText.Key_GlobalChronicles, XmlTool.Serialize<MainGame.PlayerItem>(found));
			Tap(Item(StartMainMenu(), "_extrasButton"));
			Tap(Item(Ui.getTopObject(), "_chroniclesButton"));
			Host.Run(0.2f, Frame);
			ChroniclesMenu.ChroniclesMenuUi chronicles = Top<ChroniclesMenu.ChroniclesMenuUi>();
			Assert.Null(Object.FindObjectOfType<InventoryMenu.InventoryMenuUi>());
			InventoryMenu.Item[] slots = chronicles.transform.Find("Items").GetComponentsInChildren<InventoryMenu.Item>();
			Assert.Equal(10, slots.Length);
			Assert.Equal(new[] { false, true, false }, slots.Take(3).Select(i => i.IsActive));

			// The family tree opens a document mini game: its header is on top and the
			// DocumentGameUi, holding the FamilyTree item, sits directly below it on the stack.
			Tap(Item(chronicles, "_familyTreeButton"));
			Host.Run(0.2f, Frame);
			Assert.Equal("Family tree", Top<MiniGame.HeaderUi>().transform.Find("Title").GetComponent<TMPro.TextMeshPro>().text);
			MiniGame.DocumentGame.DocumentGameUi document = Assert.IsType<MiniGame.DocumentGame.DocumentGameUi>(Ui.getObjectAtIndex(Ui.getObjectCount() - 2));
			Assert.Equal("FamilyTree", document.PlayerItem.Key);
			Assert.NotNull(document.GetComponentInChildren<MiniGame.DocumentGame.DocumentUi>());
			Assert.Empty(Errors());
		}
	}
}
