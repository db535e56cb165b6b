/*
 * Gives press feedback by scaling the RGB of every child TextMeshPro text, tk2d sprite and
 * SpriteRenderer in place: by 0.5 on down and by 2 on release or up. The _didScaleColor flag pairs
 * each doubling with one halving, so a release followed by an up does not brighten twice. A click
 * plays the button sound effect.
 */
using UnityEngine;

using Shared;
using Shared.Action;


public class UiItemHandler : Shared.UiItemHandler
{
    
    // Variables.
    bool _didScaleColor = false;

    /// <summary>
    /// Passing true includes inactive children, so hidden ones are scaled as well and stay
    /// consistent when shown.
    /// </summary>
    private void scaleColor(float scale)
    {
        TMPro.TextMeshPro[] textList = this.gameObject.GetComponentsInChildren<TMPro.TextMeshPro>(true);
        foreach (TMPro.TextMeshPro text in textList)
        {
            text.color = Shared.ColorTool.ScaleRgb(text.color, scale);
        }

        tk2dBaseSprite[] spriteList = this.gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
        foreach (tk2dBaseSprite sprite in spriteList)
        {
            sprite.color = Shared.ColorTool.ScaleRgb(sprite.color, scale);
        }

        SpriteRenderer[] renderList = this.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer render in renderList)
        {
            render.color = Shared.ColorTool.ScaleRgb(render.color, scale);
        }
    }

    // Public.
    public override void onDown(Shared.UiItem item)
    {
        // The flag is set unconditionally, so two downs with no release halve twice but are
        // restored only once.
        _didScaleColor = true;
        this.scaleColor(0.5f);
    }

    public override void onRelease(Shared.UiItem item)
    {
        if (_didScaleColor == true)
        {
            // Restoring relies on a factor of 2 reversing the earlier 0.5 scaling.
            this.scaleColor(2);
            _didScaleColor = false;
        }
    }

    public override void onUp(Shared.UiItem item)
    {
        if (_didScaleColor == true)
        {
            this.scaleColor(2);
            _didScaleColor = false;
        }
    }

    public override void onClick(Shared.UiItem item)
    {
        SingletonBehavior<SoundManager>.Instance.playSound(SoundType.Effects, AppText.Sfx_ButtonClick);
    }

}
