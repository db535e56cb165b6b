/*
 * Supplies a fixed, serialized string as the text that SetTextBase writes, set in the inspector or
 * through Text.
 */
namespace Shared.Action
{
    public class SetText : SetTextBase
    {
        [UnityEngine.SerializeField]
        string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        protected override string getText()
        {
            return _text;
        }
    }
}
