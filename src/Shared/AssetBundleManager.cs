using UnityEngine;
using System.Collections;
using Shared.GameObjectExtensions;

namespace Shared
{
/// <summary>
/// This is a `Singleton` class which load asset bundles and
/// provide bundle manage utility function.
/// </summary>
public class AssetBundleManager
{
	/// <summary>
	/// the AssetBundleManager static instanace.
	/// </summary>
	private static AssetBundleManager _instance = null;

	private AssetBundleManager() { }

	/// <summary>
	/// Gets the instance this singleton.
	/// </summary>
	/// <value>The instance.</value>
	public static AssetBundleManager Instance
	{
		get
		{
			// Created on first access and reused afterwards.
			if (_instance == null) { _instance = new AssetBundleManager(); }
			return _instance;
		}
	}

	//Load bundle

	public delegate void BundleLoadedDelegate(WWW www);
	public void loadBundle(TextAsset bundleText, InternalBundleLoadedDelegate callback) {
		Debug.Assert(callback != null, "");
		GameObject loaderObject = new GameObject(bundleText.name);
		AssetLoader loadScript = loaderObject.AddComponent<AssetLoader>();
		// The coroutine runs on the temporary object's component, so it lives only as long as that
		// object does.
		loadScript.StartCoroutine(loadBundle(loadScript, bundleText, callback));
	}

	public delegate void InternalBundleLoadedDelegate(AssetBundle bundle);
	private IEnumerator loadBundle(MonoBehaviour loader, TextAsset bundleText, InternalBundleLoadedDelegate callback) {
		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(bundleText.bytes);
		yield return request;
		callback(request.assetBundle);
		if (loader != null)
		{
			loader.gameObject.Destroy();
		}
   }


	public void loadBundle(string bundlePath, BundleLoadedDelegate callback)
	{
		Debug.Assert(callback != null, "");
		GameObject loaderObject = new GameObject(bundlePath);
		AssetLoader loadScript = loaderObject.AddComponent<AssetLoader>();
		loadScript.StartCoroutine(loadBundle(loadScript, bundlePath, callback));
	}

  // Private Functions
  private IEnumerator loadBundle(MonoBehaviour loader, string bundlePath, BundleLoadedDelegate callback)	//pass in bundle name not path
  {

    // For example, "ui" becomes "AssetBundles/ui.unity3d".
    bundlePath = "AssetBundles/" + bundlePath +".unity3d";
    var wwwPath = "file://" + AppTool.GetResourcePath(bundlePath);

    using (WWW www = new WWW(wwwPath))
    {
    	yield return www;
      if (www.error != null)
      {
        Debug.LogError("Failed to load bundle at path: " + wwwPath + ", with error: " + www.error);
      }
      // The callback runs even when an error was logged. The WWW is disposed when this block ends,
      // so the callback must read its data before returning.
      callback(www);
    }
	  // Skips the destroy if the loader object is already gone.
	  if (loader != null)
	  {
	  	loader.gameObject.Destroy();
	  }
  }
}
}
