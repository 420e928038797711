/*
 * Fills a losing player's summary: name, points, avatar, the hand as small pooled cards, one row
 * per scoring rule and a total-loss label that slides up. Awake finds rows named "loseAmt" plus an
 * index and keys them by that index, and reset hides them all. updateTtlLoseCR counts the total up
 * in steps of ttlPivot, using the values that UpdateInfo sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using EZ_Pooling;

public class loseSummary : GameMonoBehaviour
{
	public GameObject summaryPanel;
	public Image avatarCharaterImg;
	public Image avatarPictureImg;
	public GameObject handPanel;
	public Text pointsTxt;
	public Text playernameTxt;
	public Transform _cardSmall;

	public GameObject ttlLoseContainer;
	public Text ttlLoseTxt;

	/// <summary>
	/// Key i maps to the child named "loseAmt" + i; the count equals summaryPanel's child count at
	/// Awake.
	/// </summary>
	private Dictionary<int, Transform> summaryDict;
	private double currTtl;
	private double finalTtl;
	/// <summary>
	/// Step size for the count-up; 1 unless the total is at least 30.
	/// </summary>
	private double ttlPivot = 1f;

	protected override void Awake()
	{
		base.Awake();
		summaryDict = new Dictionary<int, Transform>();
		init();
	}

	private void init()
	{
		for (int i = 0; i < summaryPanel.transform.childCount; i++)
		{
			Transform amountDtls = summaryPanel.transform.Find("loseAmt" + i);
			summaryDict.Add(i, amountDtls);

			// Blanks each row with amount 0 and empty detail.
			setSummaryDetailInfo(i);
		}
		reset();
	}

	public void reset()
	{
		pointsTxt.text = "--";
		playernameTxt.text = "--";
		emptyHandCards();
		for (int i = 0; i < summaryDict.Count; i++)
		{
			summaryDict[i].gameObject.SetActive(false);
		}
		ttlLoseTxt.text = "0.00";
	}

	public void UpdateInfo(WinSummaryMdl ws, string bonusCard, int avatarId, TongitsHandMdl _hand, Sprite avatarSprite = null)
	{
		pointsTxt.text = ws.tongitsPoints.ToString();
		playernameTxt.text = ws.playerName;

		int index = 0;
		if (ws.rulesList != null)
		{
			foreach (WinRuleMdl wr in ws.rulesList)
			{
				// Rules fill rows in order, so the rules list must not have more entries than
				// there are rows.
				summaryDict[index].gameObject.SetActive(true);
				string detail = string.Empty;
				int additionalFlag = 0;
				// The bonus card rule gets the bonus card text and flag 1.
				if (wr.ruleVal.Equals(WinRuleMdl._RULE_BONUS_CARD))
				{
					detail = bonusCard;
					additionalFlag = 1;
				}
				setSummaryDetailInfo(index, wr.win_amt, wr.toString(detail, additionalFlag));
				index++;
			}
		}
		_avatarCompanion.setAvatarCompanion(avatarCharaterImg, avatarId, 1);
		avatarPictureImg.sprite = (avatarSprite != null) ? avatarSprite : _avatarCompanion.getAvatarProfile(avatarId, 1);
		setHandCards(_hand);

		ttlPivot = 1;
		finalTtl = 0;
		currTtl = 0;
		int ttlLoseLimit = 30;
		// Totals under 30 are shown directly and leave finalTtl at 0. Larger totals get a step of
		// ceil(total / 30); for example, 95 gives ceil(3.17) = 4.
		if (ws.ttl_lose_amt < ttlLoseLimit)
		{
			ttlLoseTxt.text = "-" + toCurrencyFormat(ws.ttl_lose_amt);
		}
		else
		{
			ttlPivot = Math.Ceiling(ws.ttl_lose_amt / ttlLoseLimit);
			finalTtl = ws.ttl_lose_amt;
			ttlLoseTxt.text = "-" + toCurrencyFormat(finalTtl);
		}

		iTween.MoveFrom(ttlLoseContainer, 
		                iTween.Hash("time", 1f, 
		            		"islocal", true,
		            		"y", -70f,
		            		"delay", .5f));
	}

	/// <summary>
	/// After a half-second pause, raises the shown total by ttlPivot every 0.005 s up to finalTtl.
	/// The last step is capped, so 95 with step 4 takes 24 steps, and the last one drops from 96 to
	/// 95. With finalTtl 0 it just shows the total once.
	/// </summary>
	private IEnumerator updateTtlLoseCR()
	{
		ttlLoseTxt.text = string.Empty;
		yield return new WaitForSeconds(0.5f);
		if (finalTtl > 0 && ttlPivot > 0 && !currTtl.Equals(finalTtl))
		{
			while (currTtl < finalTtl)
			{
				currTtl += ttlPivot;
				if (currTtl > finalTtl)
				{
					currTtl = finalTtl;
				}
				ttlLoseTxt.text = "-" + toCurrencyFormat(currTtl);
				yield return new WaitForSeconds(0.005f);
			}
		}
		else
		{
			ttlLoseTxt.text = "-" + toCurrencyFormat(finalTtl);
		}

		yield return null;
	}

	private void setHandCards(TongitsHandMdl _hand)
	{
		emptyHandCards();
		if (_hand != null && _hand.cards != null && _hand.cards.Count > 0)
		{
			foreach (CardMdl cardObj in _hand.cards)
			{
				Transform tr = EZ_PoolManager.Spawn(_cardSmall, Vector3.zero, Quaternion.identity);
				Card cardComponent = tr.GetComponent<Card>();
				cardComponent.setCard = cardObj.cardId;
				tr.localScale = new Vector3(0.6f, 0.6f, 0f);
				tr.SetParent(handPanel.transform);
			}
		}
	}

	private void emptyHandCards()
	{
		despawnChildren(handPanel.transform);
	}

	private void setSummaryDetailInfo(int id, double amt = 0, string detail = "")
	{
		if (summaryDict != null && summaryDict.ContainsKey(id))
		{
			Transform points = summaryDict[id];
			// Positive amounts are shown negated, e.g. 12.5 becomes −12.5; zero and negative
			// values pass unchanged.
			amt = (amt > 0) ? amt * -1 : amt;
			points.GetComponent<Text>().text = toCurrencyFormat(amt);
			points.Find("detail").GetComponent<Text>().text = detail;
		}
	}
}
