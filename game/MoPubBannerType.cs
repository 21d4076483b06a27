/// <summary>
/// Four banner sizes, each named by two dimensions, with default values 0 to 3.
/// </summary>
public enum MoPubBannerType
{
	Size320x50,
	Size300x250,
	Size728x90,
	Size160x600
}
