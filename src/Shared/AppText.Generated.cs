/*
 * Maps a fixed set of static AppText handles to template strings and turns a handle into text on
 * request. The static initializer CreateText builds the shared Text dictionary by running
 * InitText. Each Init call there creates one instance, stores it in its static field through the
 * out parameter, and records its template under that instance. format first lets any pluralizers
 * registered on the instance rewrite the argument array, then passes the template and arguments to
 * string.Format. Because the dictionary is keyed by instance rather than by string, several
 * handles can share the same text.
 */
using System.Collections.Generic;

namespace Shared
{
	/// <summary>
	/// Instances hold no text of their own; the text lives in the static Text dictionary. An
	/// AppText made with new outside InitWithType has no entry, so format on it throws
	/// KeyNotFoundException.
	/// </summary>
	public class AppText
	{
		/// <summary>
		/// Pluralizers for this instance, applied in insertion order on every format call; when two
		/// write the same word index, the later one wins.
		/// </summary>
		private List<AppTextPluralizer> _pluralizers = new List<AppTextPluralizer>();



		/// <summary>
		/// None of these handles has an initializer of its own, so nothing overwrites the values
		/// InitText assigns while the Text initializer runs; each is null before that.
		/// </summary>
		public static AppText Key_Items;
		public static AppText Key_GlobalChronicles;
		public static AppText Key_SavePointName;
		public static AppText Key_UnlockedDoors;
		public static AppText Key_DidBreakRail;
		public static AppText Key_Episode;
		public static AppText Key_DidIndicateCommentary;
		public static AppText Key_CollectedTapItems;
		public static AppText Key_UnscrambleReward;
		public static AppText Key_BarcodeInstruction;
		public static AppText Key_DidReviewApp;
		public static AppText Key_NextReviewPopupTime;
		public static AppText Sfx_InaccuraciesGameScrolling;
		public static AppText Sfx_InfoText;
		public static AppText Sfx_ButtonClick;
		public static AppText Sfx_LockedItem;
		public static AppText Sfx_WrongAnswer;
		public static AppText Sfx_CorrectAnswer;
		public static AppText Sfx_BarcodeGame_KeyClick;
		public static AppText Sfx_BarcodeGame_Popup;
		public static AppText Sfx_Monitor_StaticToClear;
		public static AppText Sfx_GainItem;
		public static AppText Sfx_GainChronicle;
		public static AppText Sfx_InteractButton;
		public static AppText Sfx_Swipe;
		public static AppText Sfx_DisabledHintButton;
		public static AppText Sfx_RailDrop;
		public static AppText Sfx_HintRefill;
		public static AppText Sfx_Footstep_Concrete;
		public static AppText Music_RepositoryRoom;
		public static AppText Music_InterrogationRoom;
		public static AppText Music_Pause;
		public static AppText Music_Credits;
		public static AppText Scene_TitleScreen;
		public static AppText Scene_LoadingScreen;
		public static AppText Scene_MainGame;
		public static AppText Scene_MainGame_Episode;
		public static AppText Scene_MainMenu;
		public static AppText Scene_EpisodeSelectMenu;
		public static AppText Scene_EpisodesMenu;
		public static AppText Scene_SettingsMenu;
		public static AppText Scene_ExtrasMenu;
		public static AppText Scene_ChroniclesMenu;
		public static AppText Scene_MusicMenu;
		public static AppText Scene_CreditsScreen;
		public static AppText Scene_InfoScreen;
		public static AppText Scene_InventoryMenu;
		public static AppText Scene_UnscrambleGame;
		public static AppText Scene_MiniGame;
		public static AppText Scene_BarcodeGame;
		public static AppText Scene_DocumentGame;
		public static AppText Scene_Popup;
		public static AppText Scene_GameCredits;
		public static AppText Url_Facebook;
		public static AppText Url_Twitter;
		public static AppText Url_SignUp;
		public static AppText Url_Terms;
		public static AppText Analytics_SplashScreen_View;
		public static AppText Analytics_TitleScreen_View;
		public static AppText Analytics_MainMenu_View;
		public static AppText Analytics_ControlsMenu_View;
		public static AppText Analytics_LoadingScreen_View;
		public static AppText Analytics_PauseMenu_View;
		public static AppText Analytics_InventoryMenu_View;
		public static AppText Analytics_ExtrasMenu_View;
		public static AppText Analytics_MusicMenu_View;
		public static AppText Analytics_CreditsScreen_View;
		public static AppText Analytics_ChroniclesMenu_View;
		public static AppText Analytics_InfoScreen_View;
		public static AppText Analytics_InfoScreen_Click_Facebook;
		public static AppText Analytics_InfoScreen_Click_Twitter;
		public static AppText Analytics_InfoScreen_Click_Email;
		public static AppText Analytics_InfoScreen_Click_SignUp;
		public static AppText Analytics_InfoScreen_Click_Terms;
		public static AppText Analytics_SettingsMenu_View;
		public static AppText Analytics_SettingsMenu_IsOn;
		public static AppText Analytics_SettingsMenu_SetMusic;
		public static AppText Analytics_SettingsMenu_SetSfx;
		public static AppText Analytics_SettingsMenu_SetSubtitles;
		public static AppText Analytics_EpisodeSelectMenu_View;
		public static AppText Analytics_Episode_Play;
		public static AppText Analytics_Episode_Restart;
		public static AppText Analytics_Episode_Buy;
		public static AppText Analytics_Episode_Name;
		public static AppText Analytics_Hint_Use;
		public static AppText Analytics_Hint_Use_GameType;
		public static AppText Analytics_Hint_Use_GameInformation;
		public static AppText Analytics_Cutscene_View;
		public static AppText Analytics_Cutscene_View_Name;
		public static AppText Analytics_Cutscene_Tap;
		public static AppText Analytics_EpisodesMenu_View;
		public static AppText Analytics_BarcodeGame_View;
		public static AppText Analytics_BarcodeGame_View_Name;
		public static AppText Analytics_Unscramble_View;
		public static AppText Analytics_Unscramble_View_Name;
		public static AppText Analytics_MiniGame_Win;
		public static AppText Analytics_MiniGame_Win_Name;
		public static AppText Analytics_MiniGame_Win_GameType;
		public static AppText Analytics_Document_View;
		public static AppText Analytics_Document_View_Name;
		public static AppText Analytics_Document_View_GameType;
		public static AppText Analytics_Document_View_DidComplete;
		public static AppText Analytics_Document_PlayCommentary;
		public static AppText Analytics_Document_PlayCommentary_Name;

