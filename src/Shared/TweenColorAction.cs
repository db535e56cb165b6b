/*
 * Base for color tweens. At begin it reads the current color through getCurrentColor and builds a
 * four-channel easer from it to the configured Color; each update samples the easer and writes the
 * result through setCurrentColor. Subclasses only define how to read and write a color, and a null
 * read makes begin fail. ColorComponents limits which channels change.
 */
using UnityEngine;

namespace Shared
{
    public abstract class TweenColorAction : TimedAction
    {
        [SerializeField, Bitmask(typeof(TweenColorComponent))]
        TweenColorComponent _colorComponents = TweenColorComponent.All;
        [SerializeField]
        Color _color;
        [SerializeField]
        EaseType _easeType;

        VectorEaser _easer;

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        public TweenColorComponent ColorComponents
        {
            get { return _colorComponents; }
            set { _colorComponents = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public override bool beginTimedAction()
        {
            bool didSucceed = false;
            Color? currentColor = getCurrentColor();

            if (currentColor != null)
            {
                Color startColor = currentColor.Value;
                Color endColor = _color;

                // Channels left out of the mask keep their start value. Starting from (1, 0.5,
                // 0.2, 1) toward (0, 0, 0, 0) with only Alpha set, the end color is (1, 0.5, 0.2,
                // 0), a pure fade.
                if (_colorComponents != TweenColorComponent.All)
                {
                    if ((_colorComponents & TweenColorComponent.Red) == 0)
                        endColor.r = startColor.r;

                    if ((_colorComponents & TweenColorComponent.Green) == 0)
                        endColor.g = startColor.g;

                    if ((_colorComponents & TweenColorComponent.Blue) == 0)
                        endColor.b = startColor.b;

                    if ((_colorComponents & TweenColorComponent.Alpha) == 0)
                        endColor.a = startColor.a;
                }

                _easer = new VectorEaser(Duration, _easeType, 4);
                // Color indexes 0 to 3 are red, green, blue and alpha, matching the easer indexes
                // read back in updateTimedAction.
                _easer.addValue(startColor[0], endColor[0]);
                _easer.addValue(startColor[1], endColor[1]);
                _easer.addValue(startColor[2], endColor[2]);
                _easer.addValue(startColor[3], endColor[3]);
                didSucceed = true;
            }

            return didSucceed;
        }

        public override bool updateTimedAction(float time)
        {
            // Relies on beginTimedAction having succeeded, because that is where _easer is
            // created.
            _easer.setCurrentTime(time);
            Color color = new Color(_easer.getValueAtIndex(0), _easer.getValueAtIndex(1), _easer.getValueAtIndex(2), _easer.getValueAtIndex(3));
            return setCurrentColor(color);
        }

        public override bool endTimedAction()
        {
            return true;
        }

        protected abstract Color? getCurrentColor();
        protected abstract bool setCurrentColor(Color color);
    }
}
