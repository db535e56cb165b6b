using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

[RequireComponent(typeof(Collider))]
public class WaitForTap : ActionBehavior
{
	[SerializeField]
	private GameObject _triggerUiObjectPrefab;
	private WaitForTapUi _tapUi;

	private bool _isFocused;

	[SerializeField]
	private bool _shouldPlaySound = true;
	
	private bool _isUiVisible = true;
	
	/// <summary>
	/// Also used to hide a prompt that already exists; the setting is kept so prompts spawned later
	/// take the same visibility.
	/// </summary>
	public bool IsUiVisible
	{
		get { return _isUiVisible; }
		set
		{
			_isUiVisible = value;
			
			if (_tapUi != null)
			{
				_tapUi.gameObject.SetActive(_isUiVisible);
			}
		}
	}
	
	public override void Start()
	{
		base.Start();
		
		// Updating the character controller position fixes the trigger collide enter not registering.
		CharacterController characterController = Scene.Current().GetComponentInChildren<CharacterController>();
		if (characterController != null)
		{
			// Subtle position changes are needed, otherwise OnCollider events won't fire.
			characterController.Move(Vector3.up * 0.00001f);
			characterController.Move(Vector3.up * -0.00001f);
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();

		if (_tapUi != null)
		{
			_tapUi.gameObject.SetActive(_isUiVisible);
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
	
	public void OnTriggerEnter(Collider other)
	{
		// Only the player's CharacterController sets focus; other colliders entering the trigger
		// are ignored.
		if (other is CharacterController)
		{
			_isFocused = true;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other is CharacterController)
		{
			_isFocused = false;
		}
	}
	
	public override void resetAction()
	{
		base.resetAction();
		
		if (_tapUi != null)
		{
			Destroy(_tapUi.gameObject);
		}
	}
	
	protected override IEnumerator updateAction()
	{
		bool didSucceed = false;
		
		// If trigger UI object is not in the list, don't do it.
		if (_triggerUiObjectPrefab != null)
		{
			// Spawns a new prompt each time the player enters the area, and loops until a tap
			// lands while the player is still inside.
			while (true)
			{
				// Wait for character to focus on this area.
				while (_isFocused == false)
				{
					yield return null;
				}
				
				// Spawn trigger UI object. It will stay around until tapped.
				GameObject triggerUiObject = Instantiate(_triggerUiObjectPrefab) as GameObject;
				_tapUi = triggerUiObject.GetComponent<WaitForTapUi>();
				_tapUi.ShouldPlaySound = _shouldPlaySound;
				UiObject parentUi = UiManager.Instance.getTopObject();
				_tapUi.transform.parent = parentUi.transform;
				_tapUi.Target = transform;
				_tapUi.updatePosition();
				_tapUi.gameObject.SetActive(_isUiVisible);
				
				// _tapUi can become null if resetAction or cancel destroyed it, so that case stops
				// the wait too.
				while (_tapUi != null && _tapUi.DidTap == false)
				{
					if (_isFocused == false)
					{
						break;
					}
					
					yield return null;
				}
				
				// Counts as success only if the player is still in the area when the tap happens;
				// leaving first destroys the prompt and waits for the player to return.
				if (_isFocused && _tapUi != null)
				{
					didSucceed = true;
					Destroy(_tapUi.gameObject);
					break;
				}
				
				// Cleanup in case the player isn't focused at this point.
				if (_tapUi != null)
				{
					Destroy(_tapUi.gameObject);
				}
			}
		}

		endAction(didSucceed);
	}
}

} // MainGame
