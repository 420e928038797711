/*
 * Shows a buy-in dialog where a watcher or a broke player picks a number of battles, each costing
 * gameInfo.creditsToPlay. show stores the game model and seat, resets the slider and opens the
 * dialog only for a logged-in or tutorial player who is watching or broke. updateLoadChipsInfo
 * recalculates the slider range from the balance and also runs on every balance update event. OK
 * sends a join-table command, or a bring-more-chips command for a broke player, then invokes
 * onJoinTableRequestEvent and closes. Delete drops the balance subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using UnityEngine.Events;

public class loadChips : GameMonoBehaviour
{
	public GameObject loadChipsContainer;
	public Text currentBattlesTxt;
	public Text minTxt;
	public Text maxTxt;
	public Text finalBalanceTxt;
	public Text noCreditsTxt;
	public Button okBtn;
	public Button closeBtn;
	public Slider handsSlider;

	protected int MAX_BATTLES_JOIN = 10;

	/// <summary>
	/// Seat chosen in show; onLoadChipsAccept sends only for 0 to 2.
	/// </summary>
	private int seatPosistion;

	public UnityAction onJoinTableRequestEvent;
	public UnityAction onCloseEvent;

	private GameMdl _gm;

	protected override void Awake()
	{
		base.Awake();
		loadChipsContainer.GetComponent<RectTransform>().localScale = new Vector3(1.3f, 1.3f, 1f);
		// Balance updates before show do nothing, because the handler checks _gm first.
		AccountProfile.onBalanceUpdateEvent += updateLoadChipsInfo;
		loadChipsContainer.gameObject.SetActive(false);

		closeBtn.onClick.AddListener(() => {
			loadChipsContainer.gameObject.SetActive(false);
			if (onCloseEvent != null)
			{
				onCloseEvent.Invoke();
			}
		});

		okBtn.onClick.AddListener(() => {
			onLoadChipsAccept();
		});

		handsSlider.onValueChanged.AddListener((float a) =>{
			onSliderChange();
		});
	}

	private void init()
	{
		currentBattlesTxt.text = "1";
		handsSlider.value = 5;
		// Invoked by hand so the texts refresh even when the value was already 5, since setting an
		// unchanged value raises no event.
		handsSlider.onValueChanged.Invoke(0f);
	}

	protected void onSliderChange()
	{
		if (_gm != null)
		{
			float handValue = handsSlider.value;
			if (handValue > 0)
			{
				// E.g. balance 250 with 5 battles at 20 each gives 150; a negative result displays
				// as 0.
				double finalBal = _accProfile.balance - creditsAmountSet;
				finalBalanceTxt.text = (finalBal > 0)? toCurrencyFormat(finalBal) : toCurrencyFormat(0);
				currentBattlesTxt.text = handValue.ToString();
			}
			else
			{
				finalBalanceTxt.text = toCurrencyFormat(_accProfile.balance);
				currentBattlesTxt.text = "0";
			}
		}
	}

	private double creditsAmountSet {
		get {
			if(handsSlider.value > 0)
			{
				// Slider value times the per-battle cost; a value of 0 or less costs nothing.
				return handsSlider.value * _gm.gameInfo.creditsToPlay;
			}
			return 0.00;
		}
	}

	/// <summary>
	/// Carries the chosen credit amount and the table id; used in place of joinTable for a broke
	/// player.
	/// </summary>
	private SendCommand bringMoreChips()
	{
		return new SendCommand(){
			commandProperty = 29,
			moveAmt = creditsAmountSet,
			tableId = _gm.tableId
		};
	}

	private SendCommand joinTable()
	{
		return new SendCommand(){
			commandProperty = 7,
			moveId = 10,
			movePos = seatPosistion,
			moveAmt = creditsAmountSet,
			moveDetails = string.Empty,
			tableId = _gm.tableId,
			tableGrid = this._gm.handId
		};
	}

	protected void onLoadChipsAccept()
	{
		_gameSndMgr.PlayFx(GameSoundManager.FX_ADD_CHIPS, 0f);
		// Seats outside 0 to 2 send nothing, but the dialog still closes below.
		if (seatPosistion >= 0 && seatPosistion <= 2)
		{
			// The tutorial table may send even with the slider at 0.
			if (handsSlider.value > 0 || _gm.tableId == Tables.TABLE_TUTORIAL_ID)
			{
				SendCommand cmd = null;
				if (_gm.MyPlayerInstance != null && _gm.MyPlayerInstance.isBroke)
				{
					cmd = bringMoreChips();
				}
				else
				{
					cmd = joinTable();
				}
				_gameEvntMgr.SendClientCommand(cmd);

				if(onJoinTableRequestEvent != null)
				{
					onJoinTableRequestEvent.Invoke();
				}
			}
		}
		loadChipsContainer.gameObject.SetActive(false);
	}

	private void updateLoadChipsInfo()
	{
		if (_gm != null && _accProfile.logged)
		{
			int minBatch = 0;
			int maxBatch = 0;
			// With creditsToPlay above balance, both bounds stay 0 and OK is hidden. E.g.
			// balance 250 at 20 each gives floor 12, capped to 10.
			if (_gm.gameInfo.creditsToPlay <= _accProfile.balance)
			{
				minBatch = 1;
				double c = Math.Floor(_accProfile.balance / _gm.gameInfo.creditsToPlay);
				maxBatch = (c > MAX_BATTLES_JOIN) ? MAX_BATTLES_JOIN : Convert.ToInt32(c);
			}

			minTxt.text = minBatch.ToString();
			maxTxt.text = maxBatch.ToString();

			Slider sldr = handsSlider.GetComponent<Slider>();
			sldr.minValue = minBatch;
			sldr.maxValue = maxBatch;
			// Lowers the current value to the new maximum when the balance shrinks.
			sldr.value = sldr.value > maxBatch ? maxBatch : sldr.value;

			finalBalanceTxt.text = toCurrencyFormat(_accProfile.balance);

			if (minBatch > 0 || _gm.tableId == Tables.TABLE_TUTORIAL_ID)
			{
				okBtn.gameObject.SetActive(true);
				noCreditsTxt.gameObject.SetActive(false);

				// Previews one battle, e.g. 250 − 20 = 230; later slider moves recompute from the
				// real value. On the tutorial table with minBatch 0 this shows the full balance.
				double finalBal = _accProfile.balance - _gm.gameInfo.creditsToPlay * (minBatch);
				finalBalanceTxt.text = toCurrencyFormat(finalBal);
			}
			else
			{
				okBtn.gameObject.SetActive(false);
				noCreditsTxt.gameObject.SetActive(true);
			}
		}
	}

	public void show(int seatPos, GameMdl gm)
	{
		_gm = gm;

		Debug.Log ("loacChips show SEAT: " + seatPos.ToString());
		if (_accProfile.logged || gm.tableId == Tables.TABLE_TUTORIAL_ID)
		{
			// The seat is stored before updateLoadChipsInfo so that a later OK uses it.
			if(_gm.watcher || (_gm.MyPlayerInstance != null && _gm.MyPlayerInstance.isBroke))
			{
				init();
				seatPosistion = seatPos;
				loadChipsContainer.gameObject.SetActive(true);

				updateLoadChipsInfo();
			}
			else {
				loadChipsContainer.gameObject.SetActive(false);
			}
		}
		else
		{
			loadChipsContainer.gameObject.SetActive(false);
		}
	}

	public void hide()
	{
		loadChipsContainer.gameObject.SetActive (false);
	}

	public override void Delete()
	{
		AccountProfile.onBalanceUpdateEvent -= updateLoadChipsInfo;
		closeBtn.onClick.RemoveAllListeners();
		okBtn.onClick.RemoveAllListeners();

		base.Delete();
	}
}
