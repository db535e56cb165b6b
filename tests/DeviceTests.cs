/*
 * Exercises the game's native-device layer against the DeviceNative stub. Each test drives a
 * game-side wrapper, such as NativeTool, the alert, mail and text-input views, WebView, the store,
 * video, the spinner, bundles, image-effect rooms, the preloader or MultiRoomHandler. It advances
 * the host with Step or Run, then reads back what the stub recorded through its Stub_ getters, or
 * injects device answers through Stub_ setters and stub presses. Every test except the
 * missing-bundle one ends by asserting Errors() is empty, so a logged error fails a test even when
 * its other checks pass.
 */
using System.Collections.Generic;
using Shared;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DeviceNativeToolTests : DeviceTest
	{
		[Fact]
		public void TheGameReadsAndDrivesTheDevice()
		{
			// A new process: its first scene waits while the device downloads the expansion.
			NewProcess();
			// The stub reports an expansion download in progress, which is expected to hold the
			// game in InitialScene for the whole first second; clearing it further down lets the
			// scene move on.
			DeviceNative.Stub_SetDownloadingExpansion(true);
			// Read back unchanged through GetVersionName further down; the test also expects
			// DebugManager.IsDebug to be true with this version name set.
			DeviceNative.Stub_SetVersionName("2.1d");
			// Each factory builds what its level name needs; InitialScene_Ui gives the first scene
			// a UI room.
			Host.RegisterLevel("InitialScene", () => new GameObject("InitialScene").AddComponent<InitialScene>());
			Host.RegisterLevel("Next", () => new GameObject("Scene").AddComponent<DefaultScene>());
			Host.RegisterLevel("InitialScene_Ui", () => StartScenes.Room<UiObject>("InitialScene_Ui"));
			Application.LoadLevel(0);
			Host.Run(1f, Frame);
			Assert.Equal("InitialScene", Application.loadedLevelName);
			DeviceNative.Stub_SetDownloadingExpansion(false);
			// Half a second after the download flag clears is enough for the change to the Next
			// level.
			Host.Run(0.5f, Frame);
			Assert.Equal("Next", Application.loadedLevelName);
			Assert.True(SingletonBehavior<DebugManager>.Instance.IsDebug);

			// Where possible each NativeTool call is checked twice: the stub records the argument,
			// and the native layer writes a log line for the call.
			NativeTool.OpenUrl(AppText.Url_Terms);
			Assert.Equal("http://studio.example/terms", DeviceNative.Stub_GetLastUrl());
			Assert.Contains("native: OpenUrl http://studio.example/terms", Log);
			NativeTool.OpenAppStore("12345");
			Assert.Equal("12345", DeviceNative.Stub_GetLastAppStoreId());
			// The test expects the id just set as the bundle id to count as installed, and a
			// different id not to.
			DeviceNative.Stub_SetBundleId("com.example.other");
			Assert.Equal("com.example.other", NativeTool.GetBundleId());
			Assert.Equal("2.1d", NativeTool.GetVersionName());
			Assert.True(NativeTool.CheckIsAppInstalled("com.example.other"));
			Assert.False(NativeTool.CheckIsAppInstalled("com.example.game"));
			// Sleep is turned off, checked in the stub, then turned back on.
			NativeTool.SetIsSleepEnabled(false);
			Assert.False(DeviceNative.Stub_GetIsSleepEnabled());
			NativeTool.SetIsSleepEnabled(true);
			// With no external media stubbed, playback reads false and the volume reads its full
			// value of 1.
			Assert.False(NativeTool.GetIsExternalMediaPlaying());
			Assert.Equal(1f, NativeTool.GetExternalMediaVolume());
			Assert.Empty(Errors());
		}
	}

	public class DeviceAlertTests : DeviceTest
	{
		/// <summary>
		/// Shows a two-button alert and steps a thirtieth of a second so the alert reaches the
		/// stub. "No" records -1 while "Yes" records the index it is called with, so a list of [1]
		/// means Yes ran with index 1.
		/// </summary>
		static AlertView Show(List<int> pressed)
		{
			AlertView alert = new GameObject("Host").AddComponent<AlertView>();
			alert.Title = "Rate";
			alert.Message = "Please";
			alert.addButton("No", (a, i) => pressed.Add(-1));
			alert.addButton("Yes", (a, i) => pressed.Add(i));
			Host.Step(1f / 30f);
			return alert;
		}

		[Fact]
		public void PressingAButtonRunsItsHandlerOnceAndTheAlertGoesAway()
		{
			List<int> pressed = new List<int>();
			AlertView alert = Show(pressed);
			Assert.Equal("Rate", DeviceNative.Stub_GetAlertTitle());
			Assert.Equal("Please", DeviceNative.Stub_GetAlertMessage());
			Assert.Equal(2, DeviceNative.Stub_GetAlertButtonCount());

			// Pressing index 1, the second button, returns true from the stub; after a frame the
			// handler has run, the alert component is destroyed and no NativeCallback object
			// remains.
			Assert.True(DeviceNative.Stub_AlertView_PressButton(1));
			Host.Step(Frame);
			Assert.Equal(new[] { 1 }, pressed);
			// Unity's overloaded == makes a destroyed component compare equal to null, which
			// Assert.Null would not detect.
			Assert.True(alert == null);
			Assert.Null(GameObject.Find("NativeCallback"));
			// A second press finds no alert: the stub returns false and the list stays [1].
			Assert.False(DeviceNative.Stub_AlertView_PressButton(1));
			Host.Step(Frame);
			Assert.Equal(new[] { 1 }, pressed);
			Assert.Empty(Errors());
		}

		[Fact]
		public void AnIndexOutsideTheButtonsRunsNone()
		{
			List<int> pressed = new List<int>();
			AlertView alert = Show(pressed);
			// Index 2 is past the two buttons, 0 and 1: no handler runs, yet the alert is still
			// removed.
			Assert.True(DeviceNative.Stub_AlertView_PressButton(2));
			Host.Step(Frame);
			Assert.Empty(pressed);
			Assert.True(alert == null);
			Assert.Empty(Errors());
		}
	}

	public class DeviceMailTests : DeviceTest
	{
		[Fact]
		public void ClosingTheMailViewRaisesOnCloseWithTheDevicesStatus()
		{
			MailView mail = new GameObject("Host").AddComponent<MailView>();
			mail.Subject = "Feedback";
			mail.Body = "Hello";
			mail.addRecipient("a@studio.example");
			// The empty recipient is expected to be dropped: the stub reports only the other two,
			// joined by a comma with no space.
			mail.addRecipient("");
			mail.addRecipient("b@studio.example");
			mail.addAttachment("log.txt", "text/plain", new byte[] { 1, 2, 3 });
			List<MailViewStatus> closed = new List<MailViewStatus>();
			mail.OnClose += view => closed.Add(view.Status);
			Host.Step(Frame);
			Assert.Equal("Feedback", DeviceNative.Stub_GetMailSubject());
			Assert.Equal("a@studio.example,b@studio.example", DeviceNative.Stub_GetMailRecipients());

			// The stub closes the view with Sent; OnClose sees that status in view.Status, the
			// view is destroyed, and a second close returns false because no mail view remains.
			Assert.True(DeviceNative.Stub_MailView_Close((int)MailViewStatus.Sent));
			Host.Step(Frame);
			Assert.Equal(new[] { MailViewStatus.Sent }, closed);
			Assert.True(mail == null);
			Assert.False(DeviceNative.Stub_MailView_Close((int)MailViewStatus.Cancelled));
			Assert.Empty(Errors());
		}
	}

	public class DeviceTextInputTests : DeviceTest
	{
		[Fact]
		public void TheKeyboardReportsChangesCutToTheLimitAndClosesOnce()
		{
			TextInputView input = new GameObject("Host").AddComponent<TextInputView>();
			// With a limit of 5, longer typed text is cut: "abcdefg" becomes "abcde" both in the
			// change report and on the keyboard.
			input.MaxCharacters = 5;
			List<string> changes = new List<string>();
			int closed = 0;
			input.OnTextChanged += view => changes.Add(view.getText());
			input.OnClosed += view => closed++;
			// open seeds the keyboard with "ab"; that initial text is not reported as a change, so
			// the list starts at "abc".
			input.open("ab");
			Host.Step(Frame);
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.Current;
			Assert.True(input.IsOpened);
			Assert.Equal("ab", keyboard.text);

			keyboard.text = "abc";
			Host.Step(Frame);
			keyboard.text = "abcdefg";
			Host.Step(Frame);
			Assert.Equal(new[] { "abc", "abcde" }, changes);
			Assert.Equal("abcde", keyboard.text);

			// Both flags are set to end the keyboard session; after one frame the view reports it
			// is closed.
			keyboard.active = false;
			keyboard.done = true;
			Host.Step(Frame);
			Assert.False(input.IsOpened);
			// setText still raises OnTextChanged after the keyboard has closed.
			input.setText("xyz");
			Assert.Equal("xyz", changes[changes.Count - 1]);
			// The count of 1 after the destroy shows OnClosed was raised once over the keyboard
			// close and the destroy together.
			Object.Destroy(input);
			Host.Step(Frame);
			Assert.Equal(1, closed);
			Assert.Empty(Errors());
		}
	}

	public class DeviceDebugMenuTests : DeviceTest
	{
		[Fact]
		public void TheLoadSceneButtonLoadsTheLevelWhoseNumberIsTyped()
		{
			DeviceNative.Stub_SetVersionName("1.0d");
			LoadPlainScene();
			// The menu is built by hand: a Close button and a DebugButton template with a
			// TextMeshPro label are injected into its private fields, and the test later finds a
			// "Load Scene" entry by its label text.
			Host.RegisterLevel("DebugMenu_Ui", () => {
				DebugMenuUi menu = StartScenes.Room<DebugMenuUi>("DebugMenu_Ui");
				Host.SetField(menu, "_closeButton", StartScenes.Button(menu.gameObject, "Close", new Vector3(0f, 2f, 0f)));
				GameObject template = StartScenes.Button(menu.gameObject, "DebugButton", new Vector3(0f, 1f, 0f)).Tk2dUiItem.gameObject;
				StartScenes.Child(template, "Label").AddComponent<TMPro.TextMeshPro>();
				Host.SetField(menu, "_debugButtonPrefab", template);
			});
			Host.RegisterLevel("Second", () => new GameObject("Scene").AddComponent<DefaultScene>());

			Host.Run(0.6f, Frame);
			// Five simultaneous touches for one frame, then none, are expected to put the debug
			// menu on top of the UI stack within the next second.
			Host.SetTouches(new Touch { fingerId = 0 }, new Touch { fingerId = 1 }, new Touch { fingerId = 2 }, new Touch { fingerId = 3 }, new Touch { fingerId = 4 });
			Host.Step(Frame);
			Host.SetTouches();
			Host.Run(1f, Frame);
			Assert.IsType<DebugMenuUi>(SingletonBehavior<UiManager>.Instance.getTopObject());

			// The entry is found by its label text, and the tap goes to its parent object's screen
			// position through the tk2d camera.
			GameObject button = System.Array.Find(Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.text == "Load Scene").transform.parent.gameObject;
			Host.Tap(tk2dCamera.Instance.GetComponent<Camera>().WorldToScreenPoint(button.transform.position));
			Host.Step(Frame);
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.Current;
			Assert.True(keyboard.active);
			// Typing 2 and then closing the keyboard is expected to load the level registered as
			// Second.
			keyboard.text = "2";
			Host.Step(Frame);
			keyboard.active = false;
			keyboard.done = true;
			Host.Run(0.2f, Frame);
			Assert.Equal("Second", Application.loadedLevelName);
			Assert.Empty(Errors());
		}
	}

	public class DeviceWebViewTests : DeviceTest
	{
		[Fact]
		public void AWebPageLoadsAndIsDestroyedWhenTheUserClosesIt()
		{
			// Opening a URL hands it to the stub at once, before any frame runs.
			WebView view = WebView.OpenUrl(AppText.Url_Terms);
			view.addNavigationBar("Back", "Close");
			List<string> events = new List<string>();
			// Handlers are attached after OpenUrl returns and still see the load, which is
			// reported only once frames run.
			view.OnLoaded += v => events.Add("loaded " + v.getState());
			view.OnError += v => events.Add("error");
			view.OnDestroyed += v => events.Add("destroyed");
			Assert.Equal("http://studio.example/terms", DeviceNative.Stub_GetWebViewUrl());
			Host.Run(0.2f, Frame);
			Assert.Equal(new[] { "loaded Loaded" }, events);

			// Closing from the device side raises OnDestroyed and removes the view; no second
			// loaded event and no error appear.
			Assert.True(DeviceNative.Stub_WebView_Close());
			Host.Run(0.1f, Frame);
			Assert.Equal(new[] { "loaded Loaded", "destroyed" }, events);
			Assert.True(view == null);
			Assert.Empty(Errors());
		}

		[Fact]
		public void HtmlShowsAndAPageThatFailsRaisesErrorAndGoesAway()
		{
			WebView html = WebView.OpenHtml("<p>Hi</p>");
			// HTML content is recorded in the same stub field as a URL.
			Assert.Equal("<p>Hi</p>", DeviceNative.Stub_GetWebViewUrl());
			Host.Run(0.2f, Frame);
			Assert.Equal(WebViewState.Loaded, html.getState());
			Object.Destroy(html.gameObject);

			// An empty URL is expected to fail: OnError comes first, then OnDestroyed, and the
			// view is gone.
			WebView view = WebView.OpenUrl("");
			List<string> events = new List<string>();
			view.OnLoaded += v => events.Add("loaded");
			view.OnError += v => events.Add("error");
			view.OnDestroyed += v => events.Add("destroyed");
			Host.Run(0.2f, Frame);
			Assert.Equal(new[] { "error", "destroyed" }, events);
			Assert.True(view == null);
			Assert.Empty(Errors());
		}
	}

	public class DeviceStoreTests : DeviceTest
	{
		[Fact]
		public void TheStoreListsProductsAndAnswersUnpaid()
		{
			LoadPlainScene();
			StoreManager store = SingletonBehavior<StoreManager>.Instance;
			List<string> done = new List<string>();
			// Products are requested by id; the completion callback runs after one frame, and the
			// store is then Ready.
			store.requestProducts(() => done.Add("requested"), "device.one", "device.two");
			Host.Step(Frame);
			Assert.Equal(new[] { "requested" }, done);
			Assert.True(store.getDidRequestProducts());
			Assert.Equal(StoreManagerState.Ready, store.getState());
			Assert.Contains(store.getProducts(), p => p.identifier == "device.two");
			StoreProduct product = store.getProduct("device.one");
			Assert.Equal("device.one", product.identifier);
			// An unknown id still returns a product, whose identifier is null, and reading it does
			// not throw.
			Assert.Null(store.getProduct("device.unknown").identifier);

			// With the stub, the buy callback sees the product as Failed; it runs before the
			// restore callback, though both were queued before the same frame.
			store.buyProduct("device.one", id => done.Add("bought " + id + " " + store.getProductState(id)));
			store.restoreTransactions(() => done.Add("restored"));
			Host.Step(Frame);
			Assert.Equal(new[] { "requested", "bought device.one Failed", "restored" }, done);
			// provideProduct leaves a Failed product Failed.
			store.provideProduct("device.one");
			Assert.Equal(StoreProductState.Failed, store.getProductState("device.one"));

			// Marking a product purchased in the stub shows in getProductState at once, without a
			// frame step.
			DeviceNative.Stub_Store_SetProductPurchased("device.two");
			Assert.Equal(StoreProductState.Purchased, store.getProductState("device.two"));
			Assert.Empty(Errors());
		}
	}
}

