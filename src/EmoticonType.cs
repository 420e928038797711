/// <summary>
/// Move id of an emoticon sent to a table; the tutorial ignores it.
/// </summary>
public enum EmoticonType
{
	EMOTICON = 30,
}
