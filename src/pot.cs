/*
 * Shows a pot's amount as currency text and switches its icon between the main pot and the side
 * pot. Awake starts with the side icon showing, and isMainPot hides both icons and then shows
 * exactly one.
 */
using UnityEngine;
using UnityEngine.UI;

public class pot : GameMonoBehaviour {
    public Text amtTxt;
    public GameObject mainPotImg;
    public GameObject sidePotImg;
    public bool _isMainPot;

    protected override void Awake() {
        base.Awake();
        mainPotImg.gameObject.SetActive(false);
        sidePotImg.gameObject.SetActive(true);
    }
    public double amount {
        set {
            // Write-only: the amount is only turned into text, not stored.
            amtTxt.text = toCurrencyFormat(value);
        }
    }

    public bool isMainPot {
        set {
            _isMainPot = value;
            mainPotImg.gameObject.SetActive(false);
            sidePotImg.gameObject.SetActive(false);
            if (_isMainPot) {
                mainPotImg.gameObject.SetActive(true);
            } else {
                sidePotImg.gameObject.SetActive(true);
            }
        }
    }
}
