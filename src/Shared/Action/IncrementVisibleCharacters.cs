/*
 * Eases a TextMeshPro's maxVisibleCharacters from its current value to that value plus a
 * configured count over the action's Duration, so characters appear or vanish gradually. Begin
 * sets up a one-channel easer, and update samples it at the given time and writes the result back.
 */
using UnityEngine;
using TMPro;

namespace Shared.Action
{
    public class IncrementVisibleCharacters : TimedAction
    {
        [SerializeField]
        ActionTarget _textMesh = ActionTarget.Create<TextMeshPro>();
        [SerializeField]
        int _characterCount;
        [SerializeField]
        EaseType _easeType;

        VectorEaser _easer;

        public TextMeshPro TextMesh
        {
            get { return _textMesh.getObject<TextMeshPro>(this); }
            set { _textMesh.setObject(value); }
        }

        public override bool beginTimedAction()
        {
            bool didSucceed = false;
            TextMeshPro textMesh = TextMesh;

            if (textMesh != null)
            {
                didSucceed = true;
                _easer = new VectorEaser(Duration, _easeType, 1);

                int toCount = textMesh.maxVisibleCharacters + _characterCount;
                // A negative total counts back from the end of the text. With 10 characters, a
                // current count of 0 and _characterCount of -1, toCount is 10 + (-1) + 1 = 10,
                // which is every character; -3 gives 8.
                if (toCount < 0)
                    toCount = textMesh.textInfo.characterCount + toCount + 1;

                _easer.addValue(textMesh.maxVisibleCharacters, toCount);
            }

            return didSucceed;
        }

        public override bool updateTimedAction(float time)
        {
            bool didSucceed = false;
            TextMeshPro textMesh = TextMesh;
            if (textMesh != null)
            {
                didSucceed = true;
                _easer.setCurrentTime(time);
                // The cast truncates toward zero, so a character shows only once the eased value
                // reaches its whole number.
                textMesh.maxVisibleCharacters = (int)_easer.getValueAtIndex(0);
            }

            return didSucceed;
        }

        public override bool endTimedAction()
        {
            return true;
        }
    }
}