namespace Tests
{
	public class DeviceVideoTests : DeviceTest
	{
		[Fact]
		public void AVideoPlaysInGameTimeLoopsToItsMaxAndCompletes()
		{
			// A stubbed duration of 0.5 s with a loop max of 2 gives about 1 s of play: still
			// Playing after the first frame plus 0.8 s, Done after 0.2 s more.
			DeviceNative.Stub_SetVideoDuration(0.5f);
			VideoTexture video = null;
			// Path and auto-play are private fields, set by reflection inside the build callback.
			Host.Build(() => {
				GameObject screen = new GameObject("Screen");
				screen.AddComponent<MeshRenderer>();
				video = screen.AddComponent<VideoTexture>();
				Host.SetField(video, "_videoPath", "Videos/Intro.mp4");
				Host.SetField(video, "_shouldAutoPlay", true);
			});
			video.setLoopMax(2);
			List<string> events = new List<string>();
			video.OnVideoReady += v => events.Add("ready");
			video.OnVideoComplete += v => events.Add("complete");
			// The renderer stays hidden until the video is ready; the ready frame then shows it
			// with a texture of the stubbed size, 640 by 360 here.
			Renderer renderer = video.GetComponent<Renderer>();
			Assert.False(renderer.enabled);

			Host.Step(Frame);
			Assert.Equal(new[] { "ready" }, events);
			Assert.True(renderer.enabled);
			Assert.Equal(640, renderer.material.mainTexture.width);
			Assert.Equal(360, renderer.material.mainTexture.height);
			Host.Run(0.8f, Frame);
			Assert.Equal(VideoTextureState.Playing, video.getState());
			Host.Run(0.2f, Frame);
			Assert.Equal(VideoTextureState.Done, video.getState());
			// By half a second later, complete is in the list once, after ready.
			Host.Run(0.5f, Frame);
			Assert.Equal(new[] { "ready", "complete" }, events);

			// Another video is hidden until it is ready, then shown at its own size.
			DeviceNative.Stub_SetVideoSize(320, 240);
			// setPath hides the renderer at once; the next frame brings a second ready and the new
			// 320-wide texture.
			video.setPath("Videos/Outro.mp4");
			Assert.False(renderer.enabled);
			Host.Step(Frame);
			Assert.Equal(new[] { "ready", "complete", "ready" }, events);
			Assert.True(renderer.enabled);
			Assert.Equal(320, renderer.material.mainTexture.width);
			Assert.Empty(Errors());
		}

