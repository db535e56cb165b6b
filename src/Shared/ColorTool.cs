using UnityEngine;

namespace Shared
{
	/// <summary>
	/// Returns changed copies of a color; channels that are not named keep their value.
	/// </summary>
	public static class ColorTool
	{
		public static Color ScaleRgb(this Color color, float scale)
		{
			return new Color(color.r * scale, color.g * scale, color.b * scale, color.a);
		}

		public static Color SetAlpha(this Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}

		public static Color ScaleAlpha(this Color color, float scale)
		{
			color.a *= scale;
			return color;
		}
	}
}
