// Stand-in for 2D Toolkit's tk2dSystem: the current art platform.
/// <summary>The art set in use ("1x", "2x", "4x").</summary>
public class tk2dSystem
{
	static string currentPlatform = "1x";

	public static string CurrentPlatform
	{
		get { return currentPlatform; }
		set { currentPlatform = value; }
	}
}
