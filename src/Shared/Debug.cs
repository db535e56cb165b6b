using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Shared
{
	/// <summary>
	/// Game-side logging that goes through UnityEngine.Debug; a failed check is logged as an error
	/// and execution goes on.
	/// </summary>
	public static class Debug
	{
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		/// <summary>
		/// Logs the message as an error only when the condition is false.
		/// </summary>
		public static void LogError(bool condition, string message)
		{
			if (!condition)
				LogError(message);
		}

		public static void Assert(bool condition, string message = "")
		{
			if (!condition)
				LogError("Assertion failed: " + message);
		}

		/// <summary>
		/// Logs the calling method as "Type.Method".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogFunction()
		{
			var method = new StackFrame(1).GetMethod();
			Log(method.DeclaringType.Name + "." + method.Name);
		}
	}
}
