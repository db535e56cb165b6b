/*
 * Takes the text for SetTextBase from an ActionTextSelector on the same GameObject, and yields an
 * empty string when that component is absent.
 */
using UnityEngine;
using Shared;

namespace Shared.Action
{
    [RequireComponent(typeof(ActionTextSelector))]
    public class SetTextWithScript : SetTextBase
    {
        protected override string getText()
        {
            string text = string.Empty;
            ActionTextSelector textSelector = GetComponent<ActionTextSelector>();
            if (textSelector != null)
                text = textSelector.getText();
            return text;
        }
    }
}
