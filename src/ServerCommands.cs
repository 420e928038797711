/// <summary>
/// Game server commands named by the table: the answer to a table move (7) and the balance request.
/// </summary>
public enum ServerCommands
{
	RESP_CG_GAME = 7,
	GS_REQ_BALANCE = 30,
}