		public static AppText Null;


		/// <summary>
		/// Built once, when the type is first initialized; every handle field above is assigned as
		/// a side effect of this call.
		/// </summary>
		private static Dictionary<AppText, string> Text = CreateText();


		private static Dictionary<AppText, string> CreateText()
		{
			// Text is set here, and not only from the return value, because InitWithType writes
			// into Text while InitText runs; without this line those writes would hit a null
			// dictionary and type initialization would fail.
			Text = new Dictionary<AppText, string>();
			InitText();
			return (Text);
		}

		/// <summary>
		/// Formats with an empty argument array, so it suits only templates without placeholders on
		/// instances without pluralizers. For Key_Episode ("Episode{0}"), string.Format throws
		/// FormatException, and a registered pluralizer would index past the empty array.
		/// </summary>
		public override string ToString()
		{
			return (format());
		}


		/// <summary>
		/// Example: Scene_MainGame_Episode.format(2, 5) fills "MainGame_{0}_{1}" to "MainGame_2_5".
		/// string.Format ignores extra arguments and throws FormatException when there are too few.
		/// </summary>
		public string format(params object[] args)
		{
			// Pluralizers write into args itself, so a caller that passes its own object[] rather
			// than separate values sees that array changed.
			for (int i = 0; i < _pluralizers.Count; ++i)
			{
				_pluralizers[i].pluralize(args);
			}

			return (string.Format(Text[this], args));
		}

		/// <summary>
		/// Registers a rule that puts singularForm or pluralForm into slot wordIndex on each later
		/// format call, depending on the value in slot numberIndex. Example: pluralize(1, 0,
		/// "item", "items") on a template "{0} {1}" makes format(3, null) give "3 items" and
		/// format(1, null) give "1 item". Both indices must be inside every array later passed in.
		/// </summary>
		public void pluralize(int wordIndex, int numberIndex, string singularForm, string pluralForm)
		{
			_pluralizers.Add(new AppTextPluralizer(wordIndex, numberIndex, singularForm, pluralForm));
		}


		private static AppText Init(out AppText appText, string text)
		{
			return (InitWithType<AppText>(out appText, text));
		}

		/// <summary>
		/// The generic form lets a subclass with a parameterless constructor, such as
		/// RandomAppText, be created and registered in the same way as AppText.
		/// </summary>
		private static T InitWithType<T>(out AppText appText, string text) where T : AppText, new()
		{
			T instance = new T();
			appText = instance;
			// Each call makes a fresh instance as the key, so every call adds a new entry even
			// when the text repeats, as with the many "Name" entries.
			Text[appText] = text;
			return (instance);
		}

