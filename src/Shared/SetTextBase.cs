/*
 * Writes the text from the subclass's getText into a TextMeshPro. It can animate the change
 * through a SetTextDelegate on the same GameObject and can put the previous text back after
 * RestoreDelay seconds. A TextManager lock stops two text actions from changing the same mesh at
 * once. A run waits until the mesh is free, holds the lock through the whole change and releases
 * it at the end, while cancel and reset release a lock left by an interrupted run.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace Shared
{
    public abstract class SetTextBase : ActionBehavior
    {
        [SerializeField]
        ActionTarget _textMesh = ActionTarget.Create<TextMeshPro>();
        [SerializeField]
        bool _restoreText;
        [SerializeField]
        float _restoreDelay;

        /// <summary>
        /// True while this action holds the TextManager lock, so cancel and reset unlock only what
        /// this action locked.
        /// </summary>
        bool _didLockTextMesh;

        public TextMeshPro TextMesh
        {
            get { return _textMesh.getObject<TextMeshPro>(this); }
            set { _textMesh.setObject(value); }
        }

        public bool RestoreText
        {
            get { return _restoreText; }
            set { _restoreText = value; }
        }

        public float RestoreDelay
        {
            get { return _restoreDelay; }
            set { _restoreDelay = value; }
        }

        protected abstract string getText();

        protected override void onCancelAction()
        {
            unlockTextMesh();
        }

        public override void resetAction()
        {
            base.resetAction();
            unlockTextMesh();
        }

        void unlockTextMesh()
        {
            if (_didLockTextMesh)
            {
                Singleton<TextManager>.Instance.unlockTextMesh(TextMesh);
                _didLockTextMesh = false;
            }
        }

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            TextMeshPro textMesh = TextMesh;

            if (textMesh != null)
            {
                // Text that already matches needs no lock and no animation. getText is called
                // again when writing, so a subclass should return the same string both times.
                if (textMesh.text == getText())
                {
                    didSucceed = true;
                }
                else
                {
                    TextManager textManager = Singleton<TextManager>.Instance;
                    while (textManager.getIsTextMeshLocked(textMesh))
                        yield return null;

                    // Rechecked after the wait, because a Unity object destroyed in the meantime
                    // compares equal to null.
                    if (textMesh != null)
                    {
                        textManager.lockTextMesh(textMesh);
                        _didLockTextMesh = true;
                        string previousText = textMesh.text;
                        textMesh.text = getText();

                        SetTextDelegate textDelegate = GetComponent<SetTextDelegate>();
                        if (textDelegate != null)
                        {
                            // The delegate's yielded values pass through unchanged, so this action
                            // finishes only after the animation does.
                            IEnumerator animation = textDelegate.animateText(previousText, textMesh);
                            while (animation.MoveNext())
                                yield return animation.Current;
                        }

                        if (_restoreText)
                        {
                            yield return new WaitForSeconds(_restoreDelay);

                            // Swaps back: previousText becomes what is shown now, so the reverse
                            // animation starts from the displayed text and ends on the original.
                            string nextText = previousText;
                            previousText = textMesh.text;
                            textMesh.text = nextText;

                            if (textDelegate != null)
                            {
                                IEnumerator animation = textDelegate.animateText(previousText, textMesh);
                                while (animation.MoveNext())
                                    yield return animation.Current;
                            }
                        }

                        didSucceed = true;
                        textManager.unlockTextMesh(textMesh);
                        _didLockTextMesh = false;
                    }
                }
            }

            endAction(didSucceed);
        }
    }
}
