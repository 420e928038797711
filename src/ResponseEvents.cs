/// <summary>
/// Commands the tutorial answers with in place of the server: the watch answer (6), which brings a
/// table to the front, and the move answer (7).
/// </summary>
public enum ResponseEvents
{
	QUEUE_TO_JOIN = ConstantUtils.CMD_JOIN_TABLE,
	JOINED_TABLE = ConstantUtils.CMD_PAYOUT,
}
