/// <summary>
/// Eight ad placements: three along the top, Centered, three along the bottom, and Custom.
/// </summary>
public enum MoPubAdPosition
{
	TopLeft,
	TopCenter,
	TopRight,
	Centered,
	BottomLeft,
	BottomCenter,
	BottomRight,
	Custom
}
