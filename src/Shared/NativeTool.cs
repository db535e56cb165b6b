/*
 * Provides static pass-throughs to the native "shared" library for platform services. These open
 * URLs, apps and store pages, query the bundle id, version name, external media state and volume
 * and expansion downloads, pause external media, and toggle sleep. Each method forwards its
 * arguments unchanged. String results are copied from native pointers into managed strings, and
 * bool results use default marshaling, which reads a 4-byte value.
 */
using System;
using System.Runtime.InteropServices;

namespace Shared
{
    public class NativeTool {
		[DllImport("shared")]
		private static extern void Shared_NativeTool_OpenUrl(string url);

		[DllImport("shared")]
		private static extern IntPtr Shared_NativeTool_GetBundleId();

		[DllImport("shared")]
		private static extern bool Shared_NativeTool_GetIsExternalMediaPlaying();

		[DllImport("shared")]
		private static extern void Shared_NativeTool_PauseExternalMedia();
		
		[DllImport("shared")]
		private static extern float Shared_NativeTool_GetExternalMediaVolume();

		[DllImport("shared")]
		private static extern IntPtr Shared_NativeTool_GetVersionName();

		[DllImport("shared")]
		private static extern bool Shared_NativeTool_GetIsDownloadingExpansion();

		[DllImport("shared")]
		private static extern void Shared_NativeTool_SetIsSleepEnabled(bool isEnabled);
		
		[DllImport("shared")]
		private static extern bool Shared_NativeTool_CheckIsAppInstalled(string packageId);
		
		[DllImport("shared")]
		private static extern void Shared_NativeTool_OpenApp(string packageId);

		[DllImport("shared")]
		private static extern void Shared_NativeTool_OpenAppStore(string appId);
		
		public static void OpenUrl(string url) {
			Shared_NativeTool_OpenUrl(url);
		}

		public static void OpenUrl(AppText appText) {
			// The AppText is passed on through its ToString result.
			OpenUrl(appText.ToString());
		}

		public static string GetBundleId() {
			// PtrToStringAuto copies the native characters into a new managed string; it reads
			// them as ANSI on Unix-like platforms and as Unicode on Windows.
			return Marshal.PtrToStringAuto(Shared_NativeTool_GetBundleId());
		}

		public static bool GetIsExternalMediaPlaying() {
			return Shared_NativeTool_GetIsExternalMediaPlaying();
		}

		public static void PauseExternalMedia() {
			Shared_NativeTool_PauseExternalMedia();
		}
		
		public static float GetExternalMediaVolume() {
			return Shared_NativeTool_GetExternalMediaVolume();
		}

		public static string GetVersionName() {
			// Converted the same way as GetBundleId.
			return Marshal.PtrToStringAuto(Shared_NativeTool_GetVersionName());
		}

		public static bool GetIsDownloadingExpansion() {
			return Shared_NativeTool_GetIsDownloadingExpansion();
		}

		public static void SetIsSleepEnabled(bool isEnabled) {
			Shared_NativeTool_SetIsSleepEnabled(isEnabled);
		}
		
		public static bool CheckIsAppInstalled(string packageId) {
			return Shared_NativeTool_CheckIsAppInstalled(packageId);
		}
		
		public static void OpenApp(string packageId) {
			Shared_NativeTool_OpenApp(packageId);
		}

		public static void OpenAppStore(string appId) {
			Shared_NativeTool_OpenAppStore(appId);
		}
	}
}
