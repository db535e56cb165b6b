/*
 * Controls a breakable rail. If PlayerStatus already records the break, the rail is destroyed on
 * Start; otherwise its trigger event turns on gravity and records the break. When the falling rail
 * first hits something, it stops its physics, plays a drop sound and fades its model out.
 */
using UnityEngine;
using Shared;
using Shared.Action;

namespace MainGame
{
    /// <summary>
    /// Breakable rail.
    /// </summary>
    public class Rail : SceneObject
    {
        [SerializeField]
        private TriggerEvent _dropRailEvent;
        [SerializeField]
        private GameObject _model;

        public override void Start()
        {
            base.Start();

            Shared.Debug.Assert(_model != null, string.Empty);

            if (PlayerStatus.Instance.DidBreakRail)
            {
                Destroy(gameObject);
            }
            else
            {
                _dropRailEvent.Event += new TriggerEvent.ActionDelegate(dropRail);
            }
        }

        public void OnCollisionEnter(Collision collision)
        {
            // Disabling the collider and removing the Rigidbody leave the rail where it hit and
            // stop further collisions from starting another fade.
            GetComponent<Collider>().enabled = false;
            Destroy(GetComponent<Rigidbody>());

            SoundManager.Instance.playSound(SoundType.GameEffects, AppText.Sfx_RailDrop);

            ActionGroup fadeOut = ActionGroup.Create<SequenceGroup>(gameObject, true, 1);

            WaitForDuration wait = fadeOut.addAction<WaitForDuration>();
            wait.Duration = 1f;

            TweenValue fadeTween = fadeOut.addAction<TweenValue>();
            fadeTween.EaseType = EaseType.InOutSine;
            fadeTween.Duration = 1f;
            Material material = _model.GetComponent<Renderer>().material;
            fadeTween.OnUpdate += new TweenValue.TweenDelegate(delegate (float value)
            {
                // The value runs from 0 to 1 over the tween, so alpha goes from 1 to 0, e.g. 0.25
                // gives 0.75. Renderer.material is this renderer's own copy, so other objects are
                // unaffected.
                material.color = ColorTool.SetAlpha(material.color, 1f - value);
            });
        }

        void dropRail()
        {
            GetComponent<Rigidbody>().useGravity = true;
            _model.GetComponent<Collider>().enabled = false;

            PlayerStatus.Instance.DidBreakRail = true;
        }
    }
}
