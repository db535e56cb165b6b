/*
 * Gives a UI item animated press feedback by tweening the colour of every child TextMeshPro text
 * and tk2d sprite, including inactive ones, toward a darker RGB value. The tweens sit in one
 * ping-pong action group that is built lazily on the first press event and reused afterwards. A
 * press sets the group's Direction to 1, and a release or up sets it to -1. A click plays the
 * button sound effect.
 */
using UnityEngine;

using Shared;
using Shared.Action;


public class AnimatedItemHandler : Shared.UiItemHandler
{

    // Properties.
    private Shared.PingPongGroup _animateAction;

    /// <summary>
    /// Each target colour is computed from the child's colour at the moment the group is first
    /// built, so colours set on children afterwards are not reflected in the tween.
    /// </summary>
    private Shared.PingPongGroup getAnimateAction()
    {
        if (_animateAction == null)
        {
            _animateAction = Shared.ActionGroup.Create<Shared.PingPongGroup>(this.gameObject, true, 0);
            // All colour tweens go into one timed parallel group, so texts and sprites animate
            // together over the same 0.2 seconds.
            var timedGroup = _animateAction.addAction<Shared.TimedParallelGroup>(null);
            timedGroup.Duration = 0.2f;

            var colorScaleScalar = 0.5f;
            // Passing true also collects inactive children, so texts hidden at build time are
            // tweened as well.
            TMPro.TextMeshPro[] textList = this.gameObject.GetComponentsInChildren<TMPro.TextMeshPro>(true);
            foreach (TMPro.TextMeshPro text in textList)
            {
                var scaleAction = timedGroup.addAction<TweenTextMeshColor>(null);
                scaleAction.Target = text;
                scaleAction.EaseType = Shared.EaseType.InOutSine;
                // Only RGB is scaled and tweened; alpha keeps its value because ColorComponents is
                // Rgb.
                scaleAction.Color = Shared.ColorTool.ScaleRgb(text.color, colorScaleScalar);
                scaleAction.ColorComponents = TweenColorComponent.Rgb;
            }

            tk2dBaseSprite[] spriteList = this.gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
            foreach (tk2dBaseSprite sprite in spriteList)
            {
                var scaleAction = timedGroup.addAction<TweenTk2dSpriteColor>(null);
                scaleAction.Target = sprite;
                scaleAction.EaseType = Shared.EaseType.InOutSine;
                scaleAction.Color = Shared.ColorTool.ScaleRgb(sprite.color, colorScaleScalar);
                scaleAction.ColorComponents = TweenColorComponent.Rgb;
            }
        }
        return _animateAction;
    }

    // Public.
    public override void onDown(Shared.UiItem item)
    {
        // The first call to any handler builds the group, so the first press pays the setup cost.
        this.getAnimateAction().Direction = 1;
    }

    public override void onRelease(Shared.UiItem item)
    {
        this.getAnimateAction().Direction = -1;
    }

    public override void onUp(Shared.UiItem item)
    {
        this.getAnimateAction().Direction = -1;
    }

    public override void onClick(Shared.UiItem item)
    {
        SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_ButtonClick);
    }

}
