/*
 * Supplies a TextMeshPro's color to the TweenColorAction easing, using the vertex color or, when
 * UseFaceColor is set, the face color. Leaving the pool restores the duration, mask, color, target
 * and face flag to defaults before reuse.
 */
using System;
using UnityEngine;
using TMPro;

namespace Shared.Action
{
    public sealed class TweenTextMeshColor : TweenColorAction, IActionPoolObject
    {
        [SerializeField]
        ActionTarget _target = ActionTarget.Create<TextMeshPro>();
        [SerializeField]
        bool _useFaceColor;

        public TextMeshPro Target
        {
            get { return _target.getObject<TextMeshPro>(this); }
            set { _target.setObject(value); }
        }

        public bool UseFaceColor
        {
            get { return _useFaceColor; }
            set { _useFaceColor = value; }
        }

        public void onRemoveFromPool()
        {
            Duration = 0;
            ColorComponents = TweenColorComponent.All;
            Color = Color.clear;
            Target = null;
            _useFaceColor = false;
        }

        protected override Color? getCurrentColor()
        {
            Color? color = null;
            TextMeshPro textMesh = Target;

            if (textMesh != null)
            {
                // faceColor is a Color32, so it is converted to Color for the easer.
                if (_useFaceColor)
                    color = (Color)textMesh.faceColor;
                else
                    color = textMesh.color;
            }

            return color;
        }

        protected override bool setCurrentColor(Color color)
        {
            TextMeshPro textMesh = Target;

            if (textMesh != null)
            {
                // Casting to Color32 clamps each channel to 0–1 and stores it as a byte, so eased
                // values land on steps of 1/255.
                if (_useFaceColor)
                    textMesh.faceColor = (Color32)color;
                else
                    textMesh.color = (Color32)color;
            }

            return textMesh != null;
        }
    }
}
