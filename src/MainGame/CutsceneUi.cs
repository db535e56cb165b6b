/*
 * Cutscene overlay that each LateUpdate shows the dialogue box only when subtitles are on and
 * dialogue text exists, and the info backing only when info text exists. On start it hands its
 * info text mesh to the current cutscene's action root under InfoText. It also caches the
 * subtitles setting, which lives in local storage, defaults to on, and is reread when the UI
 * returns from the background. The pause button loads the PauseMenu room and pushes it onto the UI
 * stack.
 */
using Shared;
using TMPro;
using UnityEngine;
using Debug = Shared.Debug;

namespace MainGame
{

public class CutsceneUi : UiObject
{
	private const string SubtitlesOnKey = "SubtitlesOn";
	
	[SerializeField]
	private GameObject _dialogueObject;
	
	[SerializeField]
	private TextMeshPro _dialogueTextMesh;
	
	[SerializeField]
	private UiItem _pauseButton;

	[SerializeField]
	private tk2dSprite _infoTextSprite;
	
	[SerializeField]
	private TextMeshPro _infoTextMesh;
	
	private bool _subtitlesOn;

	public static bool SubtitlesOn
	{
		get { return SingletonBehavior<GameManager>.Instance.getLocalStorage().getBool(SubtitlesOnKey, true); }
		set { SingletonBehavior<GameManager>.Instance.getLocalStorage().setBool(SubtitlesOnKey, value); }
	}
	
	public override void Start()
	{
		base.Start();

		Debug.Assert(_dialogueObject != null);
		Debug.Assert(_dialogueTextMesh != null);
		Debug.Assert(_infoTextSprite != null);
		
		// Cleared so the info backing starts hidden until an action sets text.
		_infoTextMesh.text = string.Empty;

		initUiItem(_pauseButton);
		_pauseButton.OnClickEvent += onClickPauseButton;
		
		CinemaDirector.Cutscene cutscene = CutsceneManager.Instance.getCurrentCutscene();
		if (cutscene != null)
		{
			ActionRoot actionRoot = cutscene.GetComponentInChildren<ActionRoot>();
			if (actionRoot != null)
			{
				actionRoot.setObject("InfoText", _infoTextMesh);
			}
		}
		
		// Cached so LateUpdate reads a field rather than local storage; onEnter refreshes it.
		_subtitlesOn = CutsceneUi.SubtitlesOn;
	}
	
	public void LateUpdate()
	{
		_dialogueObject.SetActive(_subtitlesOn && string.IsNullOrEmpty(_dialogueTextMesh.text) == false);
		_infoTextSprite.gameObject.SetActive(string.IsNullOrEmpty(_infoTextMesh.text) == false);
	}

	private void onClickPauseButton(UiItem button)
	{
		RoomLoadData roomLoadData = new RoomLoadData(AppText.Scene_MainGame, "PauseMenu", onPauseMenuLoaded);
		SingletonBehavior<RoomManager>.Instance.loadRoom(roomLoadData);
	}
	
	public void onPauseMenuLoaded(Room room)
	{
		UiObject pauseMenu = room.GetComponent<UiObject>();
		SingletonBehavior<UiManager>.Instance.pushObject(pauseMenu, new UiHideTransition());
	}
	
	public override void onEnter(bool fromBackground)
	{
		base.onEnter(fromBackground);
		
		// Refresh the subtitles value in case it changed since cutscenes don't reload the UI_CUTSCENE room.
		if (fromBackground)
		{
			_subtitlesOn = CutsceneUi.SubtitlesOn;
		}
	}
}

} // MainGame
