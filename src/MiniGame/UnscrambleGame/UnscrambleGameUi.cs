/*
 * Runs one unscramble puzzle screen: it looks up a title, question and answer for a puzzle number,
 * spawns one Tile per answer letter in shuffled order and centres the row. Each frame, once no
 * tile is touched or tweening, it sorts the tiles by x and compares their letters with the answer.
 * A match locks the tiles, shows a foreground object and pops the screen after three seconds. The
 * hint button runs a coroutine that waits for the tiles to settle and moves one correct letter
 * into the leftmost unlocked slot. Entering the screen can pause the current scene and leaving it
 * can resume it.
 */
using UnityEngine;
using System.Collections.Generic;
using Shared;
using Shared.ListExtensions;
using Shared.TransformExtensions;
using Debug = Shared.Debug;
using Action = Shared.Action;

namespace MiniGame.UnscrambleGame
{
    public class UnscrambleGameUi : UiObject
    {
        [SerializeField]
        UiItem _backButton;

        [SerializeField]
        UiItem _hintButton;

        /// <summary>
        /// Puzzle number used in text keys and analytics; also the default that Start passes to
        /// init.
        /// </summary>
        [SerializeField]
        int _number;

        [SerializeField]
        TMPro.TextMeshPro _titleTextMesh;

        [SerializeField]
        TMPro.TextMeshPro _questionTextMesh;

        [SerializeField]
        Tile _tilePrefab;

        [SerializeField]
        float _tileSpacing;

        [SerializeField]
        GameObject _foregroundObject;

        /// <summary>
        /// Guards init so the first call wins: a call made before Start keeps its number and
        /// Start's own call does nothing.
        /// </summary>
        bool _didInit;

        string _answer;

        List<Tile> _tiles;

        /// <summary>
        /// Set once the letters match; stops further win checks and can be read by other code.
        /// </summary>
        public bool DidComplete { get; private set; }

        public override void Start()
        {
            base.Start();

            Debug.Assert(_tilePrefab != null, "No tile prefab on UnscrambleGameUi.");
            Debug.Assert(_foregroundObject != null, "No foreground object on UnscrambleGameUi.");

            initUiItem(_backButton);
            _backButton.OnClickEvent += onClickBackButton;

            initUiItem(_hintButton);
            _hintButton.OnClickEvent += onClickHintButton;

            init(_number);

            // Removes the child object carrying a DisableGameObject action from the hint button,
            // so that action is gone for this screen.
            UnityEngine.Object.DestroyImmediate(_hintButton.Tk2dUiItem.GetComponentInChildren<Action.DisableGameObject>().gameObject);

            // Timed analytics event, closed in OnDestroy.
            FlurryAnalytics.LogTimedEvent(AppText.Analytics_Unscramble_View, AppText.Analytics_Unscramble_View_Name, _number);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            FlurryAnalytics.EndTimedEvent(AppText.Analytics_Unscramble_View);
        }

        public void onClickBackButton(UiItem button)
        {
            SingletonBehavior<UiManager>.Instance.popObject();
        }

        public void onClickHintButton(UiItem button)
        {
            FlurryAnalytics.LogEvent(AppText.Analytics_Hint_Use, AppText.Analytics_Hint_Use_GameType, "Unscramble", AppText.Analytics_Hint_Use_GameInformation, _number);

            // Each click starts its own coroutine, and each one makes at most one move once the
            // tiles settle.
            StartCoroutine(giveHint());
        }

        /// <summary>
        /// Polls once per frame until no tile is moving, then does a single pass and ends. Tiles
        /// are sorted by x so list index equals slot index, and the first tile with an enabled
        /// collider marks the leftmost unlocked slot. Example: answer "CAT" with slots T, A, C and
        /// none locked gives wrongTile T at index 0 and correctTile C, so C swaps into slot 0 and
        /// is locked.
        /// </summary>
        public System.Collections.IEnumerator giveHint()
        {
            while (true)
            {
                bool areTilesMoving = false;

                foreach (Tile tile in _tiles)
                {
                    if (tile.getIsMoving())
                    {
                        areTilesMoving = true;
                        break;
                    }
                }

                if (areTilesMoving)
                {
                    yield return null;
                }
                else
                {
                    _tiles.Sort(delegate (Tile a, Tile b)
                    {
                        return a.transform.position.x.CompareTo(b.transform.position.x);
                    });

                    int wrongTileIndex = 0;
                    Tile wrongTile = null;
                    Tile correctTile = null;
                    for (int i = 0; i < _tiles.Count; i++)
                    {
                        Tile tile = _tiles[i];

                        if (wrongTile == null && tile.GetComponent<Collider>().enabled)
                        {
                            wrongTile = tile;
                            wrongTileIndex = i;
                        }

                        if (wrongTile != null)
                        {
                            // The search begins at wrongTile itself, so a slot that already holds
                            // its right letter is matched with its own tile and only gets locked.
                            if (_answer[wrongTileIndex].ToString() == tile.getText())
                            {
                                correctTile = tile;
                                break;
                            }
                        }
                    }

                    // No move happens when every tile is locked or no matching letter is found.
                    if (wrongTile != null && correctTile != null)
                    {
                        correctTile.moveToCorrectPosition(wrongTile);
                    }

                    break;
                }
            }
        }

