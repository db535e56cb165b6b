/*
 * Routes touches, read each frame from a TouchInterpreter, to the registered handlers, and
 * survives scene changes. When touches begin and nothing holds them, handlers are sorted by
 * priority and hit-tested at the first touch's position, and those that hit become targets;
 * targets then receive moved and ended callbacks until every touch has ended. Handlers that are
 * destroyed Unity objects are pruned before any dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared
{
	public class TouchManager : SingletonBehavior<TouchManager>
	{
		private List<ITouchHandler> _touchHandlers;
		private global::TouchInterpreter _touchInterpreter;
		private List<ITouchHandler> _touchTargets;
		private List<global::TouchData> _currentTouchData;

		public TouchManager()
		{
		}

		protected override bool getIsCrossSceneBehavior()
		{
			return true;
		}

		protected override void init()
		{
			base.init();

			_touchHandlers = new List<ITouchHandler>();
			_touchTargets = new List<ITouchHandler>();

			_touchInterpreter = new global::TouchInterpreter();
		}

		private void updateTouchHandlers()
		{
			for (var i = _touchHandlers.Count - 1; i >= 0; i--)
			{
				var touchHandler = _touchHandlers[i];

				// A destroyed UnityEngine.Object compares equal to null, which catches handlers
				// destroyed without calling removeTouchHandler; plain C# handlers are never pruned
				// here.
				if (touchHandler is UnityEngine.Object)
				{
					var touchHandlerObject = touchHandler as UnityEngine.Object;

					if (touchHandlerObject == null)
					{
						_touchHandlers.RemoveAt(i);
						_touchTargets.Remove(touchHandler);
					}
				}
			}
		}

		public override void Update()
		{
			base.Update();

			_touchInterpreter.update();
			_currentTouchData = _touchInterpreter.getTouchDataList();

			if (_currentTouchData.Count > 0)
			{
				updateTouchHandlers();

				// While targets are held, a newly added touch does not start a new hit test; the
				// existing targets get a moved callback for it.
				if (_touchTargets.Count > 0)
				{
					updateTouchTargets(_currentTouchData);
				}
				else if (_touchInterpreter.checkAllTouchesMatchState(global::TouchState.TouchBegan))
				{
					var position = _currentTouchData[0].getCurrentPosition();

					if (_touchHandlers.Count > 0)
					{
						_touchHandlers.Sort(CompareHandlersByPriority);

						// Sorting is ascending, so lower priority values are tested first. Before
						// any hit every handler is tested; after one, only handlers of the same
						// priority are, and the first different priority ends the loop. Example:
						// priorities 0, 0, 1 where only the second 0 hits make it the sole target
						// and never test the 1.
						for (int j = 0; j < _touchHandlers.Count; j++)
						{
							var touchHandler = _touchHandlers[j];

							if (_touchTargets.Count == 0)
							{
								var didCollide = touchHandler.checkCollision(position);

								if (didCollide)
								{
									_touchTargets.Add(touchHandler);
								}
							}
							else if (_touchTargets[0].getTouchPriority() == touchHandler.getTouchPriority())
							{
								var didCollide = touchHandler.checkCollision(position);

								if (didCollide)
								{
									_touchTargets.Add(touchHandler);
								}
							}
							else
							{
								break;
							}
						}
					}

					// Callbacks run from the last target to the first.
					for (var i = _touchTargets.Count - 1; i >= 0; i--)
					{
						var touchHandler = _touchTargets[i];
						touchHandler.onTouchesBegan(_currentTouchData);
					}
				}
			}
		}

		private void updateTouchTargets(List<global::TouchData> currentTouchDataList)
		{
			// A frame in which a touch began, moved or ended, without all touches having ended, is
			// reported as a move.
			if (_touchInterpreter.checkAllTouchesMatchState(global::TouchState.TouchEnded))
			{
				for (var i = _touchTargets.Count - 1; i >= 0; i--)
				{
					var touchHandler = _touchTargets[i];
					touchHandler.onTouchesEnded(currentTouchDataList);
				}

				_touchTargets.Clear();
			}
			else if (_touchInterpreter.getDidTouchesMove())
			{
				for (int i = _touchTargets.Count - 1; i >= 0; i--)
				{
					var touchHandler = _touchTargets[i];
					touchHandler.onTouchesMoved(currentTouchDataList);
				}
			}
		}

		public void addTouchHandler(ITouchHandler handler)
		{
			if (!_touchHandlers.Contains(handler))
			{
				_touchHandlers.Add(handler);
			}
		}

		public void removeTouchHandler(ITouchHandler handler)
		{
			_touchHandlers.Remove(handler);
			_touchTargets.Remove(handler);
		}

		public void cancelCurrentTouch()
		{
			for (var i = _touchTargets.Count - 1; i >= 0; i--)
			{
				var touchHandler = _touchTargets[i];
				touchHandler.onTouchesCanceled(_touchInterpreter.getTouchDataList());
			}

			_touchTargets.Clear();
			_touchInterpreter.onCancelTouch();
		}

		/// <summary>
		/// onCancelTouch clears the interpreter's list, so the new target's began callback receives
		/// that list empty.
		/// </summary>
		public void swapTouchTarget(ITouchHandler handler)
		{
			cancelCurrentTouch();

			if (handler != null)
			{
				_touchTargets.Add(handler);
				handler.onTouchesBegan(_touchInterpreter.getTouchDataList());
			}
		}

		private static int CompareHandlersByPriority(ITouchHandler a, ITouchHandler b)
		{
			var priorityA = a.getTouchPriority();
			var priorityB = b.getTouchPriority();
			var priorityComparison = 0;

			if (priorityA < priorityB)
			{
				priorityComparison = -1;
			}
			else if (priorityA > priorityB)
			{
				priorityComparison = 1;
			}

			return priorityComparison;
		}

		public bool checkAllTouchesMatchState(global::TouchState state)
		{
			return _touchInterpreter.checkAllTouchesMatchState(state);
		}
	}
}
