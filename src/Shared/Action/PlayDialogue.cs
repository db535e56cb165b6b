/*
 * Shows a dialogue line and plays its voice, using the text key from the ActionTextSelector on the
 * same object. The text goes into the configured TextMeshPro, or else into the first Dialogue
 * found under the top UI object. The voice comes from the SoundManager under SoundType.Voices with
 * the same key. The action waits until that sound is gone, then clears the text.
 */
using UnityEngine;
using System.Collections;
using Shared;
using TMPro;

namespace Shared.Action
{
    [RequireComponent(typeof(ActionTextSelector))]
    public class PlayDialogue : ActionBehavior
    {
        #region Fields

        [SerializeField]
        private ActionTarget _textMesh = ActionTarget.Create<TextMeshPro>();

        #endregion

        #region Static Methods

        /// <summary>
        /// Searches children including inactive ones, so a hidden dialogue box can still be found.
        /// Returns null when there is no top UI object or it holds no Dialogue.
        /// </summary>
        public static TextMeshPro GetDialogueText()
        {
            TextMeshPro textMesh = null;
            UiObject uiObject = SingletonBehavior<UiManager>.Instance.getTopObject();
            if(uiObject != null)
            {
                Dialogue[] nodes = uiObject.GetComponentsInChildren<Dialogue>(true);
                if(nodes.Length > 0)
                {
                    textMesh = nodes[0].TextMesh;
                }
            }
            return textMesh;
        }

        /// <summary>
        /// Does nothing for a null mesh or a key with no text. Otherwise it activates the mesh,
        /// sets the text and tells a Dialogue on the same object which key was loaded.
        /// </summary>
        public static void SetDialogueText(TextMeshPro textMesh, string textKey)
        {
            if (textMesh != null)
            {
                string text = Singleton<TextManager>.Instance.getText(textKey);
                if (text != null)
                {
                    textMesh.gameObject.SetActive(true);
                    textMesh.text = text;
                    Dialogue dialogue = textMesh.GetComponent<Dialogue>();
                    if(dialogue != null)
                    {
                        dialogue.onTextLoaded(textKey);
                    }
                }
            }
        }

        #endregion 

        #region ActionBehavior

        protected override IEnumerator updateAction()
        {
            bool didSucceed = false;
            ActionTextSelector textSelector = GetComponent<ActionTextSelector>();
            if (textSelector != null)
            {
                TextMeshPro textMesh = _textMesh.getObject<TextMeshPro>(this);
                if (textMesh == null)
                {
                    textMesh = GetDialogueText();
                }
                SetDialogueText(textMesh, textSelector.TextKey);
                SoundType soundType = SoundType.Voices;
                if (soundType != null)
                {
                    Sound sound = SingletonBehavior<SoundManager>.Instance.playSound(soundType, textSelector.TextKey);
                    // Sound is a Unity component, so this loop ends once the sound object is
                    // destroyed. A null result from playSound skips the wait entirely.
                    while (sound != null)
                    {
                        yield return null;
                    }
                    didSucceed = true;
                    if (textMesh != null)
                    {
                        textMesh.text = string.Empty;
                    }
                }
            }
            endAction(didSucceed);
        }


        #endregion
    }
}
