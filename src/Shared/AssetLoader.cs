/*
 * Logs the game time in seconds between this object's Awake and its destruction, labelled with the
 * object's name.
 */
using UnityEngine;


namespace Shared
{
	public class AssetLoader : MonoBehaviour
	{
		private float _startTime;


		public void Awake()
		{
			_startTime = Time.time;
		}

		public void OnDestroy()
		{
			Debug.Log("Loaded " + gameObject.name + " in " + (Time.time - _startTime) + " seconds.");
		}
	}
}
