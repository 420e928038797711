/*
 * Shows the end-of-hand result panel once the game model marks a result as declared. UpdateInfo
 * fills up to two loser summaries from winSummaryData. Then updateWinSummary draws the winner's
 * hand from pooled small cards along with points, name, avatar and companion art, showWinLose runs
 * the win or lose banners, and updateTtlWin sets the winnings and jackpot text. The totals and
 * pivot fields are shared between updateTtlWin and the counting coroutines, so updateTtlWin has to
 * set them before a coroutine starts.
 */
using EZ_Pooling;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameResultSummary : GameMonoBehaviour
{
	public GameObject GameRstContainer;

	public GameObject loseSummary1;
	public GameObject loseSummary2;
	public GameObject tongitsBg;
	loseSummary loseSummaryScript1;
	loseSummary loseSummaryScript2;

	public GameObject youWinContainer;
	public GameObject youLoseContainer;
	public GameObject tongitsContainer;
	public GameObject ttlWinContainer;
	public Image avatarPictureImg;
	public GameObject handPanel;
	public GameObject pointsContainer;
	public Text playernameTxt;

	public Transform _cardSmall;

	private Transform youWin_youImg;
	private Transform youWin_winImg;

	private Transform youLose_youImg;
	private Transform youLose_LoseImg;

	private Text ttlWin_ttlTxt;
	private Text ttlWin_jackpotTxt;

	private Transform modalBg;
	private Text pointsTxt;
	public Image win1Img;
	public Image win2Img;

	double currTtl;
	double finalTtl;
	double currJackpotTtl;

	/// <summary>
	/// Step added or subtracted on each tick by the counting coroutines; 1 unless an amount is
	/// large enough to need bigger steps.
	/// </summary>
	double ttlPivot = 1;
	double ttlJpPivot = 1;

	protected override void Awake ()
	{
		base.Awake ();
		init ();
		GameRstContainer.SetActive (false);
	}

	/// <summary>
	/// Finds named children once, so the prefab must keep youImg, winImg, loseImg, ttlTxt,
	/// jackpotTxt, modalBg and pointsTxt; a missing text child makes GetComponent throw here.
	/// </summary>
	void init ()
	{

		loseSummaryScript1 = loseSummary1.GetComponent<loseSummary> ();
		loseSummaryScript2 = loseSummary2.GetComponent<loseSummary> ();

		youWin_youImg = youWinContainer.transform.Find ("youImg");
		youWin_winImg = youWinContainer.transform.Find ("winImg");

		youLose_youImg = youLoseContainer.transform.Find ("youImg");
		youLose_LoseImg = youLoseContainer.transform.Find ("loseImg");

		ttlWin_ttlTxt = ttlWinContainer.transform.Find ("ttlTxt").GetComponent<Text> ();
		ttlWin_jackpotTxt = ttlWinContainer.transform.Find ("jackpotTxt").GetComponent<Text> ();

		modalBg = GameRstContainer.transform.Find ("modalBg");

		pointsTxt = pointsContainer.transform.Find ("pointsTxt").GetComponent<Text> ();

		handPanel.GetComponent<HorizontalLayoutGroup> ().spacing = 12;

		reset ();
	}

	public void reset ()
	{
		ttlWin_ttlTxt.text = string.Empty;
		pointsTxt.text = string.Empty;
		ttlWin_jackpotTxt.text = string.Empty;
		GameRstContainer.SetActive (false);
		tongitsBg.SetActive (false);
	}

	void showJackpotWin (bool show)
	{
		ttlWinContainer.transform.Find ("jackpotLbl").gameObject.SetActive (show);
		ttlWinContainer.transform.Find ("jackpotTxt").gameObject.SetActive (show);
	}

	public void UpdateInfo (GameMdl gm, Dictionary<int, Sprite> avatarSpritesDict)
	{
		tongitsBg.SetActive (false);
		GameRstContainer.SetActive (false);
		// Everything is hidden first, so a null model or one without a declared result leaves the
		// panel closed.
		if (gm != null && gm.gameResult != null && gm.gameResult.declared) {
			GameRstContainer.SetActive (true);
			loseSummaryScript1.reset ();
			loseSummaryScript2.reset ();

			loseSummary1.SetActive (false);
			loseSummary2.SetActive (false);

			GameResultMdl gmRst = gm.gameResult;

			int winnerPlayerIdx;

			// Only "K" reads as King; any other value reads as Ace.
			string bonusCard = (gm.gameInfo.bonusCard.Equals ("K")) ? "King" : "Ace";

			// Entries 0 and 1 of winSummaryData feed the two lose panels; a panel is shown
			// whenever its entry exists but is filled only when the named player is found, and
			// avatarSpritesDict must hold that player's position.
			if (gmRst.winSummaryData != null && gmRst.winSummaryData.Count > 0) {
				loseSummary1.SetActive (true);

				winnerPlayerIdx = gm.getPlayerPositionByName (gmRst.winSummaryData [0].playerName);
				if (winnerPlayerIdx >= 0) {
					TongitsHandMdl tongitsHandMdl = gm.players [winnerPlayerIdx].tongits_hand.playerPlayHand;
					int avatarId = gm.players [winnerPlayerIdx].avatarId;
					Sprite profPic = avatarSpritesDict [winnerPlayerIdx];

					loseSummaryScript1.UpdateInfo (gmRst.winSummaryData [0], bonusCard, avatarId, tongitsHandMdl, profPic);
				}
			}

			if (gmRst.winSummaryData != null && gmRst.winSummaryData.Count > 1) {
				loseSummary2.SetActive (true);

				winnerPlayerIdx = gm.getPlayerPositionByName (gmRst.winSummaryData [1].playerName);
				if (winnerPlayerIdx >= 0) {
					TongitsHandMdl tongitsHandMdl = gm.players [winnerPlayerIdx].tongits_hand.playerPlayHand;
					int avatarId = gm.players [winnerPlayerIdx].avatarId;
					Sprite profPic = avatarSpritesDict [winnerPlayerIdx];

					loseSummaryScript2.UpdateInfo (gmRst.winSummaryData [1], bonusCard, avatarId, tongitsHandMdl, profPic);
				}
			}

			// avatarSpritesDict is keyed by seat position, so a winner position missing from it
			// throws KeyNotFoundException.
			Sprite winnerAvatarSprite = avatarSpritesDict [gmRst.winnerPosition];

			// On a tongits win both lose panels slide to local x -80 over 0.6 s.
			if (gmRst.winByTongits) {
				iTween.MoveTo (loseSummary1, iTween.Hash ("time", .6f, "islocal", true, "x", -80, "easetype", iTween.EaseType.easeOutBack));
				iTween.MoveTo (loseSummary2, iTween.Hash ("time", .6f, "islocal", true, "x", -80, "easetype", iTween.EaseType.easeOutBack));
			}

			updateWinSummary (gm, winnerAvatarSprite);
		}
	}


	void updateWinSummary (GameMdl gm, Sprite avatarSprite)
	{
		tongitsBg.SetActive (false);
		if (handPanel.transform.childCount > 0) {
			resetHandPanel ();
		}

		GameResultMdl gmRst = gm.gameResult;
		TongitsHandMdl playPlayerHand = gm.players [gmRst.winnerPosition].tongits_hand.playerPlayHand;

		setHandCards (playPlayerHand);
		pointsTxt.text = gmRst.winnerTongitsPoints.ToString ();
		playernameTxt.text = gmRst.winnerName;
		int avatarId = gm.players [gmRst.winnerPosition].avatarId;
		// A null sprite falls back to the avatar profile that _avatarCompanion gives for the
		// winner's avatar id.
		avatarPictureImg.sprite = (avatarSprite != null) ? avatarSprite : _avatarCompanion.getAvatarProfile (avatarId, 1);

		// Without tongits, win1Img slides in from x -80, and when the winner sits at this client's
		// seat gm.tp, win2Img is shown instead, rising from y -160. A tongits win turns on
		// tongitsBg and shows only win2Img with the special companion art, dropping from y 50.
		if (!gmRst.winByTongits) {
			win1Img.gameObject.SetActive (true);
			win2Img.gameObject.SetActive (false);

			if (gmRst.winnerPosition.Equals (gm.tp)) {
				win1Img.gameObject.SetActive (false);
				win2Img.gameObject.SetActive (true);
				_avatarCompanion.setAvatarCompanion (win2Img, avatarId, 2);
				iTween.MoveFrom (win2Img.gameObject, iTween.Hash ("time", 1.8f, "islocal", true, "y", -160, "easetype", iTween.EaseType.easeOutBack));

			}
			_avatarCompanion.setAvatarCompanion (win1Img, avatarId, 1);
			iTween.MoveFrom (win1Img.gameObject, iTween.Hash ("time", 1.8f, "islocal", true, "x", -80, "easetype", iTween.EaseType.easeOutBack));
		} else {
			tongitsBg.SetActive (true);

			win1Img.gameObject.SetActive (false);
			win2Img.gameObject.SetActive (true);
			_avatarCompanion.setAvatarCompanionSpecial (win2Img, avatarId, 1);
			iTween.MoveFrom (win2Img.gameObject, iTween.Hash ("time", 1.5f, "islocal", true, "y", 50, "easetype", iTween.EaseType.easeOutBack));
		}
			
		showWinLose (gm);
		updateTtlWin (gmRst);
	}

	void updateTtlWin (GameResultMdl gmRst)
	{
		showJackpotWin (false);		//default hidden
		if (gmRst.winnerPotAmount > 0) {
			showJackpotWin (true);
		}

		double winnerAmount = gmRst.winnerAmount;
		double winnerPotAmount = gmRst.winnerPotAmount;

		ttlPivot = 1;
		ttlJpPivot = 1;
		finalTtl = 0;
		currTtl = 0;
		currJackpotTtl = 0;

		// Thresholds for stepped counting: each pivot is the amount divided by its threshold,
		// rounded up, so a count takes about that many steps.
		int doTtlFinalVal = 30;
		int doTtlFinalJpVal = 15;

		//initial arrangement for total win
		if (winnerAmount > doTtlFinalVal) {
			ttlPivot = System.Math.Ceiling (winnerAmount / doTtlFinalVal);
			finalTtl = winnerAmount;
			ttlWin_ttlTxt.text = toCurrencyFormat (finalTtl); 
		} else {
			ttlWin_ttlTxt.text = toCurrencyFormat (winnerAmount);
		}

		//initial arrangement for total win (jack pot)
		ttlWin_jackpotTxt.text = toCurrencyFormat (winnerPotAmount);
		// Example: a pot of 40 gives ttlJpPivot ceil(40/15) = 3, and updateTtlJackpotCR shows 40,
		// waits 1 s, then subtracts 3 per tick from 37 down to 1 and clamps the last step to 0. A
		// pot of 15 or less keeps the text set above.
		if (winnerPotAmount > doTtlFinalJpVal) {
			ttlJpPivot = System.Math.Ceiling (winnerPotAmount / doTtlFinalJpVal);
			currJackpotTtl = winnerPotAmount;
			StartCoroutine ("updateTtlJackpotCR");
		}

	}

	/// <summary>
	/// Counts currTtl up to finalTtl in ttlPivot steps, about 5 ms apart after a half-second pause,
	/// clamping the last step; with finalTtl 0 it shows zero.
	/// </summary>
	IEnumerator updateTtlWinCR ()
	{
		ttlWin_ttlTxt.text = string.Empty;

		yield return new WaitForSeconds (.5f);	//delay before doing anything

		if ((finalTtl > 0) && (ttlPivot > 0) && !currTtl.Equals (finalTtl)) {
			while (currTtl < finalTtl) {
				currTtl += ttlPivot;
				if (currTtl > finalTtl) {
					currTtl = finalTtl;
				}
				ttlWin_ttlTxt.text = toCurrencyFormat (currTtl);
				yield return new WaitForSeconds (.005f);
			}
		} else {
			ttlWin_ttlTxt.text = toCurrencyFormat (finalTtl);
		}
		yield return null;
	}

	/// <summary>
	/// Starts from the currJackpotTtl and ttlJpPivot that updateTtlWin set and steps down to zero
	/// with a short wait between ticks.
	/// </summary>
	IEnumerator updateTtlJackpotCR ()
	{
		ttlWin_jackpotTxt.text = toCurrencyFormat (currJackpotTtl);

		yield return new WaitForSeconds (1f);	//delay before doing anything

		if ((currJackpotTtl > 0) && (ttlJpPivot > 0) && !currJackpotTtl.Equals (0)) {
			while (currJackpotTtl > 0) {
				currJackpotTtl -= ttlJpPivot;
				if (currJackpotTtl < 0) {
					currJackpotTtl = 0;
				}
				ttlWin_jackpotTxt.text = toCurrencyFormat (currJackpotTtl);
				yield return new WaitForSeconds (.005f);
			}
		} else {
			ttlWin_jackpotTxt.text = toCurrencyFormat (0);
		}
		yield return null;
	}

	void showWinLose (GameMdl gm)
	{
		GameResultMdl gmRst = gm.gameResult;
		youLoseContainer.SetActive (false);
		youWinContainer.SetActive (false);
		tongitsContainer.SetActive (false);

		//start msg before you win/you lose
		double startDelayMsg = 2;


		if (gmRst.winnerPosition.Equals (gm.tp)) {
			_gameSndMgr.PlayFx (GameSoundManager.FX_CONGRATULATION);
			youWinContainer.SetActive (true);
			iTween.MoveFrom (youWin_youImg.gameObject, iTween.Hash ("time"
				, .5f, "islocal", true, "delay", startDelayMsg, "x", -1000, "easetype", iTween.EaseType.easeOutBack)); 

			iTween.MoveFrom (youWin_winImg.gameObject, iTween.Hash ("time"
				, .5f, "islocal", true, "delay", startDelayMsg, "x", 1000, "easetype", iTween.EaseType.easeOutBack));
		} else {
			// The lose banner plays only if some player in gm.players has position gm.tp, so a
			// client with no seat sees neither banner.
			int thisPlayerIndex = gm.players.Values.ToList ().FindIndex (
				                      (delegate (GamePlayerMdl x) {
					return x.position == gm.tp;
				})
			                     );
			if (thisPlayerIndex >= 0) {
				_gameSndMgr.PlayFx (GameSoundManager.FX_YOU_LOSE);
				youLoseContainer.SetActive (true);
				iTween.MoveFrom (youLose_youImg.gameObject, iTween.Hash ("time", .5f, "islocal", true, "delay", startDelayMsg, "y", 600, "easetype", iTween.EaseType.easeOutBounce));
				iTween.MoveFrom (youLose_LoseImg.gameObject, iTween.Hash ("time", .5f, "islocal", true, "delay", startDelayMsg + .20f, "y", 600, "easetype", iTween.EaseType.easeOutBounce));
			}
		}

		// The tongits banner rises from y -400 after 0.5 s, whether this client won or lost.
		if (gmRst.winByTongits) {
			tongitsContainer.SetActive (true);
			iTween.MoveFrom (tongitsContainer, iTween.Hash ("time", .5f, "islocal", true, "delay", .5, "y", -400, "easetype", iTween.EaseType.easeOutBounce));
		}
	}

	public void resetHandPanel ()
	{
		despawnChildren (handPanel.transform);
	}

	public void hide ()
	{
		tongitsBg.SetActive (false);
		GameRstContainer.SetActive (true);
		GameRstContainer.SetActive (false);
	}

	/// <summary>
	/// Clears the panel, then spawns one pooled _cardSmall per card in hand order and parents it to
	/// handPanel, whose layout group (spacing 12 from init) arranges them; a null or empty hand
	/// leaves the panel empty.
	/// </summary>
	void setHandCards (TongitsHandMdl _hand)
	{
		resetHandPanel ();
		if (_hand != null && _hand.cards != null && _hand.cards.Count > 0) {
			foreach (CardMdl cm in _hand.cards) {

				Transform cardToReceiveTransform = EZ_PoolManager.Spawn (_cardSmall, Vector3.zero, new Quaternion ());
				Card cardToReceive = cardToReceiveTransform.GetComponent<Card> ();
				cardToReceive.setCard = cm.cardId;
				cardToReceiveTransform.SetParent (handPanel.transform);
			}
		}
	}
}