		[Fact]
		public void TheActivityIndicatorShowsAndHidesWithItsComponent()
		{
			LoadPlainScene();
			Camera camera = tk2dCamera.Instance.GetComponent<Camera>();
			GameObject spinner = new GameObject("Spinner");
			// The spinner sits at a quarter of the screen width and three quarters of its height;
			// the stub reports that position normalised as 0.25 and 0.75, compared to three
			// decimals.
			spinner.transform.position = camera.ScreenToWorldPoint(new Vector3(Screen.width * 0.25f, Screen.height * 0.75f, 0f));
			ActivityIndicator indicator = spinner.AddComponent<ActivityIndicator>();
			Host.Step(Frame);
			float x, y;
			// The stub returns 1 while the spinner is shown, 0 while the component is disabled and
			// -1 once its object is destroyed.
			Assert.Equal(1, DeviceNative.Stub_GetActivityIndicator(out x, out y));
			Assert.Equal(0.25f, x, 3);
			Assert.Equal(0.75f, y, 3);
			// Disabling and re-enabling take effect without a frame step.
			indicator.enabled = false;
			Assert.Equal(0, DeviceNative.Stub_GetActivityIndicator(out x, out y));
			indicator.enabled = true;
			Assert.Equal(1, DeviceNative.Stub_GetActivityIndicator(out x, out y));
			Object.Destroy(spinner);
			Host.Step(Frame);
			Assert.Equal(-1, DeviceNative.Stub_GetActivityIndicator(out x, out y));
			Assert.Empty(Errors());
		}
	}

