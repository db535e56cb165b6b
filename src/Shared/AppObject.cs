/*
 * Cross-scene singleton whose instance is a clone of the AppObject prefab from Resources, or null
 * when that prefab is missing.
 */
using UnityEngine;


namespace Shared
{
	public class AppObject : SingletonBehavior<AppObject>
	{
		protected override bool getIsCrossSceneBehavior()
		{
			return true;
		}

		protected override AppObject createInstance()
		{
			AppObject prefab = Resources.Load<AppObject>("AppObject");
			if (prefab != null)
			{
				GameObject appObject = Instantiate(prefab.gameObject) as GameObject;
				prefab = appObject.GetComponent<AppObject>();
			}
			
			return prefab;
		}
	}
}
