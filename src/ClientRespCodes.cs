/// <summary>
/// Failure results of table requests.
/// </summary>
public enum ClientRespCodes
{
	INSUFICIENT_BALANCE = 15,
}
