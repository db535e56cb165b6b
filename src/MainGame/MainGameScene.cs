/*
 * Sets up the main game scene. A black fade screen built in Awake covers the view until the UI
 * room loads; then the info text mesh is found, blanked and handed to the scene's event action
 * root, and the screen is destroyed. The scene also pushes or pops a cutscene UI as the cutscene
 * manager toggles, starts interrogation music when none is playing, and offers a helper that shows
 * info text for a while.
 */
using Shared;
using Shared.Action;
using Shared.GameObjectExtensions;
using TMPro;
using UnityEngine;

namespace MainGame
{
  public class MainGameScene : Scene
  {
    private TextMeshPro _infoTextMesh = null;
    private GameObject _blackScreen = null;

    public override void Awake()
    {
      base.Awake();

      var sequenceGroup = ActionGroup.Create<SequenceGroup>(gameObject);
      sequenceGroup.addAction<FadeScreen>().Color = Color.black;
      // The trailing event action's object is deactivated at once; the whole group is destroyed
      // after the UI room loads.
      sequenceGroup.addAction<TriggerEvent>().gameObject.SetActive(false);
      _blackScreen = sequenceGroup.gameObject;
    }

    public override void Start()
    {
      base.Start();

      var roomLoadData = new RoomLoadData(AppText.Scene_MainGame, "Ui", onUiRoomLoaded);
      Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);

      Shared.SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence += onToggleCutsceneSequence;

      SoundManager soundManager = Shared.SingletonBehavior<SoundManager>.Instance;

      // Music starts only when no music is playing, so music already running keeps going.
      if (soundManager.getSoundCount(SoundType.Music) == 0)
      {
        soundManager.playSound(SoundType.Music, AppText.Music_InterrogationRoom);
      }
    }

    public override void OnDestroy()
    {
      base.OnDestroy();

      Shared.SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence -= onToggleCutsceneSequence;
    }

    public void onToggleCutsceneSequence(bool isEnabled)
    {
      if (isEnabled)
      {
        var roomLoadData = new RoomLoadData(
          "MainGame",
          "Cutscene",
          (Room room) =>
          {
            var cutsceneUi = room.GetComponent<UiObject>();
            Shared.SingletonBehavior<UiManager>.Instance.pushObject(cutsceneUi, new UiHideTransition());
          }
        );
        Shared.SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
      }
      else
      {
        UiObject uiObject = Shared.SingletonBehavior<UiManager>.Instance.getTopObject();
        // Only a cutscene UI on top is popped; any other top object is left in place.
        if (uiObject is CutsceneUi)
        {
          Shared.SingletonBehavior<UiManager>.Instance.popObject(false);
        }
      }
    }

    public void onUiRoomLoaded(Room room)
    {
      DefaultUiScene.OnUiRoomLoaded(room);

      _infoTextMesh = room.gameObject.FindComponentWithType<TextMeshPro>("InfoText", true);
      _infoTextMesh.text = string.Empty;

      var actionRoot = SceneEvents.getRoot();
      // Scene events get the text mesh under InfoText before they play, so their text actions have
      // a target.
      actionRoot.setObject("InfoText", _infoTextMesh);
      actionRoot.play();

      GameObject.Destroy(_blackScreen);
    }

    public TextMeshPro getInfoTextMesh()
    {
      return _infoTextMesh;
    }

    public void setInfoText(string text, System.Action onDone = null)
    {
      var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject);

      var setTextAction = actionGroup.addAction<SetText>();
      setTextAction.gameObject.AddComponent<InfoTextDelegate>();
      setTextAction.Text = text;
      setTextAction.TextMesh = _infoTextMesh;
      // The text is restored one second after it is set; onDone runs from the event that follows
      // the text action in the sequence.
      setTextAction.RestoreText = true;
      setTextAction.RestoreDelay = 1.0f;

      actionGroup.addAction<TriggerEvent>().Event += () =>
      {
        if (onDone != null)
        {
          onDone();
        }
      };
    }
  }
}