		/// <summary>
		/// Registers a new instance whose template is the current ToString of sourceText. For a
		/// RandomAppText source, the random choice is made once here and the copy keeps it. The
		/// copied text is read as a template again on format, so any braces it contains act as
		/// placeholders.
		/// </summary>
		private T InitWithType<T>(out AppText appText, AppText sourceText) where T : AppText, new()
		{
			return (InitWithType<T>(out appText, sourceText.ToString()));
		}



		/// <summary>
		/// Adding a text takes both a field declaration above and an Init line here. A declared
		/// field with no Init line stays null, so calling format or ToString on it throws
		/// NullReferenceException.
		/// </summary>
		private static void InitText()
		{
			Init(out Key_Items, "Items");
			Init(out Key_GlobalChronicles, "GlobalChronicles");
			Init(out Key_SavePointName, "SavePointName");
			Init(out Key_UnlockedDoors, "UnlockedDoors");
			Init(out Key_DidBreakRail, "DidBreakRail");
			// Has a {0} placeholder and must be formatted with an argument: Key_Episode.format(3)
			// gives "Episode3".
			Init(out Key_Episode, "Episode{0}");
			Init(out Key_DidIndicateCommentary, "DidIndicateCommentary");
			Init(out Key_CollectedTapItems, "CollectedTapItems");
			// Slash-separated templates are filled the same way: format("A") gives
			// "Unscrambles/A/Reward".
			Init(out Key_UnscrambleReward, "Unscrambles/{0}/Reward");
			Init(out Key_BarcodeInstruction, "Barcodes/{0}/Instruction");
			Init(out Key_DidReviewApp, "DidReviewApp");
			Init(out Key_NextReviewPopupTime, "NextReviewPopupTime");
			Init(out Sfx_InaccuraciesGameScrolling, "InaccuraciesGameScrolling");
			Init(out Sfx_InfoText, "InfoText");
			Init(out Sfx_ButtonClick, "ButtonClick");
			Init(out Sfx_LockedItem, "LockedItem");
			Init(out Sfx_WrongAnswer, "WrongAnswer");
			Init(out Sfx_CorrectAnswer, "CorrectAnswer");
			Init(out Sfx_BarcodeGame_KeyClick, "BarcodeGame/KeyClick");
			Init(out Sfx_BarcodeGame_Popup, "BarcodeGame/Popup");
			Init(out Sfx_Monitor_StaticToClear, "Monitor/StaticToClear");
			Init(out Sfx_GainItem, "GainItem");
			Init(out Sfx_GainChronicle, "GainChronicle");
			Init(out Sfx_InteractButton, "InteractButton");
			Init(out Sfx_Swipe, "Swipe");
			Init(out Sfx_DisabledHintButton, "DisabledHintButton");
			Init(out Sfx_RailDrop, "RailDrop");
			Init(out Sfx_HintRefill, "HintRefill");
			// Used as a sound name in SoundManager.getAudioClip, the slashes become subfolders.
			// After format(2), with a type whose Directory is X, the path is
			// "Sounds/X/Footsteps/Concrete/2". The playSound overload taking an AppText calls
			// ToString, which cannot fill {0}, so this text has to be formatted to a string first.
			Init(out Sfx_Footstep_Concrete, "Footsteps/Concrete/{0}");
			Init(out Music_RepositoryRoom, "TheClinicians");
			Init(out Music_InterrogationRoom, "TheInquisitorsQuestion");
			Init(out Music_Pause, "TwoSidesToEveryWall");
			Init(out Music_Credits, "InnocencesEnd");
			Init(out Scene_TitleScreen, "TitleScreen");
			Init(out Scene_LoadingScreen, "LoadingScreen");
			Init(out Scene_MainGame, "MainGame");
			Init(out Scene_MainGame_Episode, "MainGame_{0}_{1}");
			Init(out Scene_MainMenu, "MainMenu");
			Init(out Scene_EpisodeSelectMenu, "EpisodeSelectMenu");
			Init(out Scene_EpisodesMenu, "EpisodesMenu");
			Init(out Scene_SettingsMenu, "SettingsMenu");
			Init(out Scene_ExtrasMenu, "ExtrasMenu");
			Init(out Scene_ChroniclesMenu, "ChroniclesMenu");
			Init(out Scene_MusicMenu, "MusicMenu");
			Init(out Scene_CreditsScreen, "CreditsScreen");
			Init(out Scene_InfoScreen, "InfoScreen");
			Init(out Scene_InventoryMenu, "InventoryMenu");
			Init(out Scene_UnscrambleGame, "UnscrambleGame");
			Init(out Scene_MiniGame, "MiniGame");
			Init(out Scene_BarcodeGame, "BarcodeGame");
			Init(out Scene_DocumentGame, "DocumentGame");
			Init(out Scene_Popup, "Popup");
			Init(out Scene_GameCredits, "GameCredits");
			Init(out Url_Facebook, "http://www.facebook.com/000000000000000");
			Init(out Url_Twitter, "http://www.twitter.com/examplestudio");
			Init(out Url_SignUp, "http://eepurl.com/example");
			Init(out Url_Terms, "http://studio.example/terms");
			// None of the analytics texts has a placeholder, so ToString works on every one of
			// them.
			Init(out Analytics_SplashScreen_View, "Splash Screen - View");
			Init(out Analytics_TitleScreen_View, "Title Screen - View");
			Init(out Analytics_MainMenu_View, "Main Menu - View");
			Init(out Analytics_ControlsMenu_View, "Controls Menu - View");
			Init(out Analytics_LoadingScreen_View, "Loading Screen - View");
			Init(out Analytics_PauseMenu_View, "Pause Menu - View");
			Init(out Analytics_InventoryMenu_View, "Inventory Menu - View");
			Init(out Analytics_ExtrasMenu_View, "Extras Menu - View");
			Init(out Analytics_MusicMenu_View, "Music Menu - View");
			Init(out Analytics_CreditsScreen_View, "Credits Screen - View");
			Init(out Analytics_ChroniclesMenu_View, "Chronicles Menu - View");
			Init(out Analytics_InfoScreen_View, "Info Screen - View");
			Init(out Analytics_InfoScreen_Click_Facebook, "Info Screen - Click Facebook");
			Init(out Analytics_InfoScreen_Click_Twitter, "Info Screen - Click Twitter");
			Init(out Analytics_InfoScreen_Click_Email, "Info Screen - Click Email");
			Init(out Analytics_InfoScreen_Click_SignUp, "Info Screen - Click Sign Up");
			Init(out Analytics_InfoScreen_Click_Terms, "Info Screen - Click Terms");
			Init(out Analytics_SettingsMenu_View, "Settings Menu - View");
			Init(out Analytics_SettingsMenu_IsOn, "Is On");
			Init(out Analytics_SettingsMenu_SetMusic, "Settings Menu - Set Music");
			Init(out Analytics_SettingsMenu_SetSfx, "Settings Menu - Set SFX");
			Init(out Analytics_SettingsMenu_SetSubtitles, "Settings Menu - Set Subtitles");
			Init(out Analytics_EpisodeSelectMenu_View, "Episode Select Menu - View");
			Init(out Analytics_Episode_Play, "Episode - Play");
			Init(out Analytics_Episode_Restart, "Episode - Restart");
			Init(out Analytics_Episode_Buy, "Episode - Buy");
			// Short texts such as "Name" and "Game Type" sit under several handles; each handle is
			// its own key, so editing one of these strings leaves the others unchanged.
			Init(out Analytics_Episode_Name, "Name");
			Init(out Analytics_Hint_Use, "Hint - Use");
			Init(out Analytics_Hint_Use_GameType, "Game Type");
			Init(out Analytics_Hint_Use_GameInformation, "Game Information");
			Init(out Analytics_Cutscene_View, "Cutscene - View");
			Init(out Analytics_Cutscene_View_Name, "Name");
			Init(out Analytics_Cutscene_Tap, "Cutscene - Tap");
			Init(out Analytics_EpisodesMenu_View, "Episodes Menu - View");
			Init(out Analytics_BarcodeGame_View, "Barcode Game - View");
			Init(out Analytics_BarcodeGame_View_Name, "Name");
			Init(out Analytics_Unscramble_View, "Unscramble Game - View");
			Init(out Analytics_Unscramble_View_Name, "Name");
			Init(out Analytics_MiniGame_Win, "Mini Game - Win");
			Init(out Analytics_MiniGame_Win_Name, "Name");
			Init(out Analytics_MiniGame_Win_GameType, "Game Type");
			Init(out Analytics_Document_View, "Document - View");
			Init(out Analytics_Document_View_Name, "Name");
			Init(out Analytics_Document_View_GameType, "Game Type");
			Init(out Analytics_Document_View_DidComplete, "Did Complete");
			Init(out Analytics_Document_PlayCommentary, "Document - Play Commentary");
			Init(out Analytics_Document_PlayCommentary_Name, "Name");
		}



}
}
