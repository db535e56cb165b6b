/*
 * Tweens every tinted element under a target GameObject to one color. At begin it finds all tk2d
 * sprites, TextMeshPro texts and SpriteRenderers in the hierarchy, inactive ones included, and
 * creates one child color-tween action per element. It copies its own color, channel mask, ease
 * and Duration into each child and begins them. Each update then forwards the same time to every
 * child. resetAction must run before begin, because it creates the list that begin fills; on later
 * resets it destroys the previous children.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Shared.Action
{
    public class TweenAllColors : TimedAction
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<GameObject>();
        [SerializeField, Bitmask(typeof(TweenColorComponent))]
        TweenColorComponent _colorComponents = TweenColorComponent.All;
        [SerializeField]
        Color _color;
        [SerializeField]
        EaseType _easeType;
        [SerializeField]
        bool _useTextFaceColor;

        /// <summary>
        /// Child tween actions made by the last begin. The list stays null until the first
        /// resetAction.
        /// </summary>
        List<TweenColorAction> _tweenActions;

        public GameObject Target
        {
            get { return _target.getObject<GameObject>(this); }
            set { _target.setObject(value); }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public TweenColorComponent ColorComponents
        {
            get { return _colorComponents; }
            set { _colorComponents = value; }
        }

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        public bool UseTextFaceColor
        {
            get { return _useTextFaceColor; }
            set { _useTextFaceColor = value; }
        }

        public override void resetAction()
        {
            base.resetAction();

            if (_tweenActions == null)
            {
                _tweenActions = new List<TweenColorAction>();
            }
            else
            {
                // Destroying the children's GameObjects before clearing keeps each run from
                // leaving the previous run's tween objects behind.
                foreach (TweenColorAction tweenAction in _tweenActions)
                    GameObject.Destroy(tweenAction.gameObject);

                _tweenActions.Clear();
            }
        }

        public override bool beginTimedAction()
        {
            bool didSucceed = false;
            GameObject target = Target;

            if (target != null)
            {
                didSucceed = true;
                createTweenActions(target.GetComponentsInChildren<tk2dBaseSprite>(true));
                createTweenActions(target.GetComponentsInChildren<TextMeshPro>(true));
                createTweenActions(target.GetComponentsInChildren<SpriteRenderer>(true));

                // Settings are pushed in one pass after all three kinds are created, so every
                // child, whatever its element type, gets the same color, mask, ease and Duration.
                foreach (TweenColorAction tweenAction in _tweenActions)
                {
                    tweenAction.Color = _color;
                    tweenAction.ColorComponents = _colorComponents;
                    tweenAction.EaseType = _easeType;
                    tweenAction.Duration = Duration;
                    tweenAction.beginTimedAction();
                }
            }

            return didSucceed;
        }

        void reserveTweenActions(int count)
        {
            // Grows capacity once per element kind. With 3 actions already listed and 5 new
            // sprites, capacity becomes at least 8 before the adds, so the list does not
            // reallocate inside the loop.
            count = _tweenActions.Count + count;
            if (count > _tweenActions.Capacity)
                _tweenActions.Capacity = count;
        }

        void createTweenActions(tk2dBaseSprite[] sprites)
        {
            reserveTweenActions(sprites.Length);

            foreach (tk2dBaseSprite sprite in sprites)
            {
                TweenTk2dSpriteColor action = CreateAction<TweenTk2dSpriteColor>(transform, null);
                action.Target = sprite;
                _tweenActions.Add(action);
            }
        }

        void createTweenActions(TextMeshPro[] textMeshes)
        {
            reserveTweenActions(textMeshes.Length);

            foreach (TextMeshPro textMesh in textMeshes)
            {
                TweenTextMeshColor action = CreateAction<TweenTextMeshColor>(transform, null);
                action.Target = textMesh;
                action.UseFaceColor = _useTextFaceColor;
                _tweenActions.Add(action);
            }
        }

        void createTweenActions(SpriteRenderer[] spriteRenderers)
        {
            reserveTweenActions(spriteRenderers.Length);

            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                // Each SpriteRenderer is passed as a Renderer, and TweenRendererColor tints it
                // through SpriteRenderer.color rather than through a material.
                TweenRendererColor action = CreateAction<TweenRendererColor>(transform, null);
                action.Target = spriteRenderer;
                _tweenActions.Add(action);
            }
        }

        public override bool updateTimedAction(float time)
        {
            // Every child receives this action's time directly, so all elements show the same
            // eased progress.
            foreach (TweenColorAction action in _tweenActions)
                action.updateTimedAction(time);

            return true;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
