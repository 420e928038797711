/// <summary>
/// Move ids as the server numbers them; MO_SHOW is the fight move.
/// </summary>
public enum MoveType
{
	MO_SHOW = 25,
}
