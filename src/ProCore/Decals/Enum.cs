namespace ProCore.Decals
{
	/// <summary> Placement of sprite. Either within bounds or at coordinates </summary>
	public enum Placement
	{
		/// <summary> Placement type Fixed allows you to set a specific rotation and offset to the Decal </summary>
		Fixed,
		/// <summary> Random assigns a few different properties (such as rotation and size) randomly between user defined bounds </summary>
		Random
	}

	/// <summary> How decals are shown. Either by prefab or by atlas </summary>
	public enum DecalView
	{
		/// <summary> Shows the prefab with preview </summary>
		Organizational,
		
		/// <summary> Shows the atlas perspective </summary>
		Atlas
	}
}
