/*
 * Animates ante chips for three seats: top is 0, right is 1 and left is 2. UpdateInfo rebuilds
 * from the game model on each call. It hides all chips, records the ante for the seat of an ante
 * move, shows every recorded ante, and once anteOver is set slides them toward the main pot at an
 * x chosen by the number of pots. PayPotToWinner flies the winner's amount from the pot to their
 * seat. Each tween ends by calling resetAntePosition by name, which hides the chip and restores
 * its start position.
 */
using UnityEngine;
using System.Collections.Generic;

public class playerAnteBets : GameMonoBehaviour
{
	public GameObject anteTop;
	public GameObject anteLeft;
	public GameObject anteRight;
	public GameObject mainPot;

	/// <summary>
	/// Captured from the scene layout in Awake and keyed by seat; resets restore these positions.
	/// </summary>
	private Dictionary<int, Vector3> startPositionsDict;
	/// <summary>
	/// Ante per seat, built up over successive ante moves and cleared by any other move.
	/// </summary>
	private Dictionary<int, double> playerAnteDict;
	/// <summary>
	/// Key is the number of pot icons (pots plus jackpot); value is the x where antes gather.
	/// </summary>
	private Dictionary<int, float> potPosXDict;

	private bool initialized = false;

	public const float COLLECT_ANTE_TIME = 0.8f;

	protected override void Awake()
	{
		base.Awake();
		init();
	}

	private void init()
	{
		startPositionsDict = new Dictionary<int, Vector3>();
		startPositionsDict.Add(0, anteTop.GetComponent<RectTransform>().localPosition);
		startPositionsDict.Add(2, anteLeft.GetComponent<RectTransform>().localPosition);
		startPositionsDict.Add(1, anteRight.GetComponent<RectTransform>().localPosition);
		
		initPlayerAnteDict();
		initPotPositionsDict();
		initialized = true;
	}

	private void initPotPositionsDict()
	{
		potPosXDict = new Dictionary<int, float>();
		potPosXDict.Add(0, 50f); //no pot -- 1 ante
		potPosXDict.Add(1, 50f); //no pot -- 2 antes
		potPosXDict.Add(2, -54.9f); //1 pot + 2 antes
		potPosXDict.Add(3, -160f); //2 pots + 2 antes
		potPosXDict.Add(4, -265); //max 3 pots + 2 antes
	}

	private void initPlayerAnteDict()
	{
		// Reuses the existing dictionary by clearing it and creates one only the first time.
		if (playerAnteDict != null && playerAnteDict.Count > 0)
		{
			playerAnteDict.Clear();
		}
		if (playerAnteDict == null)
		{
			playerAnteDict = new Dictionary<int, double>();
		}
	}

	public void resetAnteAll()
	{
		// Guards calls that arrive before init has captured start positions.
		if (initialized)
		{
			resetAntePosition(0);
			resetAntePosition(1);
			resetAntePosition(2);
		}
	}

	/// <summary>
	/// Also called by iTween on tween completion, with the seat as its parameter; seats outside 0
	/// to 2 are ignored.
	/// </summary>
	private void resetAntePosition(int playerPos)
	{
		switch (playerPos)
		{
		case 0:
			anteTop.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
			anteTop.SetActive(false);
			anteTop.GetComponent<pot>().amount = 0;
			break;
		case 2:
			anteLeft.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
			anteLeft.SetActive(false);
			anteLeft.GetComponent<pot>().amount = 0;
			break;
		case 1:
			anteRight.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
			anteRight.SetActive(false);
			anteRight.GetComponent<pot>().amount = 0;
			break;
		}
	}

	private void showPlayerAnte(int playerPos)
	{
		// Plays once per call, so UpdateInfo plays one sound per recorded seat.
		_gameSndMgr.PlayFx (GameSoundManager.FX_ANTE, 0f);
		switch (playerPos)
		{
		case 0:
			if (playerAnteDict.ContainsKey(playerPos))
			{
				anteTop.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
				anteTop.SetActive(true);
				anteTop.GetComponent<pot>().amount = playerAnteDict[playerPos];
			}
			break;
		case 2:
			if (playerAnteDict.ContainsKey(playerPos))
			{
				anteLeft.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
				anteLeft.SetActive(true);
				anteLeft.GetComponent<pot>().amount = playerAnteDict[playerPos];
			}
			break;
		case 1:
			if (playerAnteDict.ContainsKey(playerPos))
			{
				anteRight.GetComponent<RectTransform>().localPosition = startPositionsDict[playerPos];
				anteRight.SetActive(true);
				anteRight.GetComponent<pot>().amount = playerAnteDict[playerPos];
			}
			break;
		}
	}

