/*
 * Shows the table's pots: a main pot, a jackpot and up to two side pots, each a pot component on
 * its own object. UpdateInfo clears all four and cancels any delayed main-pot reveal. When the
 * table is playing, it then fills them from the game model. PayPotToWinner hides them once a
 * result is in. After an ante-over, the main pot starts hidden and a coroutine reveals it 0.8
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PotController : GameMonoBehaviour {

	public GameObject potMain;
	public GameObject potJackpot;
	public GameObject potSide1;
	public GameObject potSide2;

	private pot potMainScript;
	private pot potJackpotScript;
	private pot potSide1Script;
	private pot potSide2Script;

	/// <summary>
	/// Key of the main pot in GameMdl.gamePots. The remaining keys become side pots.
	/// </summary>
	private const string POT_MAIN = "main";

	private GameMdl _gm;

	private bool initialized = false;

	protected override void Awake () {
		base.Awake();

        this.potMainScript = this.potMain.GetComponent<pot>();
		this.potJackpotScript = this.potJackpot.GetComponent<pot>();
		this.potSide1Script = this.potSide1.GetComponent<pot>();
		this.potSide2Script = this.potSide2.GetComponent<pot>();

		this.initialized = true;
	}

	public void init() {
		if (!this.initialized) return;

		this.potMainScript.isMainPot = true;
		this.potJackpotScript.isMainPot = false;
		this.potSide1Script.isMainPot = false;
		this.potSide2Script.isMainPot = false;

		this.potMain.gameObject.SetActive(false);
		this.potJackpot.gameObject.SetActive(false);
		this.potSide1.gameObject.SetActive(false);
		this.potSide2.gameObject.SetActive(false);

		this.potMainScript.amount = 0d;
		this.potJackpotScript.amount = 0d;
		this.potSide1Script.amount = 0d;
		this.potSide2Script.amount = 0d;
	}

	/// <summary>
	/// Sets the amount after the delay and makes the pot visible again if its alpha was lowered.
	/// </summary>
	private IEnumerator setMainPot(double amount, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
        this.potMainScript.amount = amount;
        if (this.potMain.GetComponent<CanvasGroup>().alpha < 1f)
            this.potMain.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void PayPotToWinner(GameMdl gm)
	{
		this.potMain.gameObject.SetActive(false);

		// The jackpot stays up unless the winner's pot amount is above zero.
		if (gm.gameResult.winnerPotAmount > 0)
			this.potJackpot.gameObject.SetActive(false);

		this.potSide1.gameObject.SetActive(false);
		this.potSide2.gameObject.SetActive(false);
	}

	public void UpdateInfo(GameMdl gm) {
        this.init();
        // A main pot still waiting from an earlier ante-over gives way to this newer state.
        StopAllCoroutines();

		this._gm = gm;

        if (gm.tableStatusPlaying)
        {
	        Dictionary<string,double> gmPots = gm.gamePots;
	        if (gmPots != null && gmPots.Count > 0 && gmPots[POT_MAIN] >= 0) {
                // Works on a copy, so removing the main entry below leaves gm.gamePots untouched.
                gmPots = this.CloneDictionaryGeneric(gm.gamePots);

                potMain.gameObject.SetActive(true);
	        	this.potMainScript.isMainPot = true;
                if (!gm.anteOver)
                {
                    this.potMain.GetComponent<CanvasGroup>().alpha = 1f;
                    this.potMainScript.amount = gmPots[POT_MAIN];
                }
                else {
                    // Hidden and zeroed so the amount appears only when setMainPot runs 0.8
                    // seconds later. If a newer update arrives first, StopAllCoroutines drops the
                    // pending reveal.
                    this.potMain.GetComponent<CanvasGroup>().alpha = 0f;
                    this.potMainScript.amount = 0f;
                    StartCoroutine(setMainPot(gmPots[POT_MAIN], 0.8f));
                }
	        	// Removing the main entry leaves only side pots for the loop below. If gamePots
	        	// holds main plus one other key, only potSide1 is shown.
	        	gmPots.Remove(POT_MAIN);
	        }

	        if (gm.jackpot > 0) {
				potJackpot.gameObject.SetActive(true);
	        	this.potJackpotScript.isMainPot = false;
	        	this.potJackpotScript.amount = gm.jackpot;
	        }

	        if (gmPots != null && gmPots.Count > 0) {
	        	int i = 0;
	        	// Entries after the second one in enumeration order are not shown.
	        	foreach (string k in gmPots.Keys) {
	        		if (i == 0) {
	        			potSide1.gameObject.SetActive(true);
	        			this.potSide1Script.isMainPot = false;
	        			this.potSide1Script.amount = gmPots[k];
	        		} else if (i == 1) {
	        			potSide2.gameObject.SetActive(true);
	        			this.potSide2Script.isMainPot = false;
	        			this.potSide2Script.amount = gmPots[k];
	        		}
	        		i++;
	        	}
	        }	
        }
	}
}
