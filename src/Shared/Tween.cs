/*
 * Enumerations for tweening: the kinds of easing curve, and bit values that select which color
 * channels or vector axes a tween affects.
 */
using UnityEngine;

namespace Shared
{
    public enum EaseType
    {
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InSine,
        OutSine,
        InOutSine,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        Linear,
        Spring,
        InBounce,
        OutBounce,
        InOutBounce,
        InBack,
        OutBack,
        InOutBack,
        InElastic,
        OutElastic,
        InOutElastic,
        Clerp,
    }

    /// <summary>
    /// Each channel is a power of two, so channels combine with bitwise OR; for example
    /// Red|Green|Blue is 1+2+4 = 7, which is Rgb, and adding Alpha gives 15, which is All.
    /// </summary>
    public enum TweenColorComponent
    {
        None  = 0,
        Red   = 1,
        Green = 2,
        Blue  = 4,
        Alpha = 8,
        All   = 15,
        Rgb   = 7,
    }

    /// <summary>
    /// Axes combine the same way, so X|Y|Z equals 7, while All is declared as 15 to match
    /// TweenColorComponent.
    /// </summary>
    public enum VectorTweenComponent
    {
        None = 0,
        X    = 1,
        Y    = 2,
        Z    = 4,
        All  = 15,
    }
}
