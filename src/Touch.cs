/*
 * Keeps a per-finger record of touches across frames. TouchInterpreter.update first drops touches
 * that ended on the previous update, then reads the current touches and matches them to stored
 * records by finger id, adding unknown fingers and updating known ones, so an ended touch stays
 * visible for exactly one update. TouchData holds current, previous and starting positions, and
 * _didTouchesMove records whether the last update saw a new touch, a changed position or an end.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchData
{
	private Vector2 _currentPosition;
	private Vector2 _previousPosition;
	private Vector2 _startingPosition;
	private int _fingerId;
	private int _touchId;
	private TouchState _touchState;

	public TouchData(Vector2 position, int fingerId, int touchId, TouchState touchState = TouchState.TouchBegan)
	{
		_currentPosition = position;
		_previousPosition = position;
		_startingPosition = position;
		_fingerId = fingerId;
		_touchId = touchId;
		_touchState = touchState;
	}

	/// <summary>
	/// Shifts the current position into previous on every call, so previous is one update behind;
	/// returns false when the new position equals the old one.
	/// </summary>
	public bool updatePosition(Vector2 position)
	{
		_previousPosition = _currentPosition;
		_currentPosition = position;

		bool didChange = true;

		if (_previousPosition == _currentPosition)
		{
			didChange = false;
		}

		return didChange;
	}

	public int getFingerId()
	{
		return _fingerId;
	}

	public void setFingerId(int fingerId)
	{
		_fingerId = fingerId;
	}

	public int getTouchId()
	{
		return _touchId;
	}

	public void setTouchId(int touchId)
	{
		_touchId = touchId;
	}

	public TouchState getTouchState()
	{
		return _touchState;
	}

	public void setTouchState(TouchState touchState)
	{
		_touchState = touchState;
	}

	public Vector2 getCurrentPosition()
	{
		return _currentPosition;
	}

	public Vector2 getPreviousPosition()
	{
		return _previousPosition;
	}

	public Vector2 getStartingPosition()
	{
		return _startingPosition;
	}
}

public class TouchDataFingerIdComparer : IComparer<TouchData>
{
	public TouchDataFingerIdComparer()
	{
	}

	/// <summary>
	/// Negative when a has the smaller finger id, giving an ascending order.
	/// </summary>
	public int Compare(TouchData a, TouchData b)
	{
		return a.getFingerId() - b.getFingerId();
	}
}

public class TouchInterpreter
{
	protected List<TouchData> _touchDataList;
	protected bool _didTouchesMove;

	public TouchInterpreter()
	{
		_touchDataList = new List<TouchData>();
		_didTouchesMove = false;
	}

	protected virtual List<TouchData> getCurrentTouches()
	{
		// touchId is the touch's index in Input.touches for this frame, while fingerId is what
		// links records across frames.
		var touchDataList = new List<TouchData>(Input.touchCount);

		for (int i = 0; i < Input.touchCount; i++)
		{
			var position = Input.touches[i].position;
			var fingerId = Input.touches[i].fingerId;
			var touchId = i;
			var touchState = getTouchStateFromPhase(Input.touches[i].phase);

			touchDataList.Add(new TouchData(position, fingerId, touchId, touchState));
		}

		return touchDataList;
	}

	public virtual List<TouchData> getTouchDataList()
	{
		return _touchDataList;
	}

	public void update()
	{
		removeEndedTouches();

		var currentTouchDataList = getCurrentTouches();
		_didTouchesMove = false;

		foreach (TouchData touchData in currentTouchDataList)
		{
			var index = getIndexFromFingerId(touchData.getFingerId());

			if (index < 0)
			{
				_touchDataList.Add(touchData);

				_didTouchesMove = true;
			}
			else
			{
				// The stored record is kept and updated, so its starting position survives; the
				// fresh record only supplies new values.
				var oldTouchData = _touchDataList[index];
				oldTouchData.setTouchId(touchData.getTouchId());
				var didPositionChange = oldTouchData.updatePosition(touchData.getCurrentPosition());
				_didTouchesMove = _didTouchesMove || didPositionChange;

				var touchState = touchData.getTouchState();
				oldTouchData.setTouchState(touchState);
				_didTouchesMove = _didTouchesMove || touchState == TouchState.TouchEnded;
			}
		}
	}

	protected void removeEndedTouches()
	{
		for (var i = _touchDataList.Count - 1; i >= 0; i--)
		{
			if (_touchDataList[i].getTouchState() == TouchState.TouchEnded)
			{
				_touchDataList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// True for an empty list, since no touch contradicts the state.
	/// </summary>
	public bool checkAllTouchesMatchState(TouchState state)
	{
		bool matchesState = true;

		for (int i = 0; i < _touchDataList.Count; i++)
		{
			if (_touchDataList[i].getTouchState() != state)
			{
				matchesState = false;
				break;
			}
		}

		return matchesState;
	}

	public static TouchState getTouchStateFromPhase(TouchPhase phase)
	{
		// Stationary counts as moved and Canceled as ended; any other phase yields TouchState.MAX.
		var touchState = TouchState.MAX;

		if (phase == TouchPhase.Began)
		{
			touchState = TouchState.TouchBegan;
		}
		else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
		{
			touchState = TouchState.TouchEnded;
		}
		else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
		{
			touchState = TouchState.TouchMoved;
		}

		return touchState;
	}

	public int getIndexFromFingerId(int fingerId)
	{
		int index = -1;

		for (int i = 0; i < _touchDataList.Count; i++)
		{
			if (_touchDataList[i].getFingerId() == fingerId)
			{
				index = i;
				break;
			}
		}

		return index;
	}

	public bool getDidTouchesMove()
	{
		return _didTouchesMove;
	}

	/// <summary>
	/// Clears all records, so the next update treats every current touch as new.
	/// </summary>
	public virtual void onCancelTouch()
	{
		_touchDataList.Clear();
	}
}
