/// <summary>
/// Participant states with fixed integer codes: Unknown is -1, the rest run 0 to 6.
/// </summary>
public enum GPGTurnBasedParticipantStatus : int {
    Unknown = -1,
    NotInvited = 0,
    Invited = 1,
    Joined = 2,
    Declined = 3,
    Left = 4,
    Finished = 5,
    Unresponsive = 6,
}
