/// <summary>
/// Sound effect ids as GameSoundManager plays them.
/// </summary>
public enum fx_sounds
{
	btn_click = GameSoundManager.FX_LOBBY_CLICK2,
}
