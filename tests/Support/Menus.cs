/*
 * Builds each menu scene and room in code under the level names the game loads, then drives them
 * the way a player would. The constructor empties the recorded analytics events, adds the
 * Data/Menus resource folder beside the tests folder, and registers the level builders.
 * StartMainMenu marks the title as already shown through a private static field, loads MainMenu
 * (directly, or through another level and the SceneLoader) and returns the UiManager's top object.
 * The builders fill the game classes' private fields by reflection, and Tap, Swipe and the
 * read-back helpers work on whatever the UiManager and the loaded scene hold at that moment.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The menus' scenes and rooms as their scene files would hold them (with StartScenes' helpers),
	/// the main menu started as the game reaches it, taps through the UI camera, and read-backs of
	/// what the device stand-in and analytics recorded.
	/// </summary>
	public abstract class MenuTest : GameTest
	{
		/// <summary>
		/// Colour of each settings toggle's Off button; the On button is white, so a test can tell
		/// the two apart by sprite colour.
		/// </summary>
		protected static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);
		/// <summary>
		/// Read from the singleton on each access rather than cached.
		/// </summary>
		protected static UiManager Ui { get { return SingletonBehavior<UiManager>.Instance; } }


		/// <summary>
		/// xUnit creates a new instance for each test, so each test starts with an empty analytics
		/// list and freshly registered builders.
		/// </summary>
		protected MenuTest()
		{
			FlurryAnalytics.Events.Clear();
			Host.AddResourceFolder(DataFolder());
			RegisterLevels();
		}

		/// <summary>
		/// CallerFilePath fills in this source file's compile-time path, e.g.
		/// .../tests/Support/Menus.cs; two GetDirectoryName calls climb to .../tests, giving
		/// .../tests/Data/Menus. Callers pass no argument.
		/// </summary>
		static string DataFolder([System.Runtime.CompilerServices.CallerFilePath] string support = "")
		{
			return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(support)), "Data", "Menus");
		}

		/// <summary>
		/// Writes MainMenuScene's private static _didLoadTitle flag. Because the field is static,
		/// the value outlives scene loads.
		/// </summary>
		protected static void SetTitleShown(bool shown)
		{
			typeof(MainMenuScene).GetField("_didLoadTitle", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, shown);
		}

		/// <summary>The main menu reached as after the title: MainMenu_Ui pushed and the scene events begun.</summary>
		protected MainMenu.MainMenuUi StartMainMenu(string fromLevel = null)
		{
			// Set before any load, so the MainMenuScene sees the title as already shown when it
			// starts.
			SetTitleShown(true);
			// With a level given, that level loads and gets one frame, and then the main menu is
			// requested through the SceneLoader instead of loaded directly.
			if (fromLevel != null)
			{
				Application.LoadLevel(fromLevel);
				Host.Step(Frame);
				SingletonBehavior<SceneLoader>.Instance.loadScene("MainMenu");
			}
			else
				Application.LoadLevel("MainMenu");
			// The half-second run lets the menu load. The scene events are a 60-second wait (see
			// RegisterLevels), so they are still running when this returns.
			Host.Run(0.5f, Frame);
			// Assert.IsType fails the test unless the top object is exactly MainMenuUi, not a
			// subclass, and it returns the object already typed.
			return Assert.IsType<MainMenu.MainMenuUi>(Ui.getTopObject());
		}

		protected static void Tap(UiItem item) { Tap(item.Tk2dUiItem.gameObject); }

		/// <summary>
		/// Projects the object's pivot, not its collider centre, through the UI camera's Camera
		/// component to screen pixels. It taps there and then steps one more frame before
		/// returning.
		/// </summary>
		protected static void Tap(GameObject button)
		{
			Camera camera = Ui.getUiCamera().GetComponent<Camera>();
			Host.Tap(camera.WorldToScreenPoint(button.transform.position), Frame);
			Host.Step(Frame);
		}

		/// <summary>A one-finger drag through the given screen points, a frame each, then the release.</summary>
		protected static void Swipe(params Vector2[] points)
		{
			for (int i = 0; i < points.Length; ++i)
			{
				Host.Touch(points[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved);
				Host.Step(Frame);
			}
			Host.Touch(points[points.Length - 1], TouchPhase.Ended);
			Host.Step(Frame);
		}

		/// <summary>
		/// Asserts the exact type and fails the test otherwise; MiniGameTest.Top instead returns
		/// null.
		/// </summary>
		protected static T Top<T>() where T : UiObject { return Assert.IsType<T>(Ui.getTopObject()); }

		/// <summary>
		/// Reads a private instance field declared on the screen's runtime type. With these flags,
		/// private fields of base classes are not searched, and an unknown name makes GetField
		/// return null, so GetValue throws.
		/// </summary>
		protected static UiItem Item(UiObject screen, string field)
		{
			return (UiItem)screen.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
		}

		/// <summary>
		/// Clip names of the AudioSources that FindObjectsOfType returns whose isPlaying is true at
		/// this moment.
		/// </summary>
		protected static string[] Playing()
		{
			return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
		}

		/// <summary>
		/// True when any recorded event has exactly this Kind and a Name equal to name.ToString().
		/// </summary>
		protected static bool Logged(string kind, AppText name)
		{
			return FlurryAnalytics.Events.Any(e => e.Kind == kind && e.Name == name.ToString());
		}

		/// <summary>Scene events: an ActionRoot with a sequence of the given actions as children.</summary>
		protected static SequenceGroup SceneEvents(Scene scene, bool autoPlay)
		{
			GameObject events = new GameObject("SceneEvents");
			events.transform.parent = scene.transform;
			Host.SetField(events.AddComponent<ActionRoot>(), "_autoPlay", autoPlay);
			SequenceGroup group = events.AddComponent<SequenceGroup>();
			Host.SetField(scene, "_sceneEvents", group);
			return group;
		}

		protected static T Action<T>(ActionGroup group, string name) where T : ActionBehavior
		{
			GameObject action = new GameObject(name);
			action.transform.parent = group.transform;
			return action.AddComponent<T>();
		}

		protected static TextMeshPro Text(GameObject parent, string name)
		{
			return StartScenes.Child(parent, name).AddComponent<TextMeshPro>();
		}

		/// <summary>A button carrying a sprite and a label, as the toggles' buttons are.</summary>
		protected static UiItem LabelledButton(GameObject parent, string name, Vector3 position, Color color)
		{
			UiItem button = StartScenes.Button(parent, name, position);
			// The sprite colour is what tells On (white) from Off (Grey) in the settings toggles.
			button.Tk2dUiItem.gameObject.AddComponent<tk2dSprite>().color = color;
			button.Tk2dUiItem.gameObject.AddComponent<TextMeshPro>();
			return button;
		}

		static void Buttons(UiObject screen, params string[] fields)
		{
			for (int i = 0; i < fields.Length; ++i)
				Host.SetField(screen, fields[i], StartScenes.Button(screen.gameObject, fields[i], new Vector3(0f, 2f - i, 0f)));
		}

		static void Header(UiObject screen)
		{
			MainMenu.HeaderUi header = StartScenes.Child(screen.gameObject, "Header").AddComponent<MainMenu.HeaderUi>();
			Host.SetField(header, "_backButton", StartScenes.Button(header.gameObject, "BackButton", new Vector3(-3f, 2.5f, 0f)));
		}

		/// <summary>
		/// The main menu scene (its scene events a long wait, so their start shows), then the start's
		/// levels and rooms, then the menus' rooms and the levels they load.
		/// </summary>
		static void RegisterLevels()
		{
			Host.RegisterLevel("MainMenu", () => {
				MainMenuScene scene = new GameObject("MainMenuScene").AddComponent<MainMenuScene>();
				// A single WaitForDuration of 60 seconds that does not auto-play, which outlasts
				// StartMainMenu's half-second run.
				Host.SetField(Action<WaitForDuration>(SceneEvents(scene, false), "Wait"), "_duration", 60f);
			});
			StartScenes.RegisterLevels();
			foreach (string level in new[] { "GameCredits", "MainGame_Episode1_Intro", "MainGame_Episode1_Lab" })
			{
				// Copied into a loop-local so that each builder names its object after its own
				// level, whatever the compiler's rules for capturing a foreach variable.
				string name = level;
				// These levels hold only a DefaultScene, which is enough to see that the menu
				// loaded them.
				Host.RegisterLevel(name, () => new GameObject(name).AddComponent<DefaultScene>());
			}

			Host.RegisterLevel("EpisodesMenu_Ui", () => {
				EpisodesMenu.EpisodesMenuUi menu = StartScenes.Room<EpisodesMenu.EpisodesMenuUi>("EpisodesMenu_Ui");
				// Two episode buttons at y = 2 and 1, then the shared header.
				Buttons(menu, "_episode1Button", "_episode2Button");
				Header(menu);
			});
			Host.RegisterLevel("ExtrasMenu_Ui", () => {
				ExtrasMenu.ExtrasMenuUi menu = StartScenes.Room<ExtrasMenu.ExtrasMenuUi>("ExtrasMenu_Ui");
				Buttons(menu, "_chroniclesButton", "_musicButton", "_creditsButton", "_infoButton");
				Header(menu);
			});
			Host.RegisterLevel("InfoScreen_Ui", () => {
				InfoScreen.InfoScreenUi info = StartScenes.Room<InfoScreen.InfoScreenUi>("InfoScreen_Ui");
				Buttons(info, "_facebookButton", "_twitterButton", "_emailButton", "_signUpButton", "_termsButton");
				Header(info);
			});
			Host.RegisterLevel("SettingsMenu_Ui", () => {
				SettingsMenu.SettingsMenuUi settings = StartScenes.Room<SettingsMenu.SettingsMenuUi>("SettingsMenu_Ui");
				Buttons(settings, "_controlsButton");
				string[] toggles = { "_musicToggle", "_sfxToggle", "_subtitlesToggle" };
				// Each toggle is a child one unit below the previous one (y = 1, 0, -1). It holds
				// a white On button at x = -1.1 and a Grey Off button at x = 1.1, and is stored
				// both in its BinaryToggle and in the settings field of the same name.
				for (int i = 0; i < toggles.Length; ++i)
				{
					GameObject toggleObject = StartScenes.Child(settings.gameObject, toggles[i]);
					toggleObject.transform.localPosition = new Vector3(0f, 1f - i, 0f);
					SettingsMenu.BinaryToggle toggle = toggleObject.AddComponent<SettingsMenu.BinaryToggle>();
					Host.SetField(toggle, "_onButton", LabelledButton(toggleObject, "On", new Vector3(-1.1f, 0f, 0f), Color.white));
					Host.SetField(toggle, "_offButton", LabelledButton(toggleObject, "Off", new Vector3(1.1f, 0f, 0f), Grey));
					Host.SetField(settings, toggles[i], toggle);
				}
				Header(settings);
			});
			Host.RegisterLevel("SettingsMenu_ControlsMenu", () => {
				// The controls menu has only the shared header.
				Header(StartScenes.Room<SettingsMenu.ControlsMenuUi>("SettingsMenu_ControlsMenu"));
			});
			Host.RegisterLevel("Popup_Confirmation", () => {
				Popup.ConfirmationUi popup = StartScenes.Room<Popup.ConfirmationUi>("Popup_Confirmation");
				Host.SetField(popup, "_message", Text(popup.gameObject, "Message"));
				// Yes at y = 2 and No at y = 1, with the message text stored in _message.
				Buttons(popup, "_yesButton", "_noButton");
			});
			Host.RegisterLevel("EpisodeSelectMenu_Ui", () => {
				EpisodeSelectMenu.EpisodeSelectMenuUi menu = StartScenes.Room<EpisodeSelectMenu.EpisodeSelectMenuUi>("EpisodeSelectMenu_Ui");
				UiItem restart = StartScenes.Button(menu.gameObject, "RestartButton", new Vector3(0f, -2.5f, 0f));
				// The restart button carries an Animation child with a PingPongGroup whose root is
				// not set to auto-play, so nothing plays on load.
				GameObject animation = StartScenes.Child(restart.Tk2dUiItem.gameObject, "Animation");
				Host.SetField(animation.AddComponent<ActionRoot>(), "_autoPlay", false);
				animation.AddComponent<PingPongGroup>();
				Host.SetField(menu, "_restartButton", restart);
				Host.SetField(menu, "_titleTextMesh", Text(menu.gameObject, "Title"));
				GameObject container = StartScenes.Child(menu.gameObject, "Episodes");
				UiItem card = StartScenes.Button(container, "Episode", Vector3.zero);
				GameObject cardObject = card.Tk2dUiItem.gameObject;
				// The card's collider is enlarged to 3 by 4, so that a swipe starting anywhere on
				// the card begins on it.
				cardObject.GetComponent<BoxCollider>().size = new Vector3(3f, 4f, 0.2f);
				// The carousel takes swipes that start on a card.
				typeof(UiItem).GetField("_willCaptureTouches", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(card, false);
				EpisodeSelectMenu.Episode episode = cardObject.AddComponent<EpisodeSelectMenu.Episode>();
				cardObject.AddComponent<EpisodeSelectMenu.EpisodeItemHandler>();
				Host.SetField(episode, "_button", card);
				Host.SetField(episode, "_backgroundSprite", StartScenes.Child(cardObject, "Background").AddComponent<tk2dSprite>());
				Host.SetField(episode, "_textBoxSprite", StartScenes.Child(cardObject, "TextBox").AddComponent<tk2dSlicedSprite>());
				Host.SetField(episode, "_textMesh", Text(cardObject, "Text"));
				// The card is handed to the menu as _episodePrefab while it still sits in the
				// room's Episodes container.
				Host.SetField(menu, "_episodePrefab", cardObject);
			});
			Host.RegisterLevel("MusicMenu_Ui", () => {
				MusicMenu.MusicMenuUi menu = StartScenes.Room<MusicMenu.MusicMenuUi>("MusicMenu_Ui");
				GameObject area = StartScenes.Child(menu.gameObject, "ScrollArea");
				tk2dUIScrollableArea scrollArea = area.AddComponent<tk2dUIScrollableArea>();
				GameObject content = StartScenes.Child(area, "Content");
				// Rows are built inside Content, which is the scroll area's content container; the
				// menu gets a row spacing of 0.2.
				scrollArea.contentContainer = content;
				UiItem row = StartScenes.Button(content, "Music", new Vector3(0f, 2f, 0f));
				GameObject rowObject = row.Tk2dUiItem.gameObject;
				MusicMenu.Music music = rowObject.AddComponent<MusicMenu.Music>();
				Host.SetField(music, "_titleText", Text(rowObject, "Title"));
				Host.SetField(music, "_timeText", Text(rowObject, "Time"));
				Host.SetField(music, "_statusIcon", StartScenes.Child(rowObject, "Status").AddComponent<tk2dSprite>());
				Host.SetField(music, "_background", StartScenes.Child(rowObject, "Background"));
				Host.SetField(menu, "_musicObjectPrefab", rowObject);
				Host.SetField(menu, "_musicSpacing", 0.2f);
				Host.SetField(menu, "_scrollArea", scrollArea);
				Header(menu);
			});
			Host.RegisterLevel("ChroniclesMenu_Ui", () => {
				ChroniclesMenu.ChroniclesMenuUi chronicles = StartScenes.Room<ChroniclesMenu.ChroniclesMenuUi>("ChroniclesMenu_Ui");
				Buttons(chronicles, "_familyTreeButton");
				Header(chronicles);
			});
			Host.RegisterLevel("InventoryMenu_Ui", () => {
				InventoryMenu.InventoryMenuUi inventory = StartScenes.Room<InventoryMenu.InventoryMenuUi>("InventoryMenu_Ui");
				// Unlike the other rooms, this one has a plain back button among its four buttons
				// rather than the shared header.
				Buttons(inventory, "_backButton", "_informationButton", "_chroniclesButton", "_familyTreeButton");
				GameObject container = StartScenes.Child(inventory.gameObject, "Items");
				// The slot is parented to the room itself, not to the Items container given as
				// _itemContainer.
				UiItem slot = StartScenes.Button(inventory.gameObject, "Item", Vector3.zero);
				GameObject slotObject = slot.Tk2dUiItem.gameObject;
				slotObject.AddComponent<UiItemHandler>();
				InventoryMenu.Item item = slotObject.AddComponent<InventoryMenu.Item>();
				Host.SetField(item, "_button", slot);
				Host.SetField(item, "_newIndicator", StartScenes.Child(slotObject, "New"));
				GameObject sprite = StartScenes.Child(slotObject, "Sprite");
				// Unlike the other sprite children, the Sprite child gets a MeshRenderer before
				// its tk2dSprite.
				sprite.AddComponent<MeshRenderer>();
				Host.SetField(item, "_itemSprite", sprite.AddComponent<tk2dSprite>());
				Host.SetField(item, "_itemBorder", StartScenes.Child(slotObject, "Border").AddComponent<tk2dSprite>());
				Host.SetField(item, "_grayscaleShader", Shader.Find("Grayscale"));
				Host.SetField(item, "_lockSprite", StartScenes.Child(slotObject, "Lock").AddComponent<tk2dSprite>());
				Host.SetField(inventory, "_itemPrefab", slotObject);
				Host.SetField(inventory, "_itemContainer", container);
			});
			Host.RegisterLevel("DocumentGame_Ui", () => {
				MiniGame.DocumentGame.DocumentGameUi document = StartScenes.Room<MiniGame.DocumentGame.DocumentGameUi>("DocumentGame_Ui");
				Buttons(document, "_commentaryButton");
				Host.SetField(document, "_textMesh", Text(document.gameObject, "Text"));
				tk2dUIScrollableArea area = StartScenes.Child(document.gameObject, "ScrollArea").AddComponent<tk2dUIScrollableArea>();
				// The text scroll area's content is its own Content child, and the instruction is
				// a separate child of the room.
				area.contentContainer = StartScenes.Child(area.gameObject, "Content");
				Host.SetField(document, "_textScrollArea", area);
				Host.SetField(document, "_instructionObject", StartScenes.Child(document.gameObject, "Instruction"));
			});
			Host.RegisterLevel("DocumentGame_FamilyTree", () => {
				MiniGame.DocumentGame.DocumentUi tree = StartScenes.Room<MiniGame.DocumentGame.DocumentUi>("DocumentGame_FamilyTree");
				// The family-tree document's background sprite sits on the room object itself.
				Host.SetField(tree, "_backgroundSprite", tree.gameObject.AddComponent<tk2dSprite>());
			});
			// Registered as a prefab under a resources path rather than as a level, so this
			// builder returns the object. MiniGameTest registers a different layout under the same
			// path.
			Host.RegisterPrefab("Rooms/MiniGame/MiniGame_Header", () => {
				MiniGame.HeaderUi header = StartScenes.Room<MiniGame.HeaderUi>("MiniGame_Header");
				Host.SetField(header, "_iconSprite", StartScenes.Child(header.gameObject, "Icon").AddComponent<tk2dSprite>());
				Host.SetField(header, "_titleTextMesh", Text(header.gameObject, "Title"));
				Host.SetField(header, "_subtitleTextMesh", Text(header.gameObject, "Subtitle"));
				Host.SetField(header, "_backButton", StartScenes.Button(header.gameObject, "BackButton", new Vector3(-3f, 2.5f, 0f)));
				return header.gameObject;
			});
			Host.RegisterLevel("CreditsScreen_Ui", () => {
				CreditsScreen.CreditsScreenUi credits = StartScenes.Room<CreditsScreen.CreditsScreenUi>("CreditsScreen_Ui");
				GameObject slides = StartScenes.Child(credits.gameObject, "Slides");
				// Slides is both the custom-credits object and the parent of the single Slide text
				// used as _creditsObject.
				Host.SetField(credits, "_customCredits", slides);
				Host.SetField(credits, "_creditsObject", Text(slides, "Slide").gameObject);
			});
		}
	}
}
