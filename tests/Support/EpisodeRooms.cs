/*
 * Builds in code the episode rooms and prefabs that scene files would supply, for tests that
 * derive from EpisodeTest. The constructor adds the episode data folder, clears static state left
 * over from earlier tests, and registers a factory with Host for each level and prefab path. Each
 * factory creates a GameObject with its UI component and fills that component's private fields by
 * name through Host.SetField, using buttons, texts and sprites made by the MainGameRooms helpers.
 * Those field names must match the real components. Press and ClosePopup give tests a tap-and-wait
 * step.
 */
using System.Collections.Generic;
using System.IO;
using InventoryMenu;
using MainGame;
using Shared;
using Shared.Action;
using TMPro;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// The episode's further rooms as their scene files would hold them (cutscene overlay, pause menu,
	/// quit popup, settings, inventory and its tutorial, the end credits, the document game and its
	/// header, the debug menu), on top of the episode scene of MainGameTest. Item content comes from
	/// tests/Data/Episode.
	/// </summary>
	public abstract class EpisodeTest : MainGameTest
	{
		/// <summary>
		/// The resource path under which the cutscene prefab is registered in Register.
		/// </summary>
		public const string Cutscene = "Tests/Episode/Cutscene";

		protected EpisodeTest()
		{
			Host.AddResourceFolder(Path.Combine(Host.DataPath, "..", "tests", "Data", "Episode"));
			// These statics outlive a single test, so they are reset before each one.
			FlurryAnalytics.Events.Clear();
			InventoryInstruction.ItemKey = null;
			InventoryMenuUi.ForcedOpenItemKey = null;
			Register();
		}

		/// <summary>
		/// Returns null when the top UI object is not a T.
		/// </summary>
		protected static T Top<T>() where T : UiObject { return Ui.getTopObject() as T; }
		protected static UiItem Item(object screen, string field) { return Field<UiItem>(screen, field); }
		protected static PlayerStatus Status { get { return SingletonBehavior<PlayerStatus>.Instance; } }

		/// <summary>Taps a button and lets the room it opens load and start.</summary>
		protected static void Press(UiItem item, float seconds = 0.2f) { Tap(item); Host.Run(seconds, Frame); }

		/// <summary>Closes the item-collected popup once its show animation waits.</summary>
		protected static void ClosePopup()
		{
			// Waits 0.5 s for the popup to appear, then taps its screen button and waits 0.5 s
			// more.
			Host.Run(0.5f, Frame);
			Press(Item(Top<ItemCollectedUi>(), "_screenButton"), 0.5f);
		}

		static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			// Places the child at z 0 on the parent's plane.
			return MainGameRooms.Child(parent, name, new Vector3(x, y, 0f));
		}

		static UiItem Button(GameObject parent, string name, float x, float y, float size = 0.8f)
		{
			// A square button with a plain UiItemHandler and no sprite or label.
			UiItem item = MainGameRooms.Button(parent, name, new Vector3(x, y, 0f), size, size);
			item.Tk2dUiItem.gameObject.AddComponent<UiItemHandler>();
			return item;
		}

		/// <summary>A button drawn with a sprite and a label, its feedback given by a handler of the given kind.</summary>
		static UiItem Button<THandler>(GameObject parent, string name, float x, float y) where THandler : Shared.UiItemHandler
		{
			UiItem item = MainGameRooms.Button(parent, name, new Vector3(x, y, 0f), 0.8f, 0.8f);
			GameObject go = item.Tk2dUiItem.gameObject;
			go.AddComponent<THandler>();
			Sprite(go, "Back").color = new Color(0.8f, 0.6f, 0.4f, 1f);
			Text(go, "Label").color = Color.white;
			return item;
		}

		static TextMeshPro Text(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			return MainGameRooms.Text(parent, name, new Vector3(x, y, 0f));
		}

		static tk2dSprite Sprite(GameObject parent, string name) { return Child(parent, name).AddComponent<tk2dSprite>(); }

		static void Register()
		{
			// The UI camera stands back from the UI plane, so what is lifted toward it (the tutorial's item) is seen.
			Host.RegisterPrefab("UiCamera", () => {
				GameObject camera = new GameObject("UiCamera");
				// The camera stands 10 units back on z, facing the UI plane.
				camera.transform.position = new Vector3(0f, 0f, -10f);
				camera.AddComponent<Camera>();
				camera.AddComponent<tk2dCamera>();
				camera.AddComponent<UiCamera>();
				return camera;
			});
			Host.RegisterLevel("MainGame_Cutscene", () => {
				CutsceneUi ui = MainGameRooms.Room<CutsceneUi>("MainGame_Cutscene");
				GameObject go = ui.gameObject;
				GameObject dialogue = Child(go, "Dialogue", 0f, -2f);
				TextMeshPro line = Text(dialogue, "Line");
				// The dialogue text carries a Dialogue component, and the cutscene screen gets
				// both the container and the text mesh.
				line.gameObject.AddComponent<MainGame.Dialogue>();
				Host.SetField(ui, "_dialogueObject", dialogue);
				Host.SetField(ui, "_dialogueTextMesh", line);
				Host.SetField(ui, "_pauseButton", Button(go, "PauseButton", 4.5f, 2.6f));
				Host.SetField(ui, "_infoTextSprite", Sprite(go, "InfoBackdrop"));
				Host.SetField(ui, "_infoTextMesh", Text(go, "InfoText", 0f, 2f));
			});
			Host.RegisterLevel("MainGame_PauseMenu", () => {
				PauseMenuUi ui = MainGameRooms.Room<PauseMenuUi>("MainGame_PauseMenu");
				// Resume uses an AnimatedItemHandler and Settings a UiItemHandler, both with
				// sprite and label; MainMenu is a plain button.
				Host.SetField(ui, "_resumeButton", Button<AnimatedItemHandler>(ui.gameObject, "Resume", 0f, 1f));
				Host.SetField(ui, "_settingsButton", Button<UiItemHandler>(ui.gameObject, "Settings", 0f, 0f));
				Host.SetField(ui, "_mainMenuButton", Button(ui.gameObject, "MainMenu", 0f, -1f));
			});
			Host.RegisterLevel("Popup_Confirmation", () => {
				Popup.ConfirmationUi ui = MainGameRooms.Room<Popup.ConfirmationUi>("Popup_Confirmation");
				Host.SetField(ui, "_message", Text(ui.gameObject, "Message", 0f, 1f));
				Host.SetField(ui, "_yesButton", Button(ui.gameObject, "Yes", -1.5f, -1.5f));
				Host.SetField(ui, "_noButton", Button(ui.gameObject, "No", 1.5f, -1.5f));
			});
			Host.RegisterLevel("SettingsMenu_Ui", () => {
				var ui = MainGameRooms.Room<SettingsMenu.SettingsMenuUi>("SettingsMenu_Ui");
				Host.SetField(ui, "_controlsButton", Button(ui.gameObject, "Controls", 0f, 2f));
				// Three BinaryToggles stacked at y 1, 0 and -1. Each has an on button at x -1 and
				// an off button at x 1, each with a Back sprite and a Label, assigned to the
				// toggle's field of the same name.
				string[] toggles = { "_musicToggle", "_sfxToggle", "_subtitlesToggle" };
				for (int i = 0; i < toggles.Length; ++i)
				{
					GameObject toggleObject = Child(ui.gameObject, toggles[i], 0f, 1f - i);
					var toggle = toggleObject.AddComponent<SettingsMenu.BinaryToggle>();
					foreach (string side in new[] { "_onButton", "_offButton" })
					{
						UiItem button = Button(toggleObject, side, side == "_onButton" ? -1f : 1f, 0f);
						Sprite(button.Tk2dUiItem.gameObject, "Back");
						Text(button.Tk2dUiItem.gameObject, "Label");
						Host.SetField(toggle, side, button);
					}
					Host.SetField(ui, toggles[i], toggle);
				}
				GameObject header = Child(ui.gameObject, "Header", 0f, 2.6f);
				Host.SetField(header.AddComponent<MainMenu.HeaderUi>(), "_backButton", Button(header, "Back", -4.5f, 0f));
			});
			// The main menu level holds only a DefaultScene, which is enough for the episode to
			// return to.
			Host.RegisterLevel("MainMenu", () => new GameObject("MainMenuScene").AddComponent<DefaultScene>());
			Host.RegisterLevel("InventoryMenu_Ui", BuildInventory);
			// The tutorial room sits at z -1, one unit toward the camera.
			Host.RegisterLevel("InventoryMenu_Tutorial", () => MainGameRooms.Room<TutorialUi>("InventoryMenu_Tutorial").transform.position = new Vector3(0f, 0f, -1f));
			Host.RegisterPrefab("Tests/Episode/InventoryItem", () => {
				GameObject slot = new GameObject("Item");
				// The slot is put on the UI layer and given a 1.2-unit collider so that taps reach
				// it.
				slot.layer = LayerMask.NameToLayer("UI");
				slot.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
				UiItem button = new UiItem(slot.AddComponent<tk2dUIItem>());
				slot.AddComponent<UiItemHandler>();
				Item item = slot.AddComponent<Item>();
				Host.SetField(item, "_button", button);
				Host.SetField(item, "_newIndicator", Child(slot, "New"));
				tk2dSprite sprite = Sprite(slot, "Sprite");
				// The item sprite gets a renderer with a "Sprite" material; the item is also given
				// the "Grayscale" shader.
				sprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
				Host.SetField(item, "_itemSprite", sprite);
				Host.SetField(item, "_itemBorder", Sprite(slot, "Border"));
				Host.SetField(item, "_grayscaleShader", Shader.Find("Grayscale"));
				Host.SetField(item, "_lockSprite", Sprite(slot, "Lock"));
				return slot;
			});
			Host.RegisterPrefab(Cutscene, () => {
				GameObject cutscene = new GameObject("Cutscene");
				// Sets the cutscene's duration to 1 s.
				Host.SetField(cutscene.AddComponent<CinemaDirector.Cutscene>(), "duration", 1f);
				Child(cutscene, "Director").AddComponent<CinemaDirector.DirectorGroup>();
				return cutscene;
			});
			Host.RegisterLevel("GameCredits", () => new GameObject("GameCreditsScene").AddComponent<DefaultUiScene>());
			Host.RegisterLevel("GameCredits_Ui", () => {
				var ui = MainGameRooms.Room<GameCredits.GameCreditsUi>("GameCredits_Ui");
				Host.SetField(ui, "_closeButton", Button(ui.gameObject, "Close", 4.5f, 2.6f));
			});
			Host.RegisterLevel("CreditsScreen_Ui", () => {
				var ui = MainGameRooms.Room<CreditsScreen.CreditsScreenUi>("CreditsScreen_Ui");
				Host.SetField(ui, "_customCredits", Child(ui.gameObject, "Slides"));
				Host.SetField(ui, "_creditsObject", Text(ui.gameObject, "Slide").gameObject);
				GameObject header = Child(ui.gameObject, "Header", 0f, 2.6f);
				Host.SetField(header.AddComponent<MainMenu.HeaderUi>(), "_backButton", Button(header, "Back", -4.5f, 0f));
			});
			Host.RegisterLevel("DocumentGame_Ui", () => {
				var ui = MainGameRooms.Room<MiniGame.DocumentGame.DocumentGameUi>("DocumentGame_Ui");
				Host.SetField(ui, "_commentaryButton", Button(ui.gameObject, "Commentary", 4.5f, -2.6f));
				GameObject area = Child(ui.gameObject, "Scroll");
				tk2dUIScrollableArea scroll = area.AddComponent<tk2dUIScrollableArea>();
				scroll.contentContainer = Child(area, "Content");
				Host.SetField(ui, "_textScrollArea", scroll);
				// The text sits inside the scroll content container, where the document room is
				// also placed when it loads.
				Host.SetField(ui, "_textMesh", Text(scroll.contentContainer, "Text"));
				Host.SetField(ui, "_instructionObject", Child(ui.gameObject, "Instruction"));
			});
			Host.RegisterLevel("DocumentGame_ClinicianOffice", () => {
				var ui = MainGameRooms.Room<MiniGame.DocumentGame.DocumentUi>("DocumentGame_ClinicianOffice");
				Host.SetField(ui, "_backgroundSprite", Sprite(ui.gameObject, "Page"));
			});
			Host.RegisterPrefab("Rooms/MiniGame/MiniGame_Header", () => {
				GameObject header = new GameObject("MiniGame_Header");
				// The header is a Room on the UI layer, so it is found and tapped like the other
				// rooms.
				header.layer = LayerMask.NameToLayer("UI");
				header.AddComponent<Room>();
				var ui = header.AddComponent<MiniGame.HeaderUi>();
				Host.SetField(ui, "_iconSprite", Sprite(header, "Icon"));
				Host.SetField(ui, "_titleTextMesh", Text(header, "Title", 0f, 2.8f));
				Host.SetField(ui, "_subtitleTextMesh", Text(header, "SubTitle", 0f, 2.4f));
				Host.SetField(ui, "_backButton", Button(header, "Back", -5f, 2.8f));
				return header;
			});
			Host.RegisterLevel("DebugMenu_Ui", () => {
				var ui = MainGameRooms.Room<DebugMenuUi>("DebugMenu_Ui");
				Host.SetField(ui, "_closeButton", Button(ui.gameObject, "Close", 4.5f, 2.6f));
				GameObject area = Child(ui.gameObject, "Scroll");
				Host.SetField(ui, "_scrollArea", area.AddComponent<tk2dUIScrollableArea>());
				UiItem entry = MainGameRooms.Button(area, "Entry", new Vector3(0f, 2f, 0f), 4f, 0.4f);
				Text(entry.Tk2dUiItem.gameObject, "Label");
				// The entry button serves as the prefab for the debug menu's buttons.
				Host.SetField(ui, "_debugButtonPrefab", entry.Tk2dUiItem.gameObject);
			});
		}

		/// <summary>"InventoryMenu_Ui": back, section tabs (each a SectionButton), family tree, the slot
		/// container, and the instruction line.</summary>
		static void BuildInventory()
		{
			InventoryMenuUi ui = MainGameRooms.Room<InventoryMenuUi>("InventoryMenu_Ui");
			GameObject go = ui.gameObject;
			Host.SetField(ui, "_backButton", Button(go, "Back", -5f, 2.8f));
			SectionButton information = Tab(go, "InformationTab", -1.5f, true, Color.white);
			SectionButton chronicles = Tab(go, "ChroniclesTab", 1.5f, false, new Color(0.5f, 0.5f, 0.5f, 1f));
			// Each tab lists the other as its other section.
			Host.SetField(information, "_otherSections", new List<SectionButton> { chronicles });
			Host.SetField(chronicles, "_otherSections", new List<SectionButton> { information });
			// The tabs are plain tk2dUIItems wrapped in UiItem so the menu can treat them as
			// buttons.
			Host.SetField(ui, "_informationButton", new UiItem(information.GetComponent<tk2dUIItem>()));
			Host.SetField(ui, "_chroniclesButton", new UiItem(chronicles.GetComponent<tk2dUIItem>()));
			Host.SetField(ui, "_familyTreeButton", Button(go, "FamilyTree", 5f, 2.8f));
			Host.SetField(ui, "_itemContainer", Child(go, "Items", 0f, -0.3f));
			// Loads the slot prefab registered under "Tests/Episode/InventoryItem" in Register.
			Host.SetField(ui, "_itemPrefab", Resources.Load<GameObject>("Tests/Episode/InventoryItem"));
			GameObject instruction = Child(go, "Instruction", 0f, -2.9f);
			var instructionUi = instruction.AddComponent<InventoryInstruction>();
			Host.SetField(instructionUi, "_textMesh", Text(instruction, "Text"));
			GameObject show = Child(instruction, "Show");
			// The Show child starts inactive and carries the TriggerEvent the instruction uses.
			show.SetActive(false);
			Host.SetField(instructionUi, "_triggerText", show.AddComponent<TriggerEvent>());
		}

		static SectionButton Tab(GameObject parent, string name, float x, bool isInformation, Color color)
		{
			// Tabs sit in the header row at y 2.8, each with a 2.5 by 0.6 collider.
			GameObject tab = Child(parent, name, x, 2.8f);
			tab.AddComponent<BoxCollider>().size = new Vector3(2.5f, 0.6f, 0.2f);
			tab.AddComponent<tk2dUIItem>();
			SectionButton section = tab.AddComponent<SectionButton>();
			// The information tab starts enabled with a white label; the chronicles tab starts
			// disabled with a grey one.
			Host.SetField(section, "_isEnabled", isInformation);
			Host.SetField(section, "_isInformationSection", isInformation);
			TextMeshPro label = Text(tab, "Label");
			label.color = color;
			Host.SetField(section, "_textMesh", label);
			Host.SetField(section, "_backgroundSprite", Sprite(tab, "Back"));
			Host.SetField(section, "_newIndicatorSprite", Sprite(tab, "New"));
			return section;
		}
	}
}
