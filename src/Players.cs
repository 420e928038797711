/*
 * Drives the three seat widgets around the table from one game model. Awake hides the panel and
 * collects each seat's PlayerInfo; the right seat gets layout mode 2. UpdateInfo resets every seat
 * and then shows and fills only the seats present in gm.players. It starts the turn timer on the
 * seat whose turn it is, collects the seats that are not the local player's into opponents, and
 * triggers the hit animation on seats whose hands hold cards from the last move's connects. Seat
 * indexes are 0 for top, 1 for right and 2 for left.
 */
using System.Collections.Generic;
using UnityEngine;

public class Players : GameMonoBehaviour {

	public const int PLAYER_POS_TOP = 0;
	public const int PLAYER_POS_LEFT = 2;
	public const int PLAYER_POS_RIGHT = 1;

	//Timer
	public const int TIMER_START_COUNTDOWN = 35;

	// Panel
	public GameObject playersContainer;
	public GameObject playerTop;
	public GameObject playerLeft;
	public GameObject playerRight;

	private PlayerInfo playerTopMdl;
	private PlayerInfo playerLeftMdl;
	private PlayerInfo playerRightMdl;

	/// <summary>
	/// Seats of everyone but the local player, keyed by seat index and rebuilt on each UpdateInfo.
	/// </summary>
	private Dictionary<int, PlayerInfo> opponents;

	private bool initialized = false;
	/// <summary>
	/// Holds -1 while watching, otherwise the local player's seat index.
	/// </summary>
	private int myPlayPosition = PlayerInfo.WATCHER_POS;

	protected override void Awake() {
		base.Awake();

		this.showPlayers(false);

		playerTopMdl = playerTop.GetComponent<PlayerInfo>();
		playerLeftMdl = playerLeft.GetComponent<PlayerInfo>();
		playerRightMdl = playerRight.GetComponent<PlayerInfo>();
		playerRightMdl.displayMode = 2;

		opponents = new Dictionary<int, PlayerInfo>();

		initialized = true;
    }

	public void showPlayers(bool show) {
		playersContainer.SetActive(show);
		playerTop.gameObject.SetActive(show);
		playerLeft.gameObject.SetActive(show);
		playerRight.gameObject.SetActive(show);
	}

	public PlayerInfo getPlayerMdl(int idx) {
		switch (idx) {
		case PLAYER_POS_TOP:
			return playerTopMdl;
		case PLAYER_POS_LEFT:
			return playerLeftMdl;
		case PLAYER_POS_RIGHT:
			return playerRightMdl;
		default:
			return null;
		}
	}

	/// <summary>
	/// Hides every seat and clears each one's widgets. It does nothing before Awake has run.
	/// </summary>
	public void reset() {
		if (this.initialized) {
			this.showPlayers(false);
			playerTopMdl.init();
			playerLeftMdl.init();
			playerRightMdl.init();
		}
	}


	/// <summary>
	/// Returns the seat's small avatar sprite, not the main profile image. An unknown index gives
	/// null.
	/// </summary>
	public Sprite getPlayerProfileSprite(int playerPos) {
		Sprite s = null;
		switch (playerPos) {
		case PLAYER_POS_TOP:
			s = playerTopMdl.avatarImg.sprite;
			break;

		case PLAYER_POS_LEFT:
			s = playerLeftMdl.avatarImg.sprite;
			break;

		case PLAYER_POS_RIGHT:
			s = playerRightMdl.avatarImg.sprite;
			break;
		}

		return s;
	}

	public void UpdateInfo(GameMdl gm) {
		reset();

		if (gm.players.Count > 0) {
			playersContainer.SetActive(true);
		}

		opponents.Clear();

		this.myPlayPosition = (!gm.watcher ? gm.MyPlayerInstance.position : PlayerInfo.WATCHER_POS);
		bool myPos = false;

        // A join move plays the join sound once per update, before the seats are filled.
        if (gm.lastMove != null && gm.lastMove.moveType.Equals("join")) {
			this._gameSndMgr.PlayFx(GameSoundManager.FX_TABLE_PLAYER_JOINED, 0f);
        }

		foreach (int idx in gm.players.Keys) {
            // Stays false for watchers, because their position is WATCHER_POS.
            myPos = (!myPlayPosition.Equals(PlayerInfo.WATCHER_POS) && myPlayPosition.Equals(idx)) ? true : false;
            if (myPos) {
                // The turn sound plays only on the local player's own seat, when the next move is
                // theirs and nextMoveType is neither 3 nor 0.
                if (!gm.nextMoveType.Equals(3)) {
                    if (!gm.nextMoveType.Equals(0) && gm.nextMovePos == idx) {
                        this._gameSndMgr.PlayFx(GameSoundManager.FX_TABLE_PLAYER_TURN, 0f);
					}
				}
			}

			// Copies the avatar URL into the player model so PlayerInfo.UpdateInfo can load it.
			gm.players[idx].profilePicUrl = gm.playersProfile[idx].avatar;

			switch (idx) {
			case PLAYER_POS_TOP:
				playerTop.gameObject.SetActive(true);
				playerTopMdl.UpdateInfo(gm.players[idx], myPos);
				// Every shown seat gets a playerTurn call, which stops any countdown still running
				// on it before deciding whether to start a new one.
				if (gm.nextMovePos == idx)
					playerTopMdl.playerTurn(true, gm.elapsedTime);
				else
					playerTopMdl.playerTurn(false, 0);

				if (!myPos)
					opponents.Add(idx, playerTopMdl);
				 
				// The mover's own seat is skipped, so the hit animation shows only on other
				// players whose hands hold a connected card.
				if (gm.lastMove != null && gm.lastMove.hasConnects && gm.lastMove.position != idx) {
					playerTopMdl.checkConnects(gm.lastMove.connectsCardsDict);
				}
				break;

			case PLAYER_POS_LEFT:
				playerLeft.gameObject.SetActive(true);
				playerLeftMdl.UpdateInfo(gm.players[idx], myPos);
				if (gm.nextMovePos == idx)
					playerLeftMdl.playerTurn(true, gm.elapsedTime);
				else
					playerLeftMdl.playerTurn(false, 0);

				if (!myPos)
					opponents.Add(idx, playerLeftMdl);
				
				if (gm.lastMove != null && gm.lastMove.hasConnects && gm.lastMove.position != idx) {
					playerLeftMdl.checkConnects(gm.lastMove.connectsCardsDict);
				}
				break;

			case PLAYER_POS_RIGHT:
				playerRight.gameObject.SetActive(true);
				playerRightMdl.UpdateInfo(gm.players[idx], myPos);
				if (gm.nextMovePos == idx)
					playerRightMdl.playerTurn(true, gm.elapsedTime);
				else
					playerRightMdl.playerTurn(false, 0);

				if (!myPos)
					opponents.Add(idx, playerRightMdl);
				
				if (gm.lastMove != null && gm.lastMove.hasConnects && gm.lastMove.position != idx) {
					playerRightMdl.checkConnects(gm.lastMove.connectsCardsDict);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Returns the live dictionary, which the next UpdateInfo clears and refills.
	/// </summary>
	public Dictionary<int,PlayerInfo> getOpponents() {
		return this.opponents;
	}

	public override void Delete ()
	{
		base.Delete ();
	}
}
