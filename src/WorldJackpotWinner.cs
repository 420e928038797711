/*
 * Pops up a world jackpot winner announcement when GameEventManager raises its winner event. Awake
 * subscribes the handler and Delete unsubscribes it. Start hides the canvas and resets the texts.
 * The handler fills in the name and formatted amount, then animates the container in.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldJackpotWinner : GameMonoBehaviour
{
    public Canvas WorldJackpotCanva;
    public GameObject WorldJackpotContainer;
    public Text Winner;
    public Text JackpotAmount;

    //==========================================================

    protected override void Awake()
    {
        base.Awake();

        GameEventManager.onMegajackpotWinnerResponseEvent += onWorldJackpotWinnerEvent;
    }
    public override void Delete()
    {
        base.Delete();
        GameEventManager.onMegajackpotWinnerResponseEvent -= onWorldJackpotWinnerEvent;
    }
    private void Start()
    {
        init();
    }
    public void init()
    {
        WorldJackpotCanva.gameObject.SetActive(false);
        // ScaleFrom animates from the given scale to the current one, so the scale is restored to
        // 1 here so that a later pop-in ends at full size.
        WorldJackpotContainer.transform.localScale = new Vector3(1f, 1f, 1f);
        Winner.text = string.Empty;
        JackpotAmount.text = toCurrencyFormat(0d);
    }
    public void onWorldJackpotWinnerEvent(MegaJackpotWinner MJPWinner)
    {
        // Events without a positive amount or a non-empty winner name are ignored and leave the
        // canvas unchanged.
        if (MJPWinner != null && MJPWinner.amount > 0 && MJPWinner.winner != null && MJPWinner.winner != string.Empty)
        {
            WorldJackpotCanva.gameObject.SetActive(true);
            JackpotAmount.text = toCurrencyFormat(MJPWinner.amount);
            Winner.text = MJPWinner.winner;
            // The container grows from zero width and height to its current scale over 0.5 s.
            iTween.ScaleFrom(WorldJackpotContainer.transform.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "scale", new Vector3(0f, 0f, 1f), "easetype", iTween.EaseType.easeInOutElastic));
        }
    }
}
