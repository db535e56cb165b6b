namespace TMPro
{
	
	/// <summary>
	/// Anchor positions used by the Anchor Position
	/// </summary>
	public enum AnchorPositions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, BaseLine}
	
	/// <summary>
	/// Mapping options for the Texur
	/// </summary>
	public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect}

	/// <summary>
	/// Font styles for the text.
	/// </summary>
	public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, BoldItalic = 3, BoldUnderline = 5, BoldItalicUnderline = 7, ItalicUnderline = 6 }

	/// <summary>
	/// Alignment options for the text.
	/// </summary>
	public enum AlignmentTypes { Left, Center, Right, Justified }

	/// <summary>
	/// Masking Types for the text.
	/// a) Hard Mask - performs a scissor test based on an object shaped mask.
	/// </summary>
	public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 };

	/// <summary>
	/// Masking offset mode.
	/// Percentage = When value is relative to the size of the text object mask.
	/// Pixel = When value is relative to and specified in pixel space.
	/// </summary>
	public enum MaskingOffsetMode { Percentage, Pixel };

	/// <summary>
	/// Part of the TextEvent Class used with Compute Distance Transforms
	/// </summary>
	public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
}
