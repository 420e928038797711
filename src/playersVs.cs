/*
 * Runs the versus screen before a match. UpdateInfo shows the container, plays the ready and go
 * sound effects, and resets all three profile widgets with Init. It then fills them by seat: 0
 * goes to the top, 1 to the right and 2 to the left. Players in any other seat are ignored.
 * avatarSpritesDict needs an entry for every handled seat, otherwise its indexer throws
 * KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

public class playersVs : GameMonoBehaviour {
    public GameObject playerVsTop;
    public GameObject playerVsLeft;
    public GameObject playerVsRight;
    public GameObject playerVsContainer;

    private GameMdl _gm;

    private playerVsProfile _playerVsTopScript;
    private playerVsProfile _playerVsLeftScript;
    private playerVsProfile _playerVsRightScript;

    protected override void Awake() {
        base.Awake();
        _playerVsTopScript = playerVsTop.GetComponent<playerVsProfile>();
        _playerVsLeftScript = playerVsLeft.GetComponent<playerVsProfile>();
        _playerVsRightScript = playerVsRight.GetComponent<playerVsProfile>();
        // The container stays hidden until the first UpdateInfo.
        playerVsContainer.SetActive(false);
    }

    public void UpdateInfo(GameMdl gm, Dictionary<int, Sprite> avatarSpritesDict) {
        playerVsContainer.SetActive(true);
        _gameSndMgr.PlayFx(GameSoundManager.FX_READY, .3f);
        _gameSndMgr.PlayFx(GameSoundManager.FX_GO, .9f);
        _playerVsTopScript.Init();
        _playerVsLeftScript.Init();
        _playerVsRightScript.Init();
        foreach (int position in gm.players.Keys) {
            switch (position) {
                case 0:
                    _playerVsTopScript.UpdateInfo(gm.players[position], avatarSpritesDict[position]);
                    break;
                case 2:
                    _playerVsLeftScript.UpdateInfo(gm.players[position], avatarSpritesDict[position]);
                    break;
                case 1:
                    _playerVsRightScript.UpdateInfo(gm.players[position], avatarSpritesDict[position]);
                    break;
            }
        }
        _gm = gm;
    }
}
