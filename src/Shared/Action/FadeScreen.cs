/*
 * Fades a full-screen GUITexture from a start color to a target color over the timed action's
 * duration. Begin builds a four-channel easer and sets up the texture. Each update pushes the
 * eased color into the texture, and end leaves the last color in place.
 */
using UnityEngine;

namespace Shared.Action
{
    public class FadeScreen : TimedAction
    {
        [SerializeField]
        Color _startColor = default(Color);
        [SerializeField]
        Color _color = default(Color);
        [SerializeField]
        EaseType _easeType = default(EaseType);

        VectorEaser _easer = null;

        public EaseType EaseType
        {
            get { return _easeType; }
            set { _easeType = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public override bool beginTimedAction()
        {
            // On the UI layer, the texture is not drawn by cameras whose culling mask drops that
            // layer, as prepareCutscene does for cutscene shot cameras.
            gameObject.layer = LayerMask.NameToLayer("UI");

            // The four values are added in r, g, b, a order, so indexes 0 to 3 in
            // updateTimedAction read back the same channels.
            _easer = new VectorEaser(Duration, _easeType, 4);

            _easer.addValue(_startColor.r, _color.r);
            _easer.addValue(_startColor.g, _color.g);
            _easer.addValue(_startColor.b, _color.b);
            _easer.addValue(_startColor.a, _color.a);

            transform.position = Vector3.zero;
            // The origin position with a scale of 2 sizes the texture so it covers the whole
            // screen.
            transform.localScale = Vector3.one * 2f;

            GUITexture guiTexture = GetComponent<GUITexture>();
            if (guiTexture == null)
            {
                guiTexture = gameObject.AddComponent<GUITexture>();
            }
            // One texture serves every fade of this object.
            if (guiTexture.texture == null)
            {
                // A 1x1 texture is enough because GUITexture.color tints the whole quad.
                guiTexture.texture = new Texture2D(1, 1);
            }
            guiTexture.color = _startColor;

            return true;
        }
        
        public override bool updateTimedAction(float time)
        {
            _easer.setCurrentTime(time);

            // Rebuilds the color from the four eased channels at the given time. The GUITexture is
            // fetched again on each update, so it relies on beginTimedAction having added it.
            Color color = new Color(_easer.getValueAtIndex(0),
                                    _easer.getValueAtIndex(1), 
                                  _easer.getValueAtIndex(2), 
                                  _easer.getValueAtIndex(3));
            GetComponent<GUITexture>().color = color;

            return true;
        }
        
        public override bool endTimedAction()
        {
            return true;
        }
    }
}
