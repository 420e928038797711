/// <summary>
/// Fixed ids of the local tables.
/// </summary>
public class GameTableDictionary
{
	public enum TutorialInit
	{
		TABLE_ID = Tables.TABLE_TUTORIAL_ID,
	}
}
