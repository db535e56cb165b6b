/*
 * Optional hooks that GameManager looks up on AppObject; by default they do nothing.
 */
using UnityEngine;


namespace Shared
{
	public abstract class GameManagerDelegate : MonoBehaviour
	{
		public virtual void onInit() { }

		public virtual string getLoadingSceneName()
		{
			return null;
		}
	}
}
