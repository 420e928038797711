/*
 * Collects an optional email and a required message from two input fields, checks them, and sends
 * them through the ServiceManager singleton. A loader stays up until the reply comes back through
 * the static onSupportWebServiceEvent. Awake subscribes the handler and wires the button, and
 * Delete unsubscribes it. Validation errors and the send result all share one popup text.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ContactSupport :  GameMonoBehaviour
{
    //=================================================
    // IBOs
    public InputField EmailInput;
    public InputField ContentInput;
    public Button ContactSupportButton;
    public GameObject ContactSupportForm;
    public GameObject PopupMessage;
    public GameObject Loader;
    public Text PopupText;

    //=================================================
    
    protected override void Awake()
    {
        base.Awake();
        // A static event is used, so Delete must remove this handler, or the event keeps a
        // reference to this component.
        ServiceManager.onSupportWebServiceEvent += onSupportWerService;

        ContactSupportButton.onClick.AddListener(() => {
            ContactSupportMessage();
        });
    }
    private void Start()
    {
        init();
    }
    public void LoadContactSupport()
    {
        init();
    }
    private void init()
    {
        EmailInput.text = string.Empty;
        resetContent();
    }
    public void resetContent(){
        ContentInput.text = string.Empty;
    }
    
    private void ContactSupportMessage(){

        var email = EmailInput.text;
        var content = ContentInput.text;

        // The email is optional: an empty address skips the check below, but a non-empty one must
        // match this pattern (case-insensitive), which is anchored to the whole string by \A and
        // \Z.
        var valid = System.Text.RegularExpressions.Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        if(!string.IsNullOrEmpty(email) && !valid){
            PopupText.text = "<b><color=red> Invalid email format </color></b>";
            PopupMessage.SetActive(true);
            return;
        }
        
        if(string.IsNullOrEmpty(content)){
            
            PopupText.text = "<b><color=red>Message is required</color></b>";
            PopupMessage.SetActive(true);
            
            return;
        }
        
        // The loader is hidden only by onSupportWerService, so it stays visible until the service
        // reports a result; the platform name and app version are sent with the request.
        Loader.SetActive(true);
        Singleton<ServiceManager>.Instance.ContactSupport(email, content, Application.platform.ToString(), Application.version);


    }

    public void ClosePopupMessage(){
        PopupMessage.SetActive(false);
    }
    /// <summary>
    /// Success clears only the message (the email stays), hides the form and confirms; failure
    /// keeps the form and its text so the user can resend.
    /// </summary>
    public void onSupportWerService(bool result){
        
        Loader.SetActive(false);
        if(result){
            resetContent();
            ContactSupportForm.SetActive(false);
            PopupText.text = "<b><color=black>Message sent</color></b>";
            PopupMessage.SetActive(true);
        }else{
            PopupText.text = "<b><color=red>Connection error</color></b>";
            PopupMessage.SetActive(true);
        }
    }

    public override void Delete()
    {
        ServiceManager.onSupportWebServiceEvent -= onSupportWerService;
    }
}
