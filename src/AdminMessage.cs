/*
 * Shows an admin message box when GameEventManager raises an admin response and hides it on the
 * close event. The handlers are added in Awake and removed in Delete, which the base class calls
 * from OnDestroy. init resets the box to hidden, full scale and empty text with sorting order
 * 1000, so it draws above canvases with lower orders.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdminMessage : GameMonoBehaviour
{
    public Canvas AdminMsgBox;
    public GameObject AdminContainer;
    public Text MsgTxt;

    protected override void Awake()
    {
        base.Awake();
        GameEventManager.onAdminResponseEvent += new GameEventManager.adminEvent (onAdminMessageEvent);
        GameEventManager.onCloseAdminResponseEvent += new GameEventManager.adminCloseEvent (onCloseAdminMessageEvent);
    }

    public override void Delete()
    {
        base.Delete();
        GameEventManager.onAdminResponseEvent -= onAdminMessageEvent;
        GameEventManager.onCloseAdminResponseEvent -= onCloseAdminMessageEvent;
    }

    // Use this for initialization
    void Start()
    {
        init();
    }

    public void init()
    {
        AdminMsgBox.gameObject.SetActive (false);
        AdminContainer.transform.localScale = new Vector3 (1, 1, 1);
        MsgTxt.text = string.Empty;
        AdminMsgBox.sortingOrder = 1000;
    }

    public void onAdminMessageEvent(GameMessage message)
    {
        // A null message or null text is ignored and the box stays as it was.
        if (message != null && message.message != null) {

            MsgTxt.text = message.message;
            AdminMsgBox.gameObject.SetActive (true);
            // Grows the container from zero scale back to the (1,1,1) that init set.
            iTween.ScaleFrom(AdminContainer.transform.gameObject, iTween.Hash("time",0.5f,"islocal",true,"scale",new Vector3(0,0,1),"easetype",iTween.EaseType.easeInOutElastic));
        } 
    }

    public void onCloseAdminMessageEvent()
    {
        init ();
    }
}
