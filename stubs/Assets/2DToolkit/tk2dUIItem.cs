// Stand-in for 2D Toolkit's tk2dUIItem: a button on the object's collider; tk2dUIManager hit-tests
// touches and raises OnDown, then OnUp, OnClick (when released over it) and OnRelease.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	bool isPressed;

	// An item makes sure a manager exists to press it.
	void OnEnable()
	{
		tk2dUIManager manager = tk2dUIManager.Instance;
	}

	/// <summary>Nothing here depends on items nested in items.</summary>
	public void InternalSetIsChildOfAnotherUIItem(bool state)
	{
	}

	/// <summary>Ends a press in progress without a click: only OnRelease is raised.</summary>
	public void Exit()
	{
		if (!isPressed) return;
		isPressed = false;
		if (OnRelease != null) OnRelease();
	}

	internal void Press()
	{
		isPressed = true;
		if (OnDown != null) OnDown();
	}

	internal void Release(bool isOver)
	{
		if (!isPressed) return;
		isPressed = false;
		if (OnUp != null) OnUp();
		if (isOver && OnClick != null) OnClick();
		if (OnRelease != null) OnRelease();
	}
}
