/*
 * Turns the left mouse button into a single simulated touch with finger id 0, reported as began on
 * the press frame, moved on every frame it is held and ended on the release frame; _mouseIsDown
 * tracks which of these phases the next poll is in.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseTouchInterpreter : TouchInterpreter
{
	private bool _mouseIsDown;

	public MouseTouchInterpreter()
	{
		_mouseIsDown = false;
	}

	public override void onCancelTouch()
	{
		base.onCancelTouch();
		_mouseIsDown = false;
	}

	protected override List<TouchData> getCurrentTouches()
	{
		var touchDataList = new List<TouchData>();

		if (!_mouseIsDown)
		{
			if (Input.GetMouseButtonDown(0))
			{
				_mouseIsDown = true;
				var touchState = TouchState.TouchBegan;
				var position = Input.mousePosition;

				touchDataList.Add(new TouchData(position, 0, 0, touchState));
			}
		}
		else
		{
			TouchState touchState;
			var position = Input.mousePosition;

			if (Input.GetMouseButtonUp(0))
			{
				_mouseIsDown = false;
				touchState = TouchState.TouchEnded;
			}
			else
			{
				// Reported even when the cursor has not moved; TouchInterpreter.update decides
				// from the position whether anything actually moved.
				touchState = TouchState.TouchMoved;
			}

			touchDataList.Add(new TouchData(position, 0, 0, touchState));
		}

		return touchDataList;
	}
}
