/// <summary>
/// Members have no explicit values, so reordering or inserting one changes their numbers.
/// </summary>
public enum GPGTurnBasedUserMatchStatus {
	/// <summary>
	/// You have been invited to join a match.
	/// </summary>
	Invited,
	AwaitingTurn,
	/// <summary>
	/// You are in the match and it is your turn.
	/// </summary>
	YourTurn,
	/// <summary>
	/// The match is complete and there are no remaining turns.
	/// </summary>
	MatchCompleted,
}
