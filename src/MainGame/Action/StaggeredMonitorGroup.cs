/*
 * Turns the child actions into a staggered sequence before running it. Monitor colors are reset to
 * black, a 3-second wait goes between consecutive children, and an optional initial wait goes
 * first. Sibling indices are then rewritten to match before the base sequence runs.
 */
using Shared;
using Shared.Action;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MainGame.Action
{

public class StaggeredMonitorGroup : SequenceGroupBase
{
	[SerializeField]
	private float _initialWaitDuration;
	
	protected override IEnumerator updateAction()
	{
		resetMonitors();

		List<Transform> actions = new List<Transform>();
		int count = transform.childCount;
		for (int i = 0; i < count; i++)
		{
			actions.Add(transform.GetChild(i));
			
			// Skipping the last child leaves no trailing wait, so children A, B, C become A, Wait,
			// B, Wait, C.
			if (i + 1 < count)
			{
				WaitForDuration wait = addAction<WaitForDuration>("Wait");
				wait.Duration = 3.0f;
				actions.Add(wait.transform);
			}
		}
		
		if (_initialWaitDuration > 0.0f)
		{
			WaitForDuration wait = addAction<WaitForDuration>("Wait");
			wait.Duration = _initialWaitDuration;
			actions.Insert(0, wait.transform);
		}
		
		for (int i = 0; i < actions.Count; i++)
		{
			actions[i].SetSiblingIndex(i);
		}

		return base.updateAction();
	}
	
	private void resetMonitors()
	{
		TurnOnMonitor[] monitorObjects = GetComponentsInChildren<TurnOnMonitor>(true);
		foreach (TurnOnMonitor monitorObject in monitorObjects)
		{
			monitorObject.resetMonitorColor();
		}
	}
}

} // MainGame
