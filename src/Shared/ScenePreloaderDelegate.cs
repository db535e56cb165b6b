/*
 * Callback that lets an implementer edit the list of preloader scene names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shared
{
	public interface ScenePreloaderDelegate
	{
		void modifyPreloaders( List<string> preloaderScenes );
	}
}
