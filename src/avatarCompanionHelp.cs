/*
 * Shows the local player's avatar with one coloured hint line that reacts to each game update: own
 * turn, the end of the ante, the result, or lack of credits. UpdateInfo clears the text, loads the
 * avatar only when its id changes, dims the image, then picks at most one hint by priority.
 * SetHint restores the full avatar colour and sets the text colour by hint type. Watchers get the
 * container hidden, and timesUpSoonAlert can replace the hint between updates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class avatarCompanionHelp : GameMonoBehaviour {

	private const int TYPE_DEFAULT = 0;
	private const int TYPE_RED = 1;
	private const int TYPE_WARNING = 2;
	private const int TYPE_GREY = 3;

	public GameObject avatarCompanionContainer;
	public Image avatarCompanionImg;
	public Text hintTxt;

	List<string> winPhraseList;

	/// <summary>
	/// Starts at -1, so the first update loads the avatar unless the player's id is also -1.
	/// </summary>
	private int currentAvatarId = -1;
	private string currentHint = string.Empty;

	private Color defaultAvatarColor;
	private Color defaultHintColor;
	private Color redHintColor;
	private Color warningHintColor;
    private Color greyHintColor;

	System.Random rnd;


	protected override void Awake() {
		base.Awake();
		init();
	}

	private void init() {
		rnd = new System.Random();

		hintTxt.text = string.Empty;
		initCompanion();

		avatarCompanionImg.preserveAspect = true;

		defaultAvatarColor = avatarCompanionImg.color;
		defaultHintColor = hintTxt.GetComponent<Text>().color;

		//red: #CC0000FF
        redHintColor = new Color32 (204, 0, 0, 255);

		//Yellow: #FF9900FF
        warningHintColor = new Color32 (255, 153, 0, 255);

		//Grey: #969696FF
        greyHintColor = new Color32 (150, 150, 150, 255);
		

		winPhraseList = new List<string>();
		winPhraseList.Add("piece of cake");
		winPhraseList.Add("congratulation");
		winPhraseList.Add("way to go!!!");
	}

	public void initCompanion() {
		avatarCompanionImg.sprite = null;
		avatarCompanionContainer.SetActive(false);
		avatarCompanionImg.gameObject.SetActive(false);
	}

	public void UpdateInfo(GameMdl gm) {
		// reset text data
		hintTxt.text = string.Empty;

		if (!gm.watcher) {
			avatarCompanionContainer.SetActive(true);

			// The sprite is reloaded only when the avatar id changes, not on every update.
			if (!currentAvatarId.Equals(gm.MyPlayerInstance.avatarId)) {
				avatarCompanionImg.gameObject.SetActive(true);
				_avatarCompanion.setAvatarCompanion(avatarCompanionImg, gm.MyPlayerInstance.avatarId, 1);
				currentAvatarId = gm.MyPlayerInstance.avatarId;
			}


			Color ac = avatarCompanionImg.color;
			// The avatar is dimmed to 20% opacity on every update. Only SetHint restores it, so
			// when no hint applies the avatar stays dimmed.
			ac.a = 0.2f;
			avatarCompanionImg.color = ac;

			// Priority runs own turn first, then the end of the ante, then a declared result, then
			// lack of credits. The first true case is the only hint shown.
			if (gm.nextMovePos.Equals(gm.MyPlayerInstance.position)) {
				if (gm.nextMoveType.Equals(actions.SET_FIGHT)) {
					SetHint("Are you up to the challenge?", TYPE_WARNING,true);
				}else {
					SetHint("Your turn", TYPE_WARNING, true);
				}


			} else if (gm.anteOver) {
				SetHint("All right! All right!\n let's battle", TYPE_DEFAULT, true);
			} else if (gm.gameResult != null && gm.gameResult.declared) {
				currentHint = string.Empty;
				if (gm.gameResult.winnerPosition.Equals(gm.MyPlayerInstance.position)) {
                    if (!gm.gameResult.winByTongits)
                    {
                        string hint = GetWinPhrase();
                        SetHint(hint, TYPE_DEFAULT, true);
                    }
                    else
                    {
                        SetHint("Great Scott!! tongits, sweet!", TYPE_DEFAULT, true);
                    }
				} else {
					SetHint("Next battle\nwill be ours.", TYPE_GREY,true);
				}
			} else if (gm.MyPlayerInstance.isBroke) {
				SetHint("You dont have enough credits\nto continue this battle",TYPE_RED,true);
			} else {
				currentHint = string.Empty;
			}
		} else {
			avatarCompanionContainer.SetActive(false);
		}
	}

	private string GetWinPhrase() {
		// Next has an exclusive upper bound, so with three phrases the index is 0, 1 or 2.
		int index = rnd.Next(0,winPhraseList.Count);

		return winPhraseList[index];
	}

    public void timesUpSoonAlert()
    {
        // Stays in red until the next UpdateInfo clears the text.
        SetHint("Hurry up!!!", TYPE_RED, true);
    }


	private void SetHint(string hint, int type = TYPE_DEFAULT, bool animate = true) {
		// Undoes the 0.2 opacity from UpdateInfo, so any shown hint brings the avatar back to full
		// colour.
		avatarCompanionImg.GetComponent<Image>().color = defaultAvatarColor;

		switch (type) {
			case TYPE_WARNING:
			hintTxt.GetComponent<Text>().color = warningHintColor;
			break;
            case TYPE_GREY:
            hintTxt.GetComponent<Text>().color = greyHintColor;
            break;
			case TYPE_RED:
			hintTxt.GetComponent<Text>().color = redHintColor;
			break;
			default:
			hintTxt.GetComponent<Text>().color = defaultHintColor;
			break;
		}
        if (animate && !currentHint.Equals(hint)) {
			hintTxt.text = hint;
		}  else {
			hintTxt.text = hint;
		}

		// Remembered so later calls can compare against the hint last shown.
		currentHint = hint;
	}

	private IEnumerator SetHintCR(string hint) {
		if (hint != string.Empty && hint.Length > 0)  {
			float delay = 0.005f;
			int index = 0;
			while(!hintTxt.text.Equals(hint) && index <= hint.Length)
			{
				hintTxt.text = hint.Substring(0,index++);

				yield return new WaitForSeconds(delay);
			}
		} 

		yield return null;
	}

}
