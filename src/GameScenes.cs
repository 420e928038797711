using UnityEngine;

/// <summary>
/// Build index of each scene, as passed to SceneManager.LoadScene.
/// </summary>
public class GameScenes {
	/**
 	* Scn = ScnMain.unity
 	**/
	public const int SCN_MAIN = 0;
	/**
 	* Scen = ScnLobby.unity
 	**/
	public const int SCN_LOBBY = 1;

}
