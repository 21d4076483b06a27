/// <summary>
/// Five positioning modes, default values 0 to 4, including following a game object's position.
/// </summary>
public enum MoPubPosType
{
	Min,
	Center,
	Max,
	FollowGameObjectPos,
	Custom
}
