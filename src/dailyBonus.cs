/*
 * Shows the daily bonus panel at start when the account profile reports a bonus. init hides and
 * clears the panel. checkDailyBonus then fills in the current and next bonus amounts and the
 * count, and slides the panel in.
 */
using UnityEngine;
using UnityEngine.UI;



public class dailyBonus : GameMonoBehaviour
{   
    public Text dailyBonusTxt;
    public Text nextBonusTxt;
    public Text cntBonusTxt;
    public GameObject dailyBonusContainer;

    //==================================================================

    private void Start()
    {
        init();


        if (_accProfile != null && _accProfile)
        {
            checkDailyBonus();
        }
    }
    private void init()
    {
        dailyBonusContainer.SetActive(false);
        dailyBonusTxt.text = string.Empty;
        nextBonusTxt.text = string.Empty;
        cntBonusTxt.text = string.Empty;
    }
    private void checkDailyBonus()
    {   
        if (_accProfile != null && _accProfile.dailyBonus != null && _accProfile.dailyBonus.hasBonus)
        {              
            dailyBonusContainer.SetActive(true);          
            dailyBonusTxt.text = toCurrencyFormat(_accProfile.dailyBonus.dailyBonus);
            nextBonusTxt.text = toCurrencyFormat(_accProfile.dailyBonus.nextBonus);
            // The count is shown with group separators and no decimals, so 1500 becomes "1,500"
            // under an en-US culture.
            cntBonusTxt.text = string.Format("{0:N0}", _accProfile.dailyBonus.maxCount);

            // MoveFrom starts the panel at local y 450 and eases it back to its placed position.
            iTween.MoveFrom(dailyBonusContainer.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "y", 450, "easetype", iTween.EaseType.easeOutBack));


        }
    }  
}
