/// <summary>
/// Move id of an emoticon sent to a table; the tutorial ignores it. No caller sends one yet, so the
/// id only has to stay apart from the move ids the table sends (4, 5, 6, 9, 10, 17, 25, 38).
/// </summary>
public enum EmoticonType
{
	EMOTICON = 30,
}
