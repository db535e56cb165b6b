/*
 * Supplies a tk2d sprite's color to the TweenColorAction easing. Get returns null and set returns
 * false when the sprite cannot be resolved, which makes the base's begin or update fail.
 */
using UnityEngine;

namespace Shared.Action
{
    public class TweenTk2dSpriteColor : TweenColorAction
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<tk2dBaseSprite>();

        public tk2dBaseSprite Target
        {
            get { return _target.getObject<tk2dBaseSprite>(this); }
            set { _target.setObject(value); }
        }

        protected override Color? getCurrentColor()
        {
            Color? color = null;
            tk2dBaseSprite sprite = Target;

            if (sprite != null)
            {
                color = sprite.color;
            }

            return color;
        }

        protected override bool setCurrentColor(Color color)
        {
            tk2dBaseSprite sprite = Target;

            if (sprite != null)
            {
                sprite.color = color;
            }

            return sprite != null;
        }
    }
}
