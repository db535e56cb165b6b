/*
 * Prefixes the loaded text with a speaker name from Characters/ plus the key's second
 * underscore-separated part, so key A_Guide_3 uses Characters/Guide; an empty lookup leaves the
 * text unchanged.
 */
using Shared;
using UnityEngine;

namespace MainGame
{
public class Dialogue : Shared.Dialogue
{
	public override void onTextLoaded(string textKey)
	{
		base.onTextLoaded(textKey);

		string[] textKeyArgs = textKey.Split('_');
		if (textKeyArgs.Length >= 2)
		{
			string speaker = Singleton<TextManager>.Instance.getText("Characters/" + textKeyArgs[1]);
			if (string.IsNullOrEmpty(speaker) == false)
			{
				TextMesh.text = speaker + ": " + TextMesh.text;
			}
		}
	}
}

} // MainGame
