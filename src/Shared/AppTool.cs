using System.IO;
using UnityEngine;

namespace Shared
{
	/// <summary>
	/// App-wide flags and paths. IsUnityBuilding is toggled by InitialScene outside play mode,
	/// IsQuitting is set when the application quits.
	/// </summary>
	public static class AppTool
	{
		public static bool IsUnityBuilding { get; set; }

		public static bool IsQuitting { get; set; }

		public static bool IsPreparingForEdit { get; set; }

		public static bool GetIsEditorRunning()
		{
			return Application.isEditor;
		}

		/// <summary>
		/// Full path of a file shipped with the app, relative to the data folder.
		/// </summary>
		public static string GetResourcePath(string path)
		{
			return Path.Combine(Application.dataPath, path);
		}
	}
}
