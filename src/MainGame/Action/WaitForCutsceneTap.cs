/*
 * Spawns a tap prompt under the top UI object, anchored to this transform, and waits until it is
 * tapped. It then destroys the prompt, logs a cutscene tap event when there is a current cutscene,
 * and ends with didSucceed true. Without a prefab it ends at once with didSucceed false. Enabling
 * and disabling the action shows and hides a live prompt, and cancelling destroys it.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForCutsceneTap : ActionBehavior
{
	[SerializeField]
	private GameObject _triggerUiObjectPrefab;

	private WaitForTapUi _tapUi;
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		if (_tapUi != null)
		{
			_tapUi.gameObject.SetActive(true);
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();

		if (_tapUi != null)
		{
			_tapUi.gameObject.SetActive(false);
		}
	}
	
	protected override void onCancelAction()
	{
		if (_tapUi != null)
		{
			Destroy(_tapUi.gameObject);
		}
	}
	
	protected override IEnumerator updateAction()
	{
		bool didSucceed = false;
		
		if (_triggerUiObjectPrefab != null)
		{
			// Spawn trigger UI object. It will stay around until tapped.
			GameObject triggerUiObject = Instantiate(_triggerUiObjectPrefab) as GameObject;
			_tapUi = triggerUiObject.GetComponent<WaitForTapUi>();
			UiObject parentUi = UiManager.Instance.getTopObject();
			_tapUi.transform.parent = parentUi.transform;
			// The prompt's own Update follows this transform each frame.
			_tapUi.Target = transform;
			_tapUi.updatePosition();
			
			while (_tapUi.DidTap == false)
			{
				yield return null;
			}
			
			didSucceed = true;
			Destroy(_tapUi.gameObject);

			// Log analytics.
			CinemaDirector.Cutscene cutscene = CutsceneManager.Instance.getCurrentCutscene();
			if (cutscene != null)
			{
				FlurryAnalytics.LogEvent(AppText.Analytics_Cutscene_Tap, AppText.Analytics_Cutscene_View_Name, cutscene.name);
			}
		}
		
		endAction(didSucceed);
	}
}

} // MainGame
