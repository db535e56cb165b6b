/*
 * Controls a door that stays shut until its unscramble puzzle is completed, or until it is
 * activated with a puzzle number of zero or less. When the player enters the trigger, the door
 * either plays the locked-state action, which shows info text and listens for taps, or plays the
 * unlocked-state action, which opens both halves. A tap on the locked state sets a selector from
 * whether the door was activated, and a separate trigger event loads the unscramble mini-game
 * room. Completing the puzzle saves the unlock and may show a reward item screen, and the door
 * opens after short delays.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using UnityEngine;
using Debug = Shared.Debug;

namespace MainGame
{
  public class LockedDoor : SceneObject
  {
    /// <summary>
    /// Key under which the info text mesh is handed to the locked-state action; setting it to null
    /// on exit also marks that the text should be hidden.
    /// </summary>
    private const string InfoTextKey = "InfoText";

    [SerializeField]
    private GameObject _leftDoor = null;

    [SerializeField]
    private GameObject _rightDoor = null;

    [SerializeField]
    private ActionRoot _lockedStateAction = null;

    [SerializeField]
    private ActionRoot _unlockedStateAction = null;

    [SerializeField]
    private TriggerEvent _showUnscrambleEvent = null;

    [SerializeField]
    private BinarySelector _hasItemSelector = null;

    /// <summary>
    /// Puzzle number passed to the unscramble game and used to look up the reward text; zero or
    /// less lets activate open the door without a puzzle.
    /// </summary>
    [SerializeField]
    private int _unscrambleNumber = -1;

    /// <summary>
    /// Set only by activate and cleared by reset; a tap on the locked door copies it into the
    /// selector.
    /// </summary>
    private bool _isActivated = false;

    /// <summary>
    /// Cached lock state: null until the first read through IsLocked, then overwritten by reset,
    /// activate and a completed puzzle.
    /// </summary>
    private bool? _isLocked = null;

    private bool IsLocked
    {
      get
      {
        if (_isLocked == null)
        {
          // Looked up once, by this object's name, so two doors with the same name share one
          // unlock entry.
          var playerStatus = Shared.SingletonBehavior<PlayerStatus>.Instance;
          _isLocked = !playerStatus.getIsDoorUnlocked(gameObject.name);
        }

        return _isLocked.Value;
      }
    }

    public override void Start()
    {
      base.Start();

      Debug.Assert(_leftDoor != null, string.Empty);
      Debug.Assert(_rightDoor != null, string.Empty);
      Debug.Assert(_lockedStateAction != null, string.Empty);
      Debug.Assert(_unlockedStateAction != null, string.Empty);
      Debug.Assert(_hasItemSelector != null, string.Empty);

      _showUnscrambleEvent.Event += showUnscramble;
      // The locked-state action must contain a trigger event named OnTap; these subscriptions are
      // never removed.
      _lockedStateAction.getAction<TriggerEvent>("OnTap").Event += onTapDoor;
      // The unlocked animation drives whatever objects are registered under these names, so both
      // halves are set before openDoor can first play it.
      _unlockedStateAction.setObject("LeftDoor", _leftDoor);
      _unlockedStateAction.setObject("RightDoor", _rightDoor);
    }

    /// <summary>
    /// Forces the door back to locked and not activated, whatever the saved progress says, and sets
    /// a new puzzle number.
    /// </summary>
    public void reset(int unscrambleNumber)
    {
      _isActivated = false;
      _isLocked = true;
      _unscrambleNumber = unscrambleNumber;
    }

    public void activate()
    {
      _isActivated = true;

      // For example, reset(0) followed by activate() unlocks at once, while a positive number
      // leaves the door locked until the puzzle is completed.
      if (_unscrambleNumber <= 0)
      {
        _isLocked = false;

        // The door opens now only if the locked state is showing, meaning the player is inside the
        // trigger; otherwise the next trigger entry opens it.
        if (_lockedStateAction.gameObject.activeSelf)
        {
          _lockedStateAction.gameObject.SetActive(false);
          openDoor();
        }
      }
    }

    private void showUnscramble()
    {
      var roomLoadData = new RoomLoadData(
        AppText.Scene_UnscrambleGame,
        "Ui",
        onUnscrambleRoomLoaded
      );
      Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
    }

    private void onTapDoor()
    {
      _hasItemSelector.Value = _isActivated;
    }

    private void onUnscrambleRoomLoaded(Room room)
    {
      var unscrambleUi = room.GetComponent<MiniGame.UnscrambleGame.UnscrambleGameUi>();
      // The UI is initialised with the puzzle number before it is pushed, so it starts on the
      // right puzzle.
      unscrambleUi.init(_unscrambleNumber);
      unscrambleUi.OnExit += onUnscrambleUiClosed;
      var hideTransition = new UiHideTransition();
      Shared.SingletonBehavior<UiManager>.Instance.pushObject(unscrambleUi, hideTransition);
    }

    private void delayDisableLockedStateAction()
    {
      var actionGroup = ActionGroup.Create<
        SequenceGroup
      >(gameObject, true, 1);

      actionGroup.addAction<WaitForNextFrame>();
      actionGroup.
        addAction<TriggerEvent>().
        Event += () => _lockedStateAction.gameObject.SetActive(false);

    }

    private void onUnscrambleUiClosed(UiObject uiObject)
    {
      var unscrambleUi = uiObject as MiniGame.UnscrambleGame.UnscrambleGameUi;
      // Closing the puzzle without completing it leaves the door locked and does nothing else.
      if (unscrambleUi.DidComplete)
      {
        PlayerStatus playerStatus = Shared.SingletonBehavior<PlayerStatus>.Instance;

        // Saved under the door's name, so later IsLocked lookups on fresh loads read it as
        // unlocked.
        playerStatus.unlockDoor(gameObject.name);
        _isLocked = false;
        delayDisableLockedStateAction();

        TextManager textManager = Shared.Singleton<TextManager>.Instance;
        string rewardItemKey = textManager.getText(
          AppText.Key_UnscrambleReward.format(_unscrambleNumber)
        );

        // An empty or missing reward text means no reward, so the door opens at once. Otherwise
        // the item screen loads 0.25 seconds later, and the door opens only after that screen
        // exits.
        if (string.IsNullOrEmpty(rewardItemKey))
        {
          openDoor();
        }
        else
        {
          var sequenceGroup = ActionGroup.Create<
            SequenceGroup
          >(gameObject, true, 1);

          sequenceGroup.addAction<WaitForDuration>().Duration = 0.25f;

          sequenceGroup.
            addAction<TriggerEvent>().
            Event += () =>
            {
              ItemCollectedUi.SetCollectedItemName(rewardItemKey, true);

              Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(new RoomLoadData(
                AppText.Scene_MainGame,
                "ItemCollected",
                onItemCollectedRoomLoaded
              ));
            };
        }
      }
    }

    private void onItemCollectedRoomLoaded(Room room)
    {
      var itemCollectedUi = room.GetComponent<UiObject>();
      // Once the item screen exits, the door opens after a further 0.5 seconds.
      itemCollectedUi.OnExit += o =>
      {
        var sequenceGroup = ActionGroup.Create<
          SequenceGroup
        >(gameObject, true, 1);

        sequenceGroup.addAction<WaitForDuration>().Duration = 0.5f;
        sequenceGroup.addAction<TriggerEvent>().Event += openDoor;
      };

      DefaultUiScene.OnUiRoomLoaded(room);
    }

    private void openDoor()
    {
      var behavior = _unlockedStateAction.getBehavior();
      // Skips replaying while the unlocked animation runs, so repeated trigger entries or activate
      // calls do not restart it.
      if (!behavior.IsRunning)
      {
        _unlockedStateAction.gameObject.SetActive(true);
        _unlockedStateAction.play();
      }
    }

    public void OnTriggerEnter(Collider other)
    {
      // Only the character controller counts; any other collider entering the trigger is ignored.
      if (other is CharacterController)
      {
        if (IsLocked)
        {
          _lockedStateAction.gameObject.SetActive(true);
          // The mesh is fetched from the current scene on each entry, so it is null until that
          // scene's UI room has loaded.
          _lockedStateAction.setObject(
            InfoTextKey,
            MainGameScene.Current<MainGameScene>().getInfoTextMesh()
          );
          _lockedStateAction.play();
        }
        else
        {
          openDoor();
        }
      }
    }

    public void OnTriggerExit(Collider other)
    {
      if (other is CharacterController && IsLocked)
      {
        StartCoroutine(delayDisablingLockedStateAction());
      }
    }

    private System.Collections.IEnumerator delayDisablingLockedStateAction()
    {
      // Clearing the key works as a flag: if the player re-enters while the text is still running,
      // OnTriggerEnter sets it again and the check below keeps the action visible.
      _lockedStateAction.setObject(InfoTextKey, null);

      var textAction = _lockedStateAction.GetComponentInChildren<SetTextWithScript>();
      while (textAction != null && textAction.IsRunning)
      {
        yield return null;
      }

      // The action is hidden only if nothing has set the text key again during the wait.
      if (_lockedStateAction != null && _lockedStateAction.getObject(InfoTextKey) == null)
      {
        _lockedStateAction.gameObject.SetActive(false);
      }
    }
  }
}
