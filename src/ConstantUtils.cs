/// <summary>
/// Command numbers of the game server's protocol and the results it answers with.
/// </summary>
public class ConstantUtils
{
	public const int CMD_RECONNECT_FAILED = -1;
	public const int CMD_CONNECT = 1;
	public const int CMD_SET_CLIENT_TYPE = 2;
	public const int CMD_TABLE_LIST_CASINO = 4;
	public const int CMD_JOIN_TABLE = 6;
	public const int CMD_PAYOUT = 7;
	public const int CMD_LOGIN = 10;
	public const int CMD_SIGNUP = 11;
	public const int CMD_TABLE_LIST_PRIVATE = 17;
	public const int CMD_JOIN_TABLE_PRIVATE = 18;
	public const int CMD_CREATE_PRIVATE_TABLE = 19;
	public const int CMD_ADMIN_MESSAGE = 20;
	public const int CMD_GET_CASINO_MEGAJACKPOT = 207;
	public const int CMD_NOTIFY_MEGAJACKPOT_WINNER = 208;

	/// <summary>Table ids that SendClientCommand keeps on the client.</summary>
	public const int CMD_SEND_TO_TUTORIAL = -999;
	public const int CMD_SEND_TO_DEBUG = -998;

	public const int CMDRST_FAILED = 0;
	public const int CMDRST_OK = 1;
	public const int CMDRST_LOGIN_ACCOUNT_NONEXIST_OR_INVALID_POSSWORD = 2;
}