	public class DeviceBundleTests : DeviceTest
	{
		[Fact]
		public void BundlesLoadFromBytesAndFromTheResourcePath()
		{
			// Bundles by name are read relative to this data folder.
			Host.DataPath = DataFolder;
			AssetBundle fromBytes = null;
			// One bundle is loaded from a TextAsset's bytes and the other by name from the folder;
			// both are checked after one short run.
			AssetBundleManager.Instance.loadBundle(Resources.Load<TextAsset>("Bundles/Intro"), bundle => fromBytes = bundle);
			string read = null, error = "none";
			AssetBundleManager.Instance.loadBundle("Office", www => { read = www.text; error = www.error; });
			Host.Run(0.1f, Frame);
			Assert.NotNull(fromBytes);
			Assert.Equal("office bundle", read);
			Assert.Null(error);
			// Neither load leaves an object named after its bundle in the scene.
			Assert.Null(GameObject.Find("Intro"));
			Assert.Null(GameObject.Find("Office"));
			// The path load also writes a timing line to the log.
			Assert.Contains(Log, line => line.StartsWith("Loaded Office in "));
			Assert.Empty(Errors());
		}

		[Fact]
		public void AMissingBundleLogsTheErrorAndStillCallsBack()
		{
			Host.DataPath = DataFolder;
			int called = 0;
			// The callback still runs exactly once for a missing bundle, and the logged error
			// names the requested path under AssetBundles with the .unity3d extension.
			AssetBundleManager.Instance.loadBundle("Missing", www => called++);
			Host.Run(0.1f, Frame);
			Assert.Equal(1, called);
			Assert.Null(GameObject.Find("Missing"));
			Assert.Contains(Errors(), line => line.Contains("Failed to load bundle at path: file://") && line.Contains("AssetBundles/Missing.unity3d"));
		}
	}

