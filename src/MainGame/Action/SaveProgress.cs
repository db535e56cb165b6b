/*
 * Passes the configured save point name to PlayerStatus.saveProgress when the action runs; the
 * transform flag is only exposed through its property here.
 */
using Shared;
using System.Collections;
using UnityEngine;

namespace MainGame.Action
{

public class SaveProgress : ActionBehavior
{
	[SerializeField]
	private string _savePointName;

	[SerializeField]
	private bool _shouldUseTransform;
	
	public string SavePointName { get { return _savePointName; } }
	public bool ShouldUseTransform { get { return _shouldUseTransform; } }
	
	protected override IEnumerator updateAction()
	{
		PlayerStatus.Instance.saveProgress(_savePointName);
		return null;
	}
}

} // MainGame
