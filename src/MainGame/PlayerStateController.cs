/*
 * Maps two trigger events onto player movement states: a single tap toggles the player between
 * idle and moving, and a double tap starts running. Start subscribes both handlers and forces the
 * player to idle, so the first single tap always starts walking.
 */
using Shared.Action;
using Shared;

namespace MainGame
{
    /// <summary>
    /// 
    /// Player state
    ///         
    /// </summary>
    public class PlayerStateController : SceneObject
    {
        [UnityEngine.SerializeField]
        private TriggerEvent _singleTapEvent;
        [UnityEngine.SerializeField]
        private TriggerEvent _doubleTapEvent;
        [UnityEngine.SerializeField]
        private Player _player;

        public override void Start()
        {
            base.Start();

            // Setup event handlers
            _singleTapEvent.Event += new TriggerEvent.ActionDelegate(onSingleTap);
            _doubleTapEvent.Event += new TriggerEvent.ActionDelegate(onDoubleTap);

            _player.makeIdle();
        }

        private void onSingleTap()
        {
            PlayerState state = _player.getState();
            // Any state other than idle, including running, goes back to idle, so a single tap
            // while running stops the player.
            if (state == PlayerState.Idle)
            {
                _player.makeWalk();
            }
            else
            {
                _player.makeIdle();
            }
        }

        private void onDoubleTap()
        {
            _player.makeRun();
        }

        
    }
}