	public class DeviceImageEffectTests : DeviceTest
	{
		[Fact]
		public void ARoomRendersIntoTheMonitorsTexture()
		{
			// The room carries its own camera with an ImageEffectCamera set to 256 by 128; the
			// monitor below asks for scene Monitors and room Feed, which the test expects to load
			// this level.
			Host.RegisterLevel("Monitors_Feed", () => {
				GameObject room = RoomLevel("Monitors_Feed");
				GameObject lens = new GameObject("Lens");
				lens.transform.parent = room.transform;
				lens.AddComponent<Camera>();
				Host.SetField(lens.AddComponent<ImageEffectCamera>(), "_resolution", new Vector2(256f, 128f));
			});
			LoadPlainScene();
			new GameObject("Eye").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
			ImageEffectTexture monitor = null;
			Host.Build(() => {
				GameObject screen = new GameObject("Monitor");
				screen.AddComponent<MeshRenderer>();
				monitor = screen.AddComponent<ImageEffectTexture>();
				Host.SetField(monitor, "_sceneName", "Monitors");
				Host.SetField(monitor, "_roomName", "Feed");
			});
			List<Room> loaded = new List<Room>();
			monitor.OnRoomLoaded += loaded.Add;
			Host.Run(0.1f, Frame);

			// One room loads under the current scene. Its camera renders into the texture now on
			// the monitor's material, which is 256 wide from the set resolution, and the camera
			// points back to the monitor.
			Assert.Single(loaded);
			Assert.Equal("Monitors_Feed", loaded[0].name);
			Assert.Same(Scene.Current().transform, loaded[0].transform.parent);
			Texture texture = monitor.GetComponent<Renderer>().material.mainTexture;
			Assert.Same(monitor.EffectCamera.GetComponent<Camera>().targetTexture, texture);
			Assert.Equal(256, texture.width);
			Assert.Same(monitor, monitor.EffectCamera.EffectTexture);
			Assert.True(monitor.EffectCamera.DidRender);

			// Destroying the monitor also removes the loaded room and the render texture within a
			// frame.
			Object.Destroy(monitor.gameObject);
			Host.Step(Frame);
			Assert.True(loaded[0] == null);
			Assert.True(texture == null);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ThePreloaderParksEachSceneRootAndReportsProgress()
		{
			// The level's one root, Office, holds two renderers, one with a texture and one
			// without.
			Host.RegisterLevel("Preloader_Office", () => {
				GameObject office = new GameObject("Office");
				GameObject desk = new GameObject("Desk");
				desk.transform.parent = office.transform;
				desk.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = new Texture2D(4, 4) };
				GameObject lamp = new GameObject("Lamp");
				lamp.transform.parent = office.transform;
				lamp.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			});
			LoadPlainScene();
			ScenePreloader preloader = null;
			Host.Build(() => {
				preloader = new GameObject("Preloader").AddComponent<ScenePreloader>();
				// Only Office is listed, so progress goes from 0 to 1 once that scene is parked.
				Host.SetField(preloader, "_preloaderScenes", new List<string> { "Office" });
			});
			Assert.Equal(0f, preloader.getProgress());
			Host.Run(0.2f, Frame);
			Assert.Equal(1f, preloader.getProgress());
			// The scene root now hangs under the preloader and is inactive.
			Transform office = preloader.transform.Find("Office");
			Assert.NotNull(office);
			Assert.False(office.gameObject.activeSelf);
			Assert.Contains(Log, line => line.StartsWith("Preload time: "));

			// Loading another level leaves the parked root in place.
			Application.LoadLevel("Plain");
			Host.Step(Frame);
			Assert.False(office == null);
			Assert.Empty(Errors());
		}

