/*
 * Holds a text key and, when asked, returns the matching string from the TextManager singleton.
 */
using UnityEngine;

namespace Shared
{
    public class ActionTextSelector : MonoBehaviour
    {
        [SerializeField]
        string _textKey = string.Empty;

        public string TextKey
        {
            get { return _textKey; }
            set { _textKey = value; }
        }

        public string getText()
        {
            return Singleton<TextManager>.Instance.getText(_textKey);
        }
    }
}