	private void collectAnte(GameMdl gm)
	{
		float destX = potPosXDict[0];
		if (gm.gamePots.Count > 0)
		{
			// The jackpot counts as an extra pot: 2 pots plus a jackpot give key 3 and x −160.
			// With no pots, key 0 gives 50 and the jackpot is ignored.
			int totalPot = gm.gamePots.Count + ((gm.jackpot > 0) ? 1 : 0);
			destX = potPosXDict[totalPot];
		}

		// Chips stop 50 left of the target, e.g. −160 becomes −210.
		float hideXOfst = destX - 50f;
		// Uses the y of mainPot's parent, so the chips reach the pot's row.
		float startY = mainPot.transform.parent.GetComponent<RectTransform>().localPosition.y;

		float delayAnim = COLLECT_ANTE_TIME;
		float animTime = 0.5f;

		// All three chips move, hidden or not, and each resets on completion after
		// COLLECT_ANTE_TIME plus 0.5 s.
		iTween.MoveTo(anteTop, 
		              iTween.Hash("x", hideXOfst, "y", startY, "time", animTime, "delay", delayAnim,
		            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 0,
		            		"islocal", true));
		iTween.MoveTo(anteLeft, 
		              iTween.Hash("x", hideXOfst, "y", startY, "time", animTime, "delay", delayAnim,
		            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 2,
		            		"islocal", true));
		iTween.MoveTo(anteRight, 
		              iTween.Hash("x", hideXOfst, "y", startY, "time", animTime, "delay", delayAnim,
		            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 1,
		            		"islocal", true));
	}

	public void UpdateInfo(GameMdl gm)
	{
		// Everything is hidden first, so only the antes recorded below are visible.
		resetAnteAll();
		if (gm.tableStatusPlaying)
		{
			//Add ante to dict if not present
			if (gm.lastMove != null && (gm.lastMove.moveType == "ante" || gm.lastMove.moveType == "ante-start"))
			{
				// Keeps the first ante per seat, so repeated updates for the same move add
				// nothing.
				if (!playerAnteDict.ContainsKey(gm.lastMove.position))
				{
					playerAnteDict.Add(gm.lastMove.position, gm.gameInfo.ante);
				}
			}
			else
			{
				// Any non-ante last move clears the record, so the next round starts empty.
				initPlayerAnteDict();
			}

			if (playerAnteDict.Count > 0)
			{
				foreach (KeyValuePair<int, double> playerAnte in playerAnteDict)
				{
					showPlayerAnte(playerAnte.Key);
				}
			}

			if (gm.anteOver)
			{
				// Delayed by COLLECT_ANTE_TIME to match the start of the collection tween.
				_gameSndMgr.PlayFx (GameSoundManager.FX_TABLE_POT, COLLECT_ANTE_TIME);
				collectAnte(gm);
			}
		}
		else
		{
			initPlayerAnteDict();
		}
	}

	public void PayPotToWinner(GameMdl gm)
	{
		GameResultMdl gResult = gm.gameResult;
		int pos = gResult.winnerPosition;
		double amt = gResult.winnerAmount;

		float hideXOfst = 0f;
		float destY = mainPot.transform.parent.GetComponent<RectTransform>().localPosition.y;

		float animTime = 0.5f;
		float animDelay = 0.5f;

		// MoveFrom starts the chip at x 0 on the pot's y and slides it to the seat, where
		// resetAntePosition hides it. Other positions skip the animation, but the sound still
		// plays.
		switch (pos)
		{
		case 0:
			anteTop.GetComponent<RectTransform>().localPosition = startPositionsDict[pos];
			anteTop.SetActive(true);
			anteTop.GetComponent<pot>().amount = amt;
			iTween.MoveFrom(anteTop, 
			                iTween.Hash("x", hideXOfst, "y", destY, "time", animTime, 
			            		"delay", animDelay, "islocal", true,
			            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 0));
			break;
		case 2:
			anteLeft.GetComponent<RectTransform>().localPosition = startPositionsDict[pos];
			anteLeft.SetActive(true);
			anteLeft.GetComponent<pot>().amount = amt;
			iTween.MoveFrom(anteLeft, 
			                iTween.Hash("x", hideXOfst, "y", destY, "time", animTime, 
			            		"delay", animDelay, "islocal", true,
			            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 2));
			break;
		case 1:
			anteRight.GetComponent<RectTransform>().localPosition = startPositionsDict[pos];
			anteRight.SetActive(true);
			anteRight.GetComponent<pot>().amount = amt;
			iTween.MoveFrom(anteRight, 
			                iTween.Hash("x", hideXOfst, "y", destY, "time", animTime, 
			            		"delay", animDelay, "islocal", true,
			            		"oncomplete", "resetAntePosition", "oncompletetarget", this.gameObject, "oncompleteparams", 1));
			break;
		}
		_gameSndMgr.PlayFx (GameSoundManager.FX_TABLE_POT, COLLECT_ANTE_TIME);
	}

	public override void Delete()
	{
		base.Delete();
	}
}
