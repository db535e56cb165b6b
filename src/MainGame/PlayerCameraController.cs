/*
 * Orbits a camera rig around the player from touch drags. When the player is idle a drag rotates
 * the rig; while walking or running it turns the player model by yaw and the rig by pitch, each
 * with a short eased rotation. While the player moves, an auto-rotation levels the pitch once
 * manual rotations finish, and the camera trails behind the rig's forward. Each active update
 * clamps pitch to ±60 degrees, places the camera 4.5 units back, pulls it in and fades the
 * player's meshes when geometry blocks the view, and then aims it at the rig.
 */
using System.Collections.Generic;
using Shared;
using Shared.Action;
using Shared.CameraExtensions;
using UnityEngine;
using Debug = Shared.Debug;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace MainGame
{
  using SkinnedMeshRendererList = List<SkinnedMeshRenderer>;

  public class PlayerCameraController : SceneTouchHandler
  {
    [SerializeField]
    private Player _player = null;

    [SerializeField]
    private Camera _camera = null;

    [SerializeField]
    private SkinnedMeshRendererList _meshRenderers = null;

    private float _maxPitch = 60.0f;
    private float _minPitch = -60.0f;
    private float _cameraDistance = 4.5f;

    private RotateToQuaternion _cameraRotateAction = null;
    private RotateToQuaternion _modelRotateAction = null;
    private RotateToQuaternion _autoRotateAction = null;

    public override void Start()
    {
      base.Start();

      Debug.Assert(_player != null, string.Empty);
      Debug.Assert(_camera != null, string.Empty);

      // Each renderer's queue is raised by a falling amount; with three renderers that is 3, 2 and
      // 1, which fixes their draw order among themselves.
      for (int i = 0; i < _meshRenderers.Count; ++i)
      {
        _meshRenderers[i].material.renderQueue += _meshRenderers.Count - i;
      }
    }

    public void clearActions()
    {
      Destroy(_cameraRotateAction);
      Destroy(_modelRotateAction);
      Destroy(_autoRotateAction);
    }

    public override bool checkCollision(UnityEngine.Vector2 position)
    {
      // Touches are accepted anywhere on screen unless the handler is paused.
      return !getIsPaused();
    }

    public override void onTouchesMoved(List<TouchData> touchData)
    {
      base.onTouchesMoved(touchData);

      // Only the first touch drives rotation: a drag the full screen height pitches 180 degrees,
      // and one the full screen width yaws 180 degrees.
      var firstTouch = touchData[0];
      Vector2 delta = firstTouch.getCurrentPosition() - firstTouch.getPreviousPosition();

      Quaternion deltaRotateQuat =
        Quaternion.AngleAxis(-delta.y * (180.0f / Screen.height), transform.right) *
        Quaternion.AngleAxis(delta.x * (180.0f / Screen.width), Vector3.up);

      stopAutoRotateAction();

      Quaternion rotateQuat = deltaRotateQuat * gameObject.transform.rotation;

      Vector3 euler = rotateQuat.eulerAngles;
      euler.x = clampPitch(euler.x);
      // Roll is removed and pitch clamped before a target is chosen, so the target never tilts
      // sideways.
      euler.z = 0;
      rotateQuat = Quaternion.Euler(euler);

      if (getIsPlayerMoving())
      {
        rotatePlayer(rotateQuat);
      }
      else
      {
        rotateCamera(rotateQuat);
      }
    }

    private float clampPitch(float pitch)
    {
      // Wraps the angle into [0, 360) and then into (-180, 180] before clamping: 350 becomes -10,
      // and -400 wraps to 320, then -40.
      pitch = pitch - 360.0f * (float)System.Math.Floor(pitch / 360.0f);
      if (pitch > 180.0f)
      {
        pitch = pitch - 360.0f;
      }

      pitch = Mathf.Clamp(pitch, _minPitch, _maxPitch);

      return pitch;
    }

    private RotateToQuaternion createRotateAction()
    {
      // Each drag event builds a new action group; the fields keep only the most recent action.
      var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject);
      var rotateAction = actionGroup.addAction<RotateToQuaternion>();
      rotateAction.Duration = 0.5f;
      rotateAction.EaseType = EaseType.OutQuart;
      rotateAction.IsAdditive = true;

      return rotateAction;
    }

    private void rotatePlayer(Quaternion targetRotation)
    {
      var euler = targetRotation.eulerAngles;

      // Yaw goes to the player body in world space and pitch to the rig in local space, so the
      // model never tilts.
      _modelRotateAction = createRotateAction();
      _modelRotateAction.Target = _player.gameObject;
      _modelRotateAction.Rotation = Quaternion.Euler(0, euler.y, 0);

      _cameraRotateAction = createRotateAction();
      _cameraRotateAction.Target = gameObject;
      _cameraRotateAction.Rotation = Quaternion.Euler(euler.x, 0, 0);
      _cameraRotateAction.IsLocal = true;
    }

    private void rotateCamera(Quaternion targetRotation)
    {
      _modelRotateAction = createRotateAction();
      _modelRotateAction.Target = gameObject;
      _modelRotateAction.Rotation = targetRotation;
    }

    private void stopAutoRotateAction()
    {
      if (_autoRotateAction != null)
      {
        ActionRoot rootAction = _autoRotateAction.getRoot();
        Shared.SingletonBehavior<ActionPool>.Instance.destroyActionRoot(rootAction);
        _autoRotateAction = null;
      }
    }

    private void startAutoRotateAction()
    {
      // Auto-rotation starts only when both manual rotations are done and none is running already;
      // a new drag cancels it through stopAutoRotateAction.
      if (
        (_modelRotateAction == null || _modelRotateAction.IsDone) &&
        (_cameraRotateAction == null || _cameraRotateAction.IsDone) &&
        _autoRotateAction == null)
      {
        var targetQuat = gameObject.transform.rotation;
        var euler = targetQuat.eulerAngles;
        // Targets the current yaw with zero pitch, easing over two seconds.
        euler.x = 0;
        targetQuat = Quaternion.Euler(euler);

        var actionGroup = ActionGroup.Create<SequenceGroup>(gameObject);
        _autoRotateAction = actionGroup.addAction<RotateToQuaternion>();
        _autoRotateAction.Duration = 2.0f;
        _autoRotateAction.EaseType = EaseType.InOutSine;
        _autoRotateAction.Target = gameObject;
        _autoRotateAction.Rotation = targetQuat;
      }
    }

    private void handleCameraClipping()
    {
      int playerLayer = _player.gameObject.layer;
      int ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");

      // The player moves to the Ignore Raycast layer during the check and is restored at the end,
      // so its own colliders cannot block the camera.
      _player.gameObject.layer = ignoreRaycastLayer;

      Vector3 cameraTargetPosition = _camera.transform.position;

      // The mask covers every layer except UI and Ignore Raycast.
      int layerMask = 1 << LayerMask.NameToLayer("UI") | 1 << ignoreRaycastLayer;
      layerMask = ~layerMask;

      float factor = _camera.CheckCameraPoints(transform.position,
        cameraTargetPosition, true, layerMask) / _cameraDistance;

      // A negative result is treated as a factor of 1, which leaves the camera at its target
      // position.
      if (factor < 0)
      {
        factor = 1.0f;
      }

      _camera.transform.position = Vector3.Lerp(transform.position, cameraTargetPosition, factor);

      var threshold = 0.65f;
      var alpha = 1.0f;

      // Below 65% of the full distance the meshes fade linearly: a factor of 0.325 gives alpha
      // 0.5, and a factor of 0 makes the player invisible.
      if (factor <= threshold)
      {
        alpha = Mathf.Lerp(0, 1, factor / threshold);
      }

      foreach (var meshRenderer in _meshRenderers)
      {
        var fadeMaterialColor = meshRenderer.material.color;
        fadeMaterialColor.a = alpha;
        meshRenderer.material.color = fadeMaterialColor;
      }

      _player.gameObject.layer = playerLayer;
    }

    public void onPlayerIdle()
    {
      // Points the rig along the current camera line so the view does not jump when the player
      // stops, and drops any auto-rotation.
      transform.forward = (transform.position - _camera.transform.position).normalized;
      stopAutoRotateAction();
    }

    public override void activeUpdate()
    {
      base.activeUpdate();

      Vector3 euler = transform.rotation.eulerAngles;
      float pitch = clampPitch(euler.x);
      if (pitch != euler.x)
      {
        euler.x = pitch;
        transform.eulerAngles = euler;
      }

      if (getIsPlayerMoving())
      {
        Vector3 normalizedVector = (transform.position - _camera.transform.position).normalized;
        // While the player moves, the camera direction eases toward the rig's forward by deltaTime
        // times 5 each frame, giving a trailing follow; when idle it snaps straight behind.
        Vector3 direction = Vector3.Slerp(normalizedVector, transform.forward, Time.deltaTime * 5.0f);
        _camera.transform.position = transform.position + direction * -_cameraDistance;

        startAutoRotateAction();
      }
      else
      {
        _camera.transform.position = transform.position + transform.forward * -_cameraDistance;
      }

      handleCameraClipping();

      // Aiming comes after clipping, so the camera looks at the rig from its final position.
      _camera.transform.forward = -(_camera.transform.position - transform.position).normalized;
    }

    private bool getIsPlayerMoving()
    {
      bool isPlayerMoving = false;

      switch (_player.getState())
      {
      case PlayerState.Walk:
      case PlayerState.Run:
        isPlayerMoving = true;
        break;
      };

      return isPlayerMoving;
    }
  }
}
