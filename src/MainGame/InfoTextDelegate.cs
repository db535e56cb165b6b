/*
 * Reveals info text one character at a time over about 0.7 seconds while the info sound plays,
 * then destroys the sound. OnDestroy destroys it too if the object goes away mid-reveal.
 */
using Shared;
using System.Collections;
using TMPro;
using UnityEngine;

namespace MainGame
{

public class InfoTextDelegate : SetTextDelegate
{
	private Sound _sound;

	public void OnDestroy()
	{
		// Ensure that the info text sfx is destroyed.
		if (_sound != null)
		{
			_sound.destroy();
		}
	}

	public override IEnumerator animateText(string previousText, TextMeshPro textMesh)
	{
		float duration = 0.7f;
		
		int textLength = textMesh.text.Length;
		if (textLength > 0)
		{
			textMesh.maxVisibleCharacters = 0;
			// This is the per-character delay: 14 characters give 0.05 seconds each.
			float speed = duration / (float)textLength;
			if (speed > 0.0f)
			{
				_sound = SingletonBehavior<SoundManager>.Instance.playSound(SoundType.GameEffects, AppText.Sfx_InfoText);
				_sound.MaxLoopCount = -1;
				
				while (textMesh.maxVisibleCharacters < textLength)
				{
					yield return new WaitForSeconds(speed);
					textMesh.maxVisibleCharacters++;
				}
				
				_sound.destroy();
				_sound = null;
			}
		}
	}
}

} // MainGame
