/*
 * Tap prompt that follows a world-space target. Each frame it projects the target through the
 * cutscene camera, or the main camera when there is none, into the tk2d UI camera's world space.
 * It hides its button while the target is off screen, unless a cutscene sequence is enabled. A
 * click sets DidTap, which the waiting actions poll; it also optionally plays the interact sound
 * and makes the player idle.
 */
using Shared;
using UnityEngine;

namespace MainGame.Action
{

public class WaitForTapUi : UiObject
{
	[SerializeField]
	private UiItem _button;

	public bool DidTap { get; set; }
	public bool ShouldPlaySound { get; set; }
	
	public Transform Target { get; set; }

	public override void Start()
	{
		base.Start();
		
		initUiItem(_button);
		_button.OnClickEvent += onClickButton;
	}

	public override void Update()
	{
		base.Update();
		
		updatePosition();
	}
	
	public void updatePosition()
	{
		if (Target != null)
		{
			Vector3 screenPosition = Camera.main.WorldToViewportPoint(Target.transform.position);
			// In viewport coordinates, x and y between 0 and 1 with non-negative z mean the target
			// is in front of the main camera and inside its view; for example, (1.2, 0.5, 4) is
			// off screen to the right.
			bool isOnScreen = screenPosition.z >= 0.0f &&
				screenPosition.x >= 0.0f && screenPosition.x <= 1.0f &&
				screenPosition.y >= 0.0f && screenPosition.y <= 1.0f;
			if (isOnScreen || CutsceneManager.Instance.getIsCutsceneSequenceEnabled())
			{
				_button.Tk2dUiItem.gameObject.SetActive(true);
				
				// Convert target world position into screen position.
				Camera targetCamera = CutsceneManager.Instance.getCutsceneCamera();
				if (targetCamera == null)
				{
					targetCamera = Camera.main;
				}
				Vector3 uiScreenPosition = targetCamera.WorldToScreenPoint(Target.position);
				
				// Convert from emitter screen to UI root world position.
				tk2dCamera tk2dCameraInstance = tk2dCamera.Instance;
				Vector3 uiPosition = tk2dCameraInstance.GetComponent<Camera>().ScreenToWorldPoint(uiScreenPosition);
				transform.position = uiPosition;
				
				// Force the z to 0 to make cutscene ortho views work with UI.
				Vector3 uiLocalPosition = transform.localPosition;
				uiLocalPosition.z = 0.0f;
				transform.localPosition = uiLocalPosition;
			}
			else
			{
				_button.Tk2dUiItem.gameObject.SetActive(false);
			}
		}
	}
	
	private void onClickButton(UiItem button)
	{
		if (ShouldPlaySound)
		{
			SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_InteractButton);
		}

		DidTap = true;
		
		// Turn off the player animation.
		Player player = Scene.Current().GetComponentInChildren<Player>();
		if (player != null)
		{
			player.makeIdle();
		}
	}
}

} // MainGame
