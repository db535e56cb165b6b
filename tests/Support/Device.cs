using System.Runtime.InteropServices;
using UnityEngine;

namespace Tests
{
	/// <summary>The host's side of the native stand-in (stubs/native/shared.c): settings, answers and read-backs.</summary>
	public static class DeviceNative
	{
		[DllImport("shared")] public static extern void Stub_SetBundleId(string id);
		[DllImport("shared")] public static extern void Stub_SetVersionName(string name);
		[DllImport("shared")] public static extern void Stub_SetDownloadingExpansion(bool on);
		[DllImport("shared")] public static extern void Stub_SetVideoDuration(float seconds);
		[DllImport("shared")] public static extern void Stub_SetVideoSize(int width, int height);
		[DllImport("shared")] public static extern bool Stub_AlertView_PressButton(int index);
		[DllImport("shared")] public static extern bool Stub_MailView_Close(int status);
		[DllImport("shared")] public static extern bool Stub_WebView_Close();
		[DllImport("shared")] public static extern void Stub_Store_SetProductPurchased(string productId);
		[DllImport("shared")] public static extern string Stub_GetLastUrl();
		[DllImport("shared")] public static extern string Stub_GetLastAppStoreId();
		[DllImport("shared")] public static extern string Stub_GetAlertTitle();
		[DllImport("shared")] public static extern string Stub_GetAlertMessage();
		[DllImport("shared")] public static extern string Stub_GetMailSubject();
		[DllImport("shared")] public static extern string Stub_GetMailRecipients();
		[DllImport("shared")] public static extern string Stub_GetWebViewUrl();
		[DllImport("shared")] public static extern int Stub_GetAlertButtonCount();
		[DllImport("shared")] public static extern bool Stub_GetIsSleepEnabled();
		[DllImport("shared")] public static extern int Stub_GetActivityIndicator(out float x, out float y);
	}

	/// <summary>A game test whose device settings (kept by the native stand-in for the whole process) go back to their defaults.</summary>
	public abstract class DeviceTest : GameTest
	{
		public override void Dispose()
		{
			DeviceNative.Stub_SetVersionName("1.0");
			DeviceNative.Stub_SetBundleId("com.example.game");
			DeviceNative.Stub_SetDownloadingExpansion(false);
			DeviceNative.Stub_SetVideoDuration(2f);
			DeviceNative.Stub_SetVideoSize(640, 360);
			DeviceNative.Stub_AlertView_PressButton(-1);
			DeviceNative.Stub_MailView_Close(0);
			DeviceNative.Stub_WebView_Close();
			base.Dispose();
		}

		/// <summary>This area's data folder (tests/Data/Device), laid out as a data path: Resources/ and AssetBundles/.</summary>
		protected static string DataFolder
		{
			get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(StartScenes.FindDataPath()), "tests", "Data", "Device"); }
		}

		/// <summary>A room's level as its scene file holds it: a root carrying Room, named as RoomManager matches it.</summary>
		protected static GameObject RoomLevel(string name)
		{
			GameObject room = new GameObject(name);
			room.AddComponent<Shared.Room>();
			return room;
		}

		/// <summary>A scene of its own (its level is "Plain"), as the rooms and singletons need one.</summary>
		protected static void LoadPlainScene()
		{
			Host.RegisterLevel("Plain", () => new GameObject("Scene").AddComponent<Shared.DefaultScene>());
			Application.LoadLevel("Plain");
			Host.Step(1f / 30f);
		}
	}
}
