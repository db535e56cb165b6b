/*
 * Deactivates its game object when the cutscene manager reports a sequence enabled; a disabled
 * sequence does not reactivate it. The handler is removed on destroy.
 */
using Shared;
using UnityEngine;

namespace MainGame
{
public class HideInCutscenes : MonoBehaviour
{
	public void Start()
	{
		SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence += onToggleCutsceneSequence;
	}
	
	public void OnDestroy()
	{
		SingletonBehavior<CutsceneManager>.Instance.OnToggleCutsceneSequence -= onToggleCutsceneSequence;
	}

	public void onToggleCutsceneSequence(bool isEnabled)
	{
		if (isEnabled)
		{
			gameObject.SetActive(false);
		}
	}
}

} // MainGame
