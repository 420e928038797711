/// <summary>
/// Has no fields or behaviour beyond its parameterless constructor.
/// </summary>
public class GameListTournyMdl
{
	public GameListTournyMdl () { }
}
