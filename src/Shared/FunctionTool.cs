namespace Shared
{
	/// <summary>
	/// Calls a callback only when one is set.
	/// </summary>
	public static class FunctionTool
	{
		public static void CallActionSafely(System.Action action)
		{
			if (action != null)
				action();
		}

		public static void CallActionSafely<T>(System.Action<T> action, T arg)
		{
			if (action != null)
				action(arg);
		}
	}
}