        public void init(int number)
        {
            if (!_didInit)
            {
                _didInit = true;

                _number = number;

                // Text keys take the form Unscrambles/<number>/Title, /Question and /Answer.
                _titleTextMesh.text = Singleton<TextManager>.Instance.getText("Unscrambles/" + _number + "/Title");
                _questionTextMesh.text = Singleton<TextManager>.Instance.getText("Unscrambles/" + _number + "/Question");
                // Upper-cased so tile letters and the comparisons in Update and giveHint all share
                // one case.
                _answer = Singleton<TextManager>.Instance.getText("Unscrambles/" + _number + "/Answer").ToUpper();

                _tiles = new List<Tile>();

                // The template is a scene object whose parent becomes the row container for the
                // clones.
                GameObject parentObject = _tilePrefab.transform.parent.gameObject;
                float tileWidth = _tilePrefab.GetComponent<Collider>().bounds.size.x;
                // Step between tile centres: the gap plus one tile width.
                float distance = _tileSpacing + tileWidth;

                List<char> chars = new List<char>(_answer.ToCharArray());
                chars.Shuffle();
                for (int i = 0; i < chars.Count; i++)
                {
                    GameObject tileGameObject = UnityEngine.Object.Instantiate(_tilePrefab.gameObject) as GameObject;
                    tileGameObject.transform.parent = parentObject.transform;
                    // Each clone starts at the parent's origin before being shifted right by its
                    // index.
                    tileGameObject.transform.ResetLocalTransform();
                    Tile tile = tileGameObject.GetComponent<Tile>();

                    _tiles.Add(tile);

                    tile.setText(chars[i].ToString());
                    tileGameObject.transform.position += Vector3.right * distance * i;
                }

                // The template is removed once cloned so it is not left as an extra tile.
                UnityEngine.Object.Destroy(_tilePrefab.gameObject);

                // Shifts the row left by half its span to centre it. Example: 5 letters, width 1
                // and spacing 0.2 give a step of 1.2, tiles from 0 to 4.8 and a shift of 2.4, so
                // they end up from -2.4 to 2.4.
                float offset = (distance * (chars.Count - 1)) / 2.0f;
                parentObject.transform.position -= Vector3.right * offset;
            }
        }

        public override void Update()
        {
            base.Update();

            if (!DidComplete)
            {
                bool shouldCheckWinCondition = true;

                // The check waits until no tile is dragged or tweening, since positions are only
                // final then.
                foreach (Tile tile in _tiles)
                {
                    if (tile.getIsMoving())
                    {
                        shouldCheckWinCondition = false;
                        break;
                    }
                }

                if (shouldCheckWinCondition)
                {
                    bool didWin = true;

                    // Sorting by x turns list order into left-to-right slot order.
                    _tiles.Sort(delegate (Tile a, Tile b)
                    {
                        return a.transform.position.x.CompareTo(b.transform.position.x);
                    });
                    for (int i = 0; i < _tiles.Count; i++)
                    {
                        // Letters are compared rather than tiles, so tiles with the same letter
                        // are interchangeable; a shuffle that leaves the answer in order is solved
                        // at the first check, and an empty answer makes no tiles and counts as
                        // won.
                        if (_tiles[i].getText() != _answer[i].ToString())
                        {
                            didWin = false;
                            break;
                        }
                    }

                    if (didWin)
                    {
                        FlurryAnalytics.LogEvent(AppText.Analytics_MiniGame_Win, AppText.Analytics_MiniGame_Win_GameType, "Unscramble", AppText.Analytics_MiniGame_Win_Name, _number);

                        foreach (Tile tile in _tiles)
                        {
                            tile.onComplete();

                            // Disabling each Tile makes its checkCollision refuse further touches.
                            tile.enabled = false;
                        }

                        _foregroundObject.SetActive(true);

                        // Set before the delayed pop so the win is handled only once.
                        DidComplete = true;

                        SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_CorrectAnswer);
                        SequenceGroup sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject, true);

                        Action.WaitForDuration waitForDuration = sequenceGroup.addAction<Action.WaitForDuration>();
                        waitForDuration.Duration = 3.0f;

                        Action.TriggerEvent triggerEvent = sequenceGroup.addAction<Action.TriggerEvent>();
                        triggerEvent.Event += delegate ()
                        {
                            SingletonBehavior<UiManager>.Instance.popObject();
                        };
                    }
                }
            }
        }

        public override void onEnter(bool fromBackground)
        {
            base.onEnter(fromBackground);

            // Pauses the scene only when fromBackground is false.
            if (!fromBackground && Scene.Current() != null)
            {
                Scene.Current().triggerOnPause();
            }
        }

        public override void onExit(bool toBackground)
        {
            base.onExit(toBackground);

            // Resumes the scene only when toBackground is false, mirroring onEnter.
            if (!toBackground && Scene.Current() != null)
            {
                Scene.Current().triggerOnResume();
            }
        }
    }
}
