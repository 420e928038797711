
/*
 * Shows one seat at the card table: the name, balance, cards left, profile photo or avatar, a
 * highlight frame for the local player, a broke or timeout badge and a per-turn countdown. init
 * clears the seat and runs from Awake. It must run before showStatus, because init looks up the
 * shared status background that showStatus uses. UpdateInfo copies a player model into the widgets
 * and keeps it for remainCards and checkConnects. playerTurn starts or stops the onTick coroutine,
 * which counts down once a second, fires the callbacks and sounds only on the local player's seat,
 * and shows the timeout badge when the count passes zero.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PlayerInfo : GameMonoBehaviour {

	/// <summary>
	/// Seat index meaning the local user only watches; Players compares its stored position against
	/// it.
	/// </summary>
	public const int WATCHER_POS = -1;

	public Text playerNameTxt;
	public Text playerBalanceTxt;

	public Image profileImg;
	public RawImage profileFrame;
	public GameObject avatarPicContainer;
	public GameObject cardRemainContainer;
	public Image avatarImg;
	public Text cardsRemainTxt;
    bool _isHitter;

    // Timer
    public GameObject timerContainer;
	public Text timerTxt;
	/// <summary>
	/// Seconds left in the current turn. onTick decrements it and stops once it drops below zero.
	/// </summary>
	private int timerCountdown;

	// Player Status
	public GameObject brokeObj;
    public GameObject timeoutObj;

    private const int STATUS_PLAYING = 0;
    private const int STATUS_BROKE = 1;
    private const int STATUS_TIMEOUT = 2;

	/// <summary>
	/// Shared backdrop for the broke and timeout badges. init finds it as the child named bg of the
	/// broke badge's parent.
	/// </summary>
	private GameObject statusBG;

	/// <summary>
	/// Called on each tick with the seconds left, and only on the local player's seat.
	/// </summary>
	public UnityAction<int> _timerCallback;
	public UnityAction _timesUpCallback;
	public UnityAction _timesAlertCallback;

	// occupied player
	private bool myPlayPosition = false;
	/// <summary>
	/// Last model given to UpdateInfo. While it is null, remainCards returns 0 and checkConnects
	/// does nothing.
	/// </summary>
	private GamePlayerMdl _gmplyr;

	public string currentProfilePicUrl { get; private set; }
	/// <summary>
	/// Holds -1 until an avatar is set, so any positive id differs from it on the first call.
	/// </summary>
	private int currentAvatarId = -1;
	private Image currentAvatarImg;
	public playerHitAnim _playerHitAnim;

	protected override void Awake() {
		base.Awake();

		// initialized must be true before init runs, or init returns at once.
		this.initialized = true;

		this.init();
	}

	private void Start()
	{
        setDisplayMode();
	}

	bool initialized = false;

	public void init() {
		if (!this.initialized) return;

		timerCountdown = Players.TIMER_START_COUNTDOWN;
		timerTxt.text = string.Empty;
		timerContainer.SetActive(false);
		statusBG = brokeObj.transform.parent.Find("bg").gameObject;
		showStatus(STATUS_PLAYING);
		currentProfilePicUrl = string.Empty;
		avatarPicContainer.SetActive(false);

		// Clears the once-only flag and hides the frame. highlightFrame(false) does nothing by
		// itself, so this is where the frame is turned off.
		highlightFrameDone = false;
		profileFrame.gameObject.SetActive(false);
		highlightFrame(false);

		playerNameTxt.text = string.Empty;
		playerBalanceTxt.text = string.Empty;
	}
	bool highlightFrameDone = false;
	/// <summary>
	/// Turns the frame on the first time true arrives after init. Later calls, and any call with
	/// false, leave it as it is.
	/// </summary>
	private void highlightFrame(bool highlight)
	{
		if (highlight && !highlightFrameDone) {
			profileFrame.gameObject.SetActive(true);
			highlightFrameDone = true;
		}
	}

	/// <summary>
	/// Hides every badge first, so only the one for type is left showing. STATUS_PLAYING falls to
	/// the default case and shows none.
	/// </summary>
	private void showStatus(int type) {
        timeoutObj.SetActive(false);
        brokeObj.SetActive(false);
        statusBG.SetActive(false);
		
		switch (type) {
		case STATUS_BROKE:
            brokeObj.SetActive(true);
            statusBG.SetActive(true);
			break;
		
		case STATUS_TIMEOUT:
            timeoutObj.SetActive(true);
            statusBG.SetActive(true);
			break;
		default:
			break;
		}
	}

	public bool isMyPlayPosition {
		get {
			return this.myPlayPosition;
		}
	}

	/// <summary>
	/// Plays the hit animation once if any card key in connectsDict is found in this player's hand.
	/// It does nothing when no model or no hand has been set.
	/// </summary>
	public void checkConnects(Dictionary<string, CardMdl> connectsDict)
	{
        if (_gmplyr != null) 
		{
            if (_gmplyr.tongits_hand != null) {
                var isFound = false;
                foreach (string key in connectsDict.Keys) {
                    var c = _gmplyr.tongits_hand.findCardStr(key);
                    if (c) {
                        isFound = true;
                        break;
                    }
                }
				
                if (isFound) {

                    _playerHitAnim.hit();
                    
                }

            }
		}
	}

	public void UpdateInfo (GamePlayerMdl gmplyr, bool myPos) {
		this.myPlayPosition = myPos;

		if (myPos)
			highlightFrame(true);

		_gmplyr = gmplyr;

		// Resets the status to playing before isBroke is checked, so a player who is no longer
		// broke loses the badge.
		showStatus(STATUS_PLAYING);

		playerName = gmplyr.playerName;
		playerBalance = gmplyr.worth;
		// Zero or fewer cards shows as --.
		cardsRemainTxt.text = gmplyr.remainCards > 0 ? gmplyr.remainCards.ToString () : "--";

		if (gmplyr.isBroke) {
			showStatus(STATUS_BROKE);
		}

		// With a photo URL, the photo goes in profileImg and the avatar goes in the small
		// avatarImg. Without one, the avatar takes profileImg instead. The photo is reloaded only
		// when the URL changes.
		if (gmplyr.profilePicUrl != null && gmplyr.profilePicUrl != string.Empty) {
			if (!currentProfilePicUrl.Equals(gmplyr.profilePicUrl)) {
				this._resourceHandler.loadPlayerPicture(gmplyr.playerName, gmplyr.profilePicUrl, profileImg);
				currentProfilePicUrl = gmplyr.profilePicUrl;
			}

			if (gmplyr.avatarId > 0) {
				if (!avatarPicContainer.activeSelf)
					avatarPicContainer.SetActive(true);

				setAvatarCompanion(gmplyr.avatarId, avatarImg);
			}
		} else {
			if (gmplyr.avatarId > 0)
				setAvatarCompanion(gmplyr.avatarId, profileImg);
		}
	}

	private void setAvatarCompanion(int avatarId, Image img) {
		if (avatarId > 0) {
			// Skips the avatar call only when the id and the target image are as last time.
			if (!currentAvatarId.Equals(avatarId) || currentAvatarImg != img) {
				this.currentAvatarId = avatarId;
				this.currentAvatarImg = img;
				this._avatarCompanion.setAvatarProfile(img, avatarId, 1);
			}
		}
	}

	public string playerName {
		set {
			this.playerNameTxt.text = value;
		}
	}

	public double playerBalance {
		set {
			this.playerBalanceTxt.text = toCurrencyFormat(value);
		}
	}

	public int remainCards {
		get {
			return this._gmplyr != null ? _gmplyr.remainCards : 0;
		}
	}

	public Sprite avatarProfilePic {
		get {
			return this.profileImg.sprite;
		}
	}

	/// <summary>
	/// elapsedtime is the number of seconds already used in this turn. With 10 elapsed, the count
	/// starts at 35 - 10 = 25. With 40 elapsed it starts at -5, so onTick skips its loop and times
	/// out at once.
	/// </summary>
	public void playerTurn(bool myturn, int elapsedtime) {
		// A countdown still running from an earlier turn stops here.
		StopCoroutine("onTick");
		if (myturn) {
			timerCountdown = Players.TIMER_START_COUNTDOWN;
			timerContainer.SetActive(true);

			if (elapsedtime > 0) {
				timerCountdown -= elapsedtime;
			}

            // Started by name, so the next call stops it.
            StartCoroutine("onTick");

			iTween.ScaleFrom(timerContainer, iTween.Hash("time", 0.5f, "islocal", true, "x", 1.5f, "y", 0.1f));

		} else {
			timerContainer.SetActive(false);
			timerTxt.text = string.Empty;
		}
	}

	/// <summary>
	/// Each pass shows the current value and then decrements it. Starting from 25, it shows 25 down
	/// to 0 over 26 passes a second apart, leaves the loop at -1, hides the timer and shows the
	/// timeout badge.
	/// </summary>
	private IEnumerator onTick() {
		while (timerCountdown >= 0) {
			timerContainer.transform.localScale = Vector3.one;

			if (this.myPlayPosition) {
				if (_timerCallback != null)
				{
					this._timerCallback(this.timerCountdown);
				}

				// Alerts fire at 15 and 3 and the hurry sound plays at 8. The beeps from 5 down to
				// 0 are separate, so at 3 the alert and a beep both fire.
				if (timerCountdown.Equals(15) || timerCountdown.Equals(3)) {
					if (_timesAlertCallback != null)
						this._timesAlertCallback();
				} else if (timerCountdown.Equals(8)) {
					this._gameSndMgr.PlayFx(GameSoundManager.FX_HURRY, 0f);
				}

				if (timerCountdown <= 5 && timerCountdown >= 0) {
					this._gameSndMgr.PlayFx(GameSoundManager.FX_BEEP, 0f);
				}
			}

			// Post-decrement: the text shows the value before it drops by one.
			this.timeRemains = this.timerCountdown--;

			yield return new WaitForSeconds(1f);
		}

		if (timerCountdown < 0) {
            timeRemains = -1;
            timerContainer.SetActive(false);
			if (this.myPlayPosition) {
				this._gameSndMgr.PlayFx(GameSoundManager.FX_TIMES_OUT, 0f);
				if (_timesUpCallback != null)
					this._timesUpCallback();
			}

			showStatus(STATUS_TIMEOUT);
		}
	}

	private int timeRemains {
		set {
			if (value >= 0) {
				timerTxt.text = value.ToString ();
			} else {
				timerTxt.text = string.Empty;
			}
		}
	}

	public override void Delete ()
	{
		base.Delete ();
	}

	private int _displayMode		= 1;

	/// <summary>
	/// Setting it applies the layout at once. Start applies the stored mode again.
	/// </summary>
	public int displayMode {
		set {
			this._displayMode = value;
			this.setDisplayMode();
		}
	}

	private void setDisplayMode()
	{
		// Mode 2 moves the avatar container to the right of this seat and the cards-left container
		// to its left, as world offsets. Other modes leave both where they are.
		if (this._displayMode == 2) {
            if (avatarPicContainer != null) {
				this.avatarPicContainer.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x + 79.5f, this.gameObject.transform.position.y - 3.1f, 0f);
            }
            if (this.cardRemainContainer != null)
            {
				this.cardRemainContainer.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x - 88.8f, this.gameObject.transform.position.y - 4f, 0f);
            }

		}
	}
}
