/*
 * Reads and writes the color of a Renderer for the TweenColorAction easing. SpriteRenderers use
 * their color tint and any other renderer uses its material's color. A missing renderer yields no
 * color on read and a failed set.
 */
using UnityEngine;

namespace Shared.Action
{
    public class TweenRendererColor : TweenColorAction
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<Renderer>();

        public Renderer Target
        {
            get { return _target.getObject<Renderer>(this); }
            set { _target.setObject(value); }
        }

        protected override Color? getCurrentColor()
        {
            Color? color = null;
            Renderer renderer = Target;

            if (renderer != null)
            {
                // Accessing material on a non-sprite renderer gives that renderer its own material
                // instance in Unity, so the tween changes only this renderer and not others that
                // share the material.
                SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
                if (spriteRenderer != null)
                    color = spriteRenderer.color;
                else
                    color = renderer.material.color;
            }

            return color;
        }

        protected override bool setCurrentColor(Color color)
        {
            Renderer renderer = Target;

            if (renderer != null)
            {
                SpriteRenderer spriteRenderer = renderer as SpriteRenderer;
                if (spriteRenderer != null)
                    spriteRenderer.color = color;
                else
                    renderer.material.color = color;
            }

            return renderer != null;
        }
    }
}
