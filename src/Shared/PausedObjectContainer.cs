/*
 * Holds the scene objects and action roots that one pause stopped, so resume restores just those.
 * SceneObject adds this component when pausing and destroys it after resuming.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shared
{
	public class PausedObjectContainer : MonoBehaviour
	{
		[SerializeField]
		List<SceneObject> _sceneObjects = new List<SceneObject>();

		[SerializeField]
		List<ActionRoot> _actionRoots = new List<ActionRoot>();

		public void addSceneObject(SceneObject sceneObject)
		{
			_sceneObjects.Add(sceneObject);
		}

		public void addActionRoot(ActionRoot actionRoot)
		{
			_actionRoots.Add(actionRoot);
		}

		public IEnumerable getSceneObjects()
		{
			return _sceneObjects.AsReadOnly();
		}

		public IEnumerable getActionRoots()
		{
			return _actionRoots.AsReadOnly();
		}
	}
}
