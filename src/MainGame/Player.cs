/*
 * Moves the player character through a character controller according to one of three states, set
 * by makeRun, makeWalk and makeIdle, which also turn the body away from the camera and update the
 * animator. Gravity builds up while the player is airborne and resets on the ground. A high side
 * hit forces idle and blocks further handling until the player moves again and the sides are
 * clear. Cutscene toggles hide the player and clear the camera's rotation actions.
 */
using Shared;
using UnityEngine;
using System.Collections.Generic;
using Debug = Shared.Debug;

namespace MainGame
{
  public class Player : SceneObject
  {
    [SerializeField]
    private Animator _animator = null;

    [SerializeField]
    private CharacterController _characterController = null;

    [SerializeField]
    private PlayerCameraController _cameraController = null; // for anim events

    private PlayerState _state = PlayerState.Idle;
    private Vector3 _gravity;
    private bool _isHandlingWallCollision = false;

    public void Awake()
    {
      Debug.Assert(_animator != null, string.Empty);
      Debug.Assert(_characterController != null, string.Empty);
      Debug.Assert(_cameraController != null, string.Empty);

      // The animator is registered so it pauses with this scene object, and saved progress is
      // loaded whenever a player wakes.
      addPausedStateHandler(new AnimatorStateHandler(_animator));
      SingletonBehavior<PlayerStatus>.Instance.loadProgress();
    }

    public override void Start()
    {
      base.Start();

      SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence += onToggleCutsceneSequence;
    }

    public override void OnDestroy()
    {
      base.OnDestroy();

      SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence -= onToggleCutsceneSequence;
    }

    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
      const float fullHeightPoint = 1.0f;

      // Contacts with an exactly upward normal are ignored. Other hits count only at 1 unit or
      // more above the pivot; a hit 0.4 above the feet does not stop the player.
      if (hit.normal != Vector3.up)
      {
        float height = (hit.point - transform.position).y;
        if (height >= fullHeightPoint && !_isHandlingWallCollision)
        {
          StartCoroutine(handleWallCollision());
        }
      }
    }

    System.Collections.IEnumerator handleWallCollision()
    {
      _isHandlingWallCollision = true;
      makeIdle();

      // Waits for the next move command and then for side contact to clear, so sliding along the
      // same wall does not keep forcing idle.
      while (_state == PlayerState.Idle)
      {
        yield return null;
      }

      while ((_characterController.collisionFlags & CollisionFlags.Sides) == CollisionFlags.Sides)
      {
        yield return null;
      }

      _isHandlingWallCollision = false;
    }

    public void onToggleCutsceneSequence(bool isEnabled)
    {
      // Set straight to Idle without updating the animator, since the object is being hidden or
      // shown here. Hiding stops a waiting wall coroutine, so its flag is cleared here too.
      _state = PlayerState.Idle;
      _isHandlingWallCollision = false;
      gameObject.SetActive(!isEnabled);

      if (isEnabled)
      {
        _cameraController.clearActions();
      }
    }

    public PlayerState getState()
    {
      return _state;
    }

    public override void activeUpdate()
    {
      base.activeUpdate();

      updatePosition();
    }

    private void updatePosition()
    {
      float speed = 0;

      // Run moves at 7.5 units per second and walk at 2; idle only applies gravity.
      if (_state == PlayerState.Run)
      {
        speed = 7.5f;
      }
      else if (_state == PlayerState.Walk)
      {
        speed = 2;
      }

      if (_characterController.isGrounded)
      {
        _gravity = Vector3.zero;
      }
      else
      {
        // Velocity grows by gravity each airborne frame and Move scales the whole vector by
        // deltaTime; with gravity at 9.81, half a second of falling gives about 4.9 units per
        // second downward.
        _gravity += Physics.gravity * Time.deltaTime;
      }

      var movement = _gravity;
      if (speed > 0)
      {
        movement += transform.forward * speed;
      }

      _characterController.Move(movement * Time.deltaTime);
    }

    private void updateAnimator()
    {
      // The parameter is the enum's integer value, so the enum's order must match the animator's
      // transitions.
      _animator.SetInteger("PlayerState", (int)_state);
    }

    private void faceAwayFromCamera()
    {
      // The camera is detached while the body turns so it keeps its world pose; the new forward is
      // horizontal and perpendicular to the camera's right vector.
      var cameraParent = _cameraController.transform.parent;
      _cameraController.transform.parent = null;
      transform.forward = Vector3.Cross(_cameraController.transform.right, Vector3.up);
      _cameraController.transform.parent = cameraParent;
    }

    public void makeRun()
    {
      faceAwayFromCamera();
      _state = PlayerState.Run;
      updateAnimator();
    }

    public void makeWalk()
    {
      faceAwayFromCamera();
      _state = PlayerState.Walk;
      updateAnimator();
    }

    public void makeIdle()
    {
      if (_cameraController != null)
      {
        _cameraController.onPlayerIdle();
      }

      _state = PlayerState.Idle;
      updateAnimator();
    }
  }
}
