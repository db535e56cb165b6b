/*
 * Drives each mini-game screen end to end through the MiniGameTest base. Each fixture registers
 * its game's content, opens it from an item, a barcode or a locked door, and then plays it only
 * through taps, drags and keyboard presses while stepping the host clock frame by frame. Private
 * fields of the screens are read by their field names through Field<T>, so renaming one of them
 * breaks these tests. Assertions check the text and colours shown, the sound names gathered in
 * Played, the analytics events in Logged, and whether a win completes the item and shows the
 * reward. Every test ends by asserting that Errors() is empty, so any error logged during the run
 * fails it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MainGame;
using MiniGame;
using MiniGame.BarcodeGame;
using MiniGame.DocumentGame;
using MiniGame.ExtraLettersGame;
using MiniGame.InaccuracyGame;
using MiniGame.UnscrambleGame;
using MiniGame.RedactionGame;
using Shared;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MiniGameRedactionTests : MiniGameTest
	{
		/// <summary>
		/// xUnit builds a new instance for each fact, so the redaction content is registered again
		/// before every test.
		/// </summary>
		public MiniGameRedactionTests() { RegisterRedaction(); }

		/// <summary>
		/// Looked up from the UI manager on each access, so it always reads whichever redaction
		/// screen is open at the time.
		/// </summary>
		RedactionGameUi Game { get { return Ui.getObject<RedactionGameUi>(); } }

		/// <summary>
		/// Gaps are child transforms of the game's text mesh, each named after its answer. The
		/// index picks among gaps that share an answer, in child order, as with the two "it" gaps
		/// in "Twins". ElementAt throws if there are fewer gaps than the index asks for.
		/// </summary>
		GameObject Gap(string answer, int index = 0)
		{
			return Field<TextMeshPro>(Game, "_textMesh").transform.Cast<Transform>().Where(t => t.name == answer).ElementAt(index).gameObject;
		}

		void OpenGap(string answer, int index = 0)
		{
			Tap(Gap(answer, index));
			// The 0.2 s lets the keyboard open before any letters are typed.
			Host.Run(0.2f, Frame);
		}

		void Type(string letters)
		{
			KeyboardUi keyboard = Ui.getObject<KeyboardUi>();
			// Each key is a child of this container named by its character, so typed letters must
			// match the key names exactly. Find returns null for a missing key, which makes the
			// .gameObject call in the loop throw.
			GameObject keys = Field<GameObject>(keyboard, "_characterContainer");
			foreach (char letter in letters)
				Tap(keys.transform.Find(letter.ToString()).gameObject);
		}

		string Shown(string answer, int index = 0)
		{
			// Joins the text of every TextMeshPro under the gap in hierarchy order, so per-letter
			// meshes read back as one word.
			return string.Concat(Gap(answer, index).GetComponentsInChildren<TextMeshPro>().Select(t => t.text));
		}

		[Fact]
		public void GapsFilledFromTheKeyboardWinTheReward()
		{
			PlayerItem item = Open("Redact");
			HeaderUi header = Top<HeaderUi>();
			Assert.Equal("Police report", Field<TextMeshPro>(header, "_titleTextMesh").text);
			Assert.Equal("Fill the gaps", Field<TextMeshPro>(header, "_subtitleTextMesh").text);
			Assert.Equal("Redact", Field<string>(Field<tk2dSprite>(header, "_iconSprite"), "_spriteName"));
			// "Redact" has two gaps ("cat" and "mat"), and each one is drawn with its own black
			// bar.
			Assert.Equal(2, Game.GetComponentsInChildren<tk2dSlicedSprite>().Count(s => s.name.StartsWith("BlackBar")));

			OpenGap("cat");
			Assert.IsType<KeyboardUi>(Ui.getTopObject());
			// "car" fills all three letters of the "cat" gap. A full but wrong answer turns every
			// letter WrongColor and plays the wrong-answer sound.
			Type("car");
			Assert.Equal("car", Shown("cat"));
			Assert.All(Gap("cat").GetComponentsInChildren<TextMeshPro>(), t => Assert.Equal((Color)MiniGameUi.WrongColor, t.color));
			Assert.Contains("WrongAnswer", Played);

			// Delete removes the last letter, so typing "t" afterwards turns "car" into "cat".
			Tap(Field<UiItem>(Ui.getObject<KeyboardUi>(), "_deleteKey"));
			Type("t");
			Assert.Equal("cat", Shown("cat"));
			Assert.Contains("CorrectAnswer", Played);
			// A solved gap's collider is turned off so that it cannot be opened again.
			Assert.False(Gap("cat").GetComponent<Collider>().enabled);
			// One gap is still open, so no win is logged yet.
			Assert.Empty(Logged(AppText.Analytics_MiniGame_Win));

			OpenGap("mat");
			Type("mat");
			// The 0.3 s lets the win sequence run before completion is checked.
			Host.Run(0.3f, Frame);
			Assert.True(item.DidComplete);
			Assert.Single(Logged(AppText.Analytics_MiniGame_Win));
			RewardShown();
			Assert.Empty(Errors());
		}
	
		[Fact]
		public void OneLetterAndRepeatedAnswersAndAHintWithNoGapOpen()
		{
			// One-letter answer: the gap is found; two gaps with one answer still end in the win.
			PlayerItem item = Open("Twins");
			// A one-letter answer still gets its own gap object, named "I".
			OpenGap("I");
			Type("i");
			// The lowercase key is accepted for the capital answer and is shown as it was typed.
			Assert.Equal("i", Shown("I"));
			Assert.False(Gap("I").GetComponent<Collider>().enabled);

			// A hint with no gap open reveals the first letter of the next gap and leaves the solved one alone.
			Host.Run(0.3f, Frame);
			Tap(Field<UiItem>(Game, "_hintButton"));
			Host.Run(0.5f, Frame);
			Assert.Equal("i", Shown("it", 0));
			// The hinted letter is coloured as correct even though the gap is not yet solved.
			Assert.Equal((Color)MiniGameUi.CorrectColor, Gap("it", 0).GetComponentInChildren<TextMeshPro>().color);
			Assert.Equal("i", Shown("I"));

			OpenGap("it", 0);
			Type("t");
			Assert.Equal("it", Shown("it", 0));
			OpenGap("it", 1);
			// The second "it" gap is typed in full. Once it is solved every gap is done, even
			// though two gaps share one answer.
			Type("it");
			Host.Run(0.3f, Frame);
			Assert.True(item.DidComplete);
			RewardShown();
			Assert.Empty(Errors());
		}

		[Fact]
		public void KeyboardKeepsToTheAnswerLengthSlidesOutOnceIsReusedAndHeaderBackLeavesTheGame()
		{
			Open("Redact");
			OpenGap("cat");
			KeyboardUi keyboard = Ui.getObject<KeyboardUi>();
			float shown = keyboard.transform.position.y;
			int closed = 0;
			keyboard.OnClosed += k => closed++;
			// Four keys are pressed for a three-letter answer. The fourth is dropped, so both the
			// keyboard and the gap read "cxx".
			Type("cxxy");
			Assert.Equal("cxx", keyboard.getText());
			Assert.Equal("cxx", Shown("cat"));
			Tap(Field<UiItem>(keyboard, "_closeKey"));
			Assert.Equal(1, closed);
			keyboard.closeKeyboard();
			// A second closeKeyboard call on a keyboard that is already closed does not raise
			// OnClosed again.
			Assert.Equal(1, closed);
			Host.Run(0.3f, Frame);
			// After the slide-out, the keyboard rests 3 units below where it was shown.
			Assert.Equal(shown - 3f, keyboard.transform.position.y, 3);

			OpenGap("mat");
			// Opening another gap reuses the same keyboard instance, moved back up and with its
			// text cleared.
			Assert.Same(keyboard, Ui.getObject<KeyboardUi>());
			Assert.Equal(shown, keyboard.transform.position.y, 3);
			Assert.Equal(string.Empty, keyboard.getText());
			Tap(Field<UiItem>(keyboard, "_closeKey"));
			Host.Run(0.3f, Frame);
			Tap(Field<UiItem>(Ui.getObject<HeaderUi>(), "_backButton"));
			Host.Step(Frame);
			// The header's back button removes every UI object and destroys the game itself.
			Assert.Equal(0, Ui.getObjectCount());
			Assert.Null(Object.FindObjectOfType<RedactionGameUi>());
			Assert.Empty(Errors());
		}
	}

	public class MiniGameHintButtonTests : MiniGameTest
	{
		[Fact]
		public void UsedHintCoolsDownForThirtySecondsThenRefillsWithAPulse()
		{
			RegisterRedaction();
			Open("Redact");
			UiItem item = Field<UiItem>(Ui.getObject<RedactionGameUi>(), "_hintButton");
			HintButton hint = item.Tk2dUiItem.GetComponent<HintButton>();
			tk2dSlicedSprite fill = Field<tk2dSlicedSprite>(hint, "_fillSprite");
			// A full, unused hint bar is 120 units wide.
			Assert.Equal(120f, fill.dimensions.x);

			Tap(item);
			Assert.Equal("Redaction", Logged(AppText.Analytics_Hint_Use).Single().Parameters[AppText.Analytics_Hint_Use_GameType.ToString()]);
			// While the hint cools down, its collider is off, its background is at half alpha and
			// its fill drops to near zero.
			Assert.False(item.Tk2dUiItem.GetComponent<Collider>().enabled);
			Assert.Equal(0.5f, Field<tk2dBaseSprite>(hint, "_background").color.a);
			Assert.True(fill.dimensions.x < 1f);
			Tap(item);
			// A tap during the cooldown only plays the disabled sound and logs no second use.
			Assert.Contains("DisabledHintButton", Played);
			Assert.Single(Logged(AppText.Analytics_Hint_Use));

			// The cooldown runs on the device clock: the use is moved back as time passing would.
			var used = typeof(HintManager).GetField("_hintTime", BindingFlags.Instance | BindingFlags.NonPublic);
			used.SetValue(HintManager.Instance, System.DateTime.UtcNow.AddSeconds(-15));
			Host.Step(Frame);
			// With 15 s of the 30 s cooldown gone, the fill is 120 * 15 / 30 = 60.
			Assert.Equal(60f, fill.dimensions.x, 0);
			Assert.False(item.Tk2dUiItem.GetComponent<Collider>().enabled);

			used.SetValue(HintManager.Instance, System.DateTime.UtcNow.AddSeconds(-30));
			float largest = 0f;
			// The largest scale over 20 frames is recorded so the refill pulse is caught at its
			// peak. The scale must then settle back to 1.
			for (int i = 0; i < 20; i++) { Host.Step(Frame); largest = Mathf.Max(largest, hint.transform.localScale.x); }
			Assert.Contains("HintRefill", Played);
			Assert.True(item.Tk2dUiItem.GetComponent<Collider>().enabled);
			Assert.Equal(1f, Field<tk2dBaseSprite>(hint, "_background").color.a);
			Assert.True(largest > 1.05f);
			Assert.Equal(1f, hint.transform.localScale.x, 2);
			Assert.Empty(Errors());
		}
	}

	public class MiniGameBarcodeTests : MiniGameTest
	{
		[Fact]
		public void TypedNumberScansWrongThenRightAndGivesTheItem()
		{
			// Sets up barcode 7, whose answer is "4901". Tapping "Barcode_7" opens its game.
			RegisterBarcode(7, "4901", "Key");
			BarcodeItemTapped("Barcode_7");
			var game = Top<BarcodeGameUi>();
			Assert.Equal("Type the number under the bars.", Field<TextMeshPro>(game, "_instructionText").text);
			Assert.Contains("Popup", Played);
			var digits = Object.FindObjectOfType<Barcode>().AnswerTextMesh;
			// One underscore is shown for each digit still to be typed.
			Assert.Equal("____", digits.text);
			var keys = Field<List<UiItem>>(game, "_keys");
			// '-' presses the "<" key and 'S' presses "Scan"; any other character presses the key
			// of that name.
			System.Action<string> press = names => { foreach (char c in names) Tap(keys.First(k => k.Tk2dUiItem.name == (c == '-' ? "<" : c == 'S' ? "Scan" : c.ToString()))); };

			Tap(Field<UiItem>(game, "_hintButton"));
			// After the hint, key "2" (a digit that is not in 4901) is disabled.
			Assert.False(keys.First(k => k.Tk2dUiItem.name == "2").Tk2dUiItem.GetComponent<Collider>().enabled);
			Assert.Single(Logged(AppText.Analytics_Hint_Use));

			press("4903");
			Assert.Equal("4903", digits.text);
			press("S");
			Host.Run(1f, Frame);
			Assert.Contains("WrongAnswer", Played);
			// A wrong scan clears the entry back to underscores.
			Assert.Equal("____", digits.text);

			// Presses 4, 5, "<", 9, 0, 1, then Scan: the "<" removes the 5, leaving "4901".
			press("45-901S");
			Assert.Equal("4901", digits.text);
			Host.Run(1f, Frame);
			Assert.Single(Logged(AppText.Analytics_MiniGame_Win));
			// The 8 s lets the win sequence finish before the reward is checked.
			Host.Run(8f, Frame);
			RewardShown();
			Assert.True(PlayerStatus.Instance.getDidCollectTapItem("Barcode_7"));
			Assert.Empty(Errors());
		}
	}

	public class MiniGameDocumentTests : MiniGameTest
	{
		/// <summary>
		/// The "Letter" document is registered before every test in this class.
		/// </summary>
		public MiniGameDocumentTests() { RegisterDocument("Letter"); }

		[Fact]
		public void ChronicleShowsItsTextAndPlaysItsCommentary()
		{
			PlayerItem item = Open("Case_Chronicle1");
			var game = Ui.getObject<DocumentGameUi>();
			// Opening a document completes its item at once and clears its new flag.
			Assert.True(item.DidComplete);
			Assert.False(item.IsNew);
			Assert.Equal("Day one: the clinic opened.", Field<TextMeshPro>(game, "_textMesh").text);
			// Uses == rather than Assert.NotNull because Unity overloads == for destroyed objects;
			// the same holds for the == null checks below.
			Assert.True(Field<GameObject>(game, "_instructionObject") != null);
			Assert.True(PlayerStatus.Instance.DidIndicateCommentary);

			Tap(Field<UiItem>(game, "_commentaryButton"));
			Host.Step(Frame);
			Assert.Contains("Case_Chronicle1", Played);
			Assert.Single(Logged(AppText.Analytics_Document_PlayCommentary));
			// Playing the commentary destroys the instruction object.
			Assert.True(Field<GameObject>(game, "_instructionObject") == null);
			Assert.Empty(Errors());
		}

		[Fact]
		public void DocumentWithoutCommentaryLoadsItsRoomAndHidesTheButton()
		{
			PlayerItem item = Open("Letter");
			var game = Ui.getObject<DocumentGameUi>();
			Assert.True(item.DidComplete);
			var document = Object.FindObjectOfType<DocumentUi>();
			// The document room loaded for "Letter" is parented under the scroll area's content
			// container.
			Assert.Same(Field<tk2dUIScrollableArea>(game, "_textScrollArea").contentContainer.transform, document.transform.parent);
			Assert.Equal(12f, Field<tk2dUIScrollableArea>(game, "_textScrollArea").ContentLength, 3);
			// A document with no commentary hides the commentary button, and no instruction object
			// is left.
			Assert.False(Field<UiItem>(game, "_commentaryButton").Tk2dUiItem.gameObject.activeSelf);
			Assert.True(Field<GameObject>(game, "_instructionObject") == null);
			Assert.Empty(Errors());
		}
	}

	public class MiniGameUnscrambleTests : MiniGameTest
	{
		[Fact]
		public void TilesSwappedIntoTheAnswerOpenTheDoor()
		{
			RegisterUnscramble();
			// Tapping locked door 3 opens the unscramble game for that door.
			LockedDoorTapped(3);
			var game = Top<UnscrambleGameUi>();
			Assert.Equal("Where were the patients kept?", Field<TextMeshPro>(game, "_questionTextMesh").text);
			var tiles = Field<List<Tile>>(game, "_tiles");
			// Reads the tiles from left to right by their x position.
			System.Func<string> order = () => string.Concat(tiles.OrderBy(t => t.transform.position.x).Select(t => t.getText()));

			// A hint places the first letter and locks it.
			Tap(Field<UiItem>(game, "_hintButton"));
			Host.Run(0.6f, Frame);
			var sorted = tiles.OrderBy(t => t.transform.position.x).ToList();
			Assert.Equal("H", sorted[0].getText());
			Assert.False(sorted[0].GetComponent<Collider>().enabled);

			// A swap that leaves the order wrong is no win.
			int wrong = Enumerable.Range(0, 8).First(i => sorted[i].getText() != "HOSPITAL"[i].ToString());
			Drag(sorted[wrong].gameObject, sorted[wrong == 7 ? 6 : 7].gameObject);
			Assert.False(game.DidComplete);

			// Places each letter of "HOSPITAL" in turn by dragging the matching tile onto slot i.
			// Skip(i) leaves the slots already set untouched, and all eight letters are distinct,
			// so First always finds the right tile. The loop stops as soon as the game reports a
			// win.
			for (int i = 0; i < 8 && !game.DidComplete; i++)
			{
				sorted = tiles.OrderBy(t => t.transform.position.x).ToList();
				var tile = sorted.Skip(i).First(t => t.getText() == "HOSPITAL"[i].ToString());
				if (tile != sorted[i]) Drag(tile.gameObject, sorted[i].gameObject);
			}
			Assert.Equal("HOSPITAL", order());
			Assert.True(game.DidComplete);
			Assert.Contains("CorrectAnswer", Played);
			Assert.Single(Logged(AppText.Analytics_MiniGame_Win));
			// The 3.5 s lets the win sequence unlock "WardDoor" and show the reward.
			Host.Run(3.5f, Frame);
			Assert.True(PlayerStatus.Instance.getIsDoorUnlocked("WardDoor"));
			RewardShown();
			Assert.Empty(Errors());
		}

		[Fact]
		public void CancelledDragPutsTheTileBackAndUndimsItsNeighbour()
		{
			RegisterUnscramble();
			LockedDoorTapped(3);
			var tiles = Field<List<Tile>>(Top<UnscrambleGameUi>(), "_tiles").OrderBy(t => t.transform.position.x).ToList();
			Vector3 rest = tiles[0].transform.position;
			// Touches are given in screen space, so tile positions are projected through the UI
			// camera.
			Vector2 start = Ui.getUiCamera().ScreenCamera.WorldToScreenPoint(rest);
			Vector2 end = Ui.getUiCamera().ScreenCamera.WorldToScreenPoint(tiles[1].transform.position);

			Host.Touch(start, TouchPhase.Began); Host.Step(Frame);
			Host.Touch((start + end) / 2f, TouchPhase.Moved); Host.Step(Frame);
			Host.Touch(end, TouchPhase.Moved); Host.Step(Frame);
			// Dragging over a neighbouring tile dims it to half alpha.
			Assert.Equal(0.5f, tiles[1].GetComponentInChildren<tk2dBaseSprite>().color.a);
			// As when a button takes the touch: the drag is cancelled, then the finger lifts.
			SingletonBehavior<TouchManager>.Instance.cancelCurrentTouch();
			Host.Touch(end, TouchPhase.Ended); Host.Step(Frame);
			// Clears all touches so that no finger stays down.
			Host.SetTouches();
			Host.Run(0.6f, Frame);

			// Only x and z are checked after the 0.6 s return.
			Assert.Equal(rest.x, tiles[0].transform.position.x, 3);
			Assert.Equal(rest.z, tiles[0].transform.position.z, 3);
			Assert.Equal(1f, tiles[1].GetComponentInChildren<tk2dBaseSprite>().color.a);
			Assert.Equal(1f, tiles[1].GetComponentInChildren<TextMeshPro>().color.a);
			Assert.Empty(Errors());
		}
	}

	public class MiniGameExtraLettersTests : MiniGameTest
	{
		[Fact]
		public void TilesToggledToSpellEachWordWinTheReward()
		{
			RegisterExtraLetters();
			PlayerItem item = Open("Extra");
			var game = Ui.getObject<ExtraLettersGameUi>();
			TextMeshPro text = Field<TextMeshPro>(game, "_textMesh");
			System.Func<string, GameObject> answer = name => text.transform.Cast<Transform>().First(t => t.name == name).gameObject;
			// The "cxat" answer object has one child per letter, four in all.
			Assert.Equal(4, answer("cxat").transform.childCount);

			System.Func<string, LettersMenuUi> openMenu = name => {
				Tap(answer(name));
				Host.Run(1f, Frame);
				return Top<LettersMenuUi>();
			};
			// Each tap toggles a tile, so tapping a letter twice undoes it.
			System.Action<LettersMenuUi, string> toggle = (menu, letters) => {
				var tiles = Field<List<ButtonTile>>(menu, "_tiles");
				foreach (char c in letters) Tap(tiles.First(t => t.getLetter() == c.ToString()).gameObject);
			};

			var lettersMenu = openMenu("cxat");
			// After toggling c, x and a, the selection "cxa" is not the answer, so the menu stays
			// open.
			toggle(lettersMenu, "cxa");
			Host.Run(3.5f, Frame);
			Assert.Same(lettersMenu, Ui.getTopObject());
			// Toggling x and t takes x back out and adds t, so the net selection is c, a, t. That
			// spells "cat", and the menu closes.
			toggle(lettersMenu, "xt");
			Host.Run(3.5f, Frame);
			Assert.IsType<HeaderUi>(Ui.getTopObject());
			// The solved word is written back into the text wrapped in a green colour tag.
			Assert.Contains("<#00ff00>cat</color>", text.text);
			// "mzat" is still unsolved, so no win yet.
			Assert.Empty(Logged(AppText.Analytics_MiniGame_Win));

			// A hint takes out the extra tile, whatever the case of the answer.
			lettersMenu = openMenu("mzat");
			Tap(Field<UiItem>(lettersMenu, "_hintButton"));
			Host.Step(Frame);
			// After the hint only m, a and t remain; the "z" tile is gone.
			Assert.Equal("mat", string.Concat(Field<List<ButtonTile>>(lettersMenu, "_tiles").Select(t => t.getLetter())));
			toggle(lettersMenu, "mat");
			Host.Run(3.5f, Frame);
			Assert.True(item.DidComplete);
			RewardShown();
			Assert.Empty(Errors());
		}
	}

	public class MiniGameInaccuracyTests : MiniGameTest
	{
		public MiniGameInaccuracyTests() { RegisterInaccuracy(); }

		InaccuracyGameUi Game { get { return Ui.getObject<InaccuracyGameUi>(); } }

		MiniGame.InaccuracyGame.AnswerInfo Word(string shown)
		{
			// Answers are found by object name, which is the word first shown; PlayerAnswer holds
			// the current choice.
			return Game.GetComponentsInChildren<MiniGame.InaccuracyGame.AnswerInfo>().First(a => a.name == shown);
		}

		ChoiceMenuUi OpenWheel(string shown)
		{
			Tap(Word(shown).gameObject);
			Host.Run(0.6f, Frame);
			return Top<ChoiceMenuUi>();
		}

		[Fact]
		public void PicksAnalyzedWrongThenRightWinWithAHint()
		{
			PlayerItem item = Open("Inacc");
			Assert.Equal("red", Word("red").PlayerAnswer);

			var wheel = OpenWheel("red");
			// Turns the wheel at most three times, so a wheel that never reaches "blue" fails at
			// the next assert instead of looping.
			for (int i = 0; i < 3 && Word("red").PlayerAnswer != "blue"; i++) TurnWheel(wheel);
			Assert.Equal("blue", Word("red").PlayerAnswer);
			Assert.Contains("InaccuraciesGameScrolling", Played);

			Tap(Field<UiItem>(Game, "_analyzeButton"));
			Host.Run(1f, Frame);
			// The analyze step locks a correct word and colours it as correct, while "new" is
			// still marked wrong.
			Assert.False(Word("red").GetComponent<Collider>().enabled);
			Assert.Equal((Color)MiniGameUi.CorrectColor, Word("red").GetComponentInChildren<TextMeshPro>().color);
			Assert.Equal((Color)MiniGameUi.WrongColor, Word("new").GetComponentInChildren<TextMeshPro>().color);
			Assert.Contains("WrongAnswer", Played);
			Assert.Empty(Logged(AppText.Analytics_MiniGame_Win));

			OpenWheel("new");
			Tap(Field<UiItem>(Game, "_hintButton"));
			Host.Step(Frame);
			// With the wheel open, the hint sets the right answer and closes the wheel, leaving
			// the header on top.
			Assert.Equal("old", Word("new").PlayerAnswer);
			Assert.IsType<HeaderUi>(Ui.getTopObject());
			Tap(Field<UiItem>(Game, "_analyzeButton"));
			Host.Run(1.5f, Frame);
			Assert.True(item.DidComplete);
			RewardShown();
			Assert.Empty(Errors());
		}

		[Fact]
		public void HeaderBackClosesTheWheelAndTakesTheHintAndTheDimmerAway()
		{
			Open("Inacc");
			OpenWheel("new");
			Assert.True(Field<UiItem>(Game, "_closeButton").Tk2dUiItem.gameObject.activeInHierarchy);
			Tap(Field<UiItem>(Ui.getObject<HeaderUi>(), "_backButton"));
			Host.Run(0.5f, Frame);
			Assert.IsType<HeaderUi>(Ui.getTopObject());
			// After back, the hint and close buttons are inactive, so the tap below changes
			// nothing.
			Assert.False(Field<UiItem>(Game, "_hintButton").Tk2dUiItem.gameObject.activeInHierarchy);
			Assert.False(Field<UiItem>(Game, "_closeButton").Tk2dUiItem.gameObject.activeInHierarchy);
			Tap(Field<UiItem>(Game, "_hintButton"));
			Assert.Equal("new", Word("new").PlayerAnswer);
			Assert.Empty(Errors());
		}
	}
}