		[Fact]
		public void TheMultiRoomHandlerCallsBackOnceAllItsRoomsAreIn()
		{
			Host.RegisterLevel("Multi_A", () => RoomLevel("Multi_A"));
			Host.RegisterLevel("Multi_B", () => RoomLevel("Multi_B"));
			LoadPlainScene();
			List<MultiRoomHandler> done = new List<MultiRoomHandler>();
			// The handler waits for 2 rooms; after it has handed out two callbacks, getCallback
			// returns null.
			MultiRoomHandler handler = new MultiRoomHandler(done.Add, 2);
			RoomManager rooms = SingletonBehavior<RoomManager>.Instance;
			// B is requested before A, and the rooms are indexed in that order: B at 0, A at 1.
			rooms.loadRoom(new RoomLoadData("Multi", "B", handler.getCallback()));
			rooms.loadRoom(new RoomLoadData("Multi", "A", handler.getCallback()));
			Assert.Null(handler.getCallback());
			Host.Run(0.1f, Frame);

			// Once both rooms are in, the done callback has run once with the handler, and the
			// rooms are active.
			Assert.Equal(new[] { handler }, done);
			Assert.Equal("Multi_B", handler.getRoom(0).name);
			Assert.Equal("Multi_A", handler.getRoomComponent<Room>(1).name);
			Assert.True(handler.getRoom(0).gameObject.activeSelf);
			Assert.Empty(Errors());
		}
	}
}
