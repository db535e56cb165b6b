using System;

namespace Shared
{
	public static class TimeTool
	{
		/// <summary>
		/// The Unix epoch, 1970-01-01 00:00:00 UTC.
		/// </summary>
		public static readonly DateTime EpochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}
}
