// Stand-in for the Crashlytics plug-in: starting is recorded (IsStarted) and logged; nothing is sent.
public static class CrashlyticsManager
{
	public static bool IsStarted;

	public static void StartCrashlytics()
	{
		IsStarted = true;
		UnityEngine.Debug.Log("Crashlytics started");
	}
}
