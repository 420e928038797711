/// <summary>
/// A model with no fields; only a parameterless constructor is defined.
/// </summary>
public class GameListMdl
{
	public GameListMdl () { }
}
