/*
 * Runs the login form. A username/password or Facebook sign-in first goes through ServiceManager's
 * web service; on success, the token is sent to the game server as CMD_LOGIN through
 * GameEventManager. The server's reply comes back through onLoginResponse, which either sends
 * analytics and raises onLoginSuccessEvent or resets the form with an error text. The remember
 * toggle keeps the username in PlayerPrefs, and Start prefills the form from it. Subscriptions
 * made in Awake are removed in Delete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Facebook.Unity;
using System.Collections.Generic;

public class Login : GameMonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys for the remembered login.
	/// </summary>
	public static string BAT_USR = "BAT_USR";
	public static string BAT_PWD = "BAT_PWD";
	// Input Fields
	public InputField usernameInput;
	public InputField passwordInput;
	// Buttons
	public Button loginBtn;
	public Button loginFBButton;
	public Button signupBtn;
	public Button signupCloseBtn;
	// Containers
	public GameObject loginResponseContainer;
	public GameObject signupContainer;
	// TXT Fields
	public Text loginResponseTxt;
	//Toggle remember
	public Toggle toogleRemember;
	public delegate void loginSuccessEvent();
	public static event loginSuccessEvent onLoginSuccessEvent;

	private string _usernameInputTxt = string.Empty;
    private string loginMode = GameAnalytics.VALUE_LOGIN_DEFAULT;

    public static int RULE_USERNAME_MAX_LEN = 15;
    public static int RULE_PASSWORD_MAX_LEN = 50;
    public static int RULE_EMAIL_MAX_LEN = 150;

    // Use this for initialization
    protected override void Awake ()
    {
        base.Awake ();

		//Event Subscribe
		GameEventManager.onLoginResponseEvent += onLoginResponse;
		// Web-service results and Facebook logins arrive through ServiceManager's static events;
		// only the game server's answer comes through GameEventManager.
		ServiceManager.onLoginWebServiceEvent += onLoginWebServiceResponse;
		ServiceManager.onfbloginSuccessEvent += onfbloginSuccess;

		// The signup panel starts hidden; the signup button shows it and the close button hides
		// it.
		signupContainer.SetActive (false);

        loginBtn.onClick.AddListener( ()=>{
            onLoginClick();
        });

        signupBtn.onClick.AddListener( ()=>{
            onSignupClick();
        });

        loginFBButton.onClick.AddListener( ()=>{
            LoginToFacebook();
        });

        signupCloseBtn.onClick.AddListener( ()=>{
            signupContainer.SetActive(false);
        });

		// The Facebook SDK is only initialised once; later instances skip the call.
		if(!FB.IsInitialized) {
			FB.Init(InitCallback, null);
		}
    }

    private void InitCallback () {
        Debug.Log("on initCallback");
    }
	
    void Start ()
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();
        // The form is scaled to 1.125 and raised 60 units.
        rt.localScale = new Vector3(1.125f, 1.125f, 1f);
        rt.localPosition = new Vector3(0f, 60f, 0f);
        usernameInput.text = string.Empty;
        passwordInput.text = string.Empty;
        reset();
        // The toggle is set off before LoadUserAuth, so it ends up on only when a username is
        // stored.
        toogleRemember.isOn = false;

        LoadUserAuth();

        //set max len for username
        usernameInput.characterLimit = RULE_USERNAME_MAX_LEN;
        passwordInput.characterLimit = RULE_PASSWORD_MAX_LEN;
    }
    private void LoadUserAuth()
    {
        try
        {
			
			string usr = PlayerPrefs.GetString (BAT_USR);
			string pwd = PlayerPrefs.GetString (BAT_PWD);

			// Without a stored username, the form stays empty and the toggle stays off, even if a
			// password entry exists.
			if( string.IsNullOrEmpty(usr)) {
				return;
			}

			toogleRemember.isOn = true;
			usernameInput.text = usr;
            passwordInput.text = pwd;
        }
        catch( System.Exception err )
        {
            Debug.LogError("Load Auth Remember: "+ err.Message);
        }
    }
    private void SetAuthRemember()
    {
        try
        {
			// Called only after the web service reports success, so a failed login leaves the
			// remembered data unchanged.
			if( toogleRemember.isOn ) {
				PlayerPrefs.SetString(BAT_USR, usernameInput.text);
				// Only the username is remembered; the password is not kept on the device.
				PlayerPrefs.DeleteKey(BAT_PWD);
            	PlayerPrefs.Save();
			}
			else {
				PlayerPrefs.DeleteKey (BAT_USR);
				PlayerPrefs.DeleteKey (BAT_PWD);
				PlayerPrefs.Save ();
			}
        }
        catch( System.Exception err )
        {
			Debug.LogError("Set Auth Remember: "+ err.Message);
        }
    }

	private void reset() {
		passwordInput.text = string.Empty;
		// Re-enables the button that onLoginClick disables, which is why every failure path calls
		// reset.
		loginBtn.enabled = true;
		setResponseMessage(string.Empty);
		loginResponseContainer.SetActive(false);
    }
    
	private void onLoginClick() {
		// Both fields are trimmed, so input made only of spaces counts as empty. "..." is shown
		// first and replaced when the input is rejected.
		string usr = usernameInput.text.Trim ();
		string pwd = passwordInput.text.Trim ();
		bool allowLogin = false;

		if (usr != string.Empty && pwd != string.Empty) {
			allowLogin = true;
		}
        
		setResponseMessage( "..." );

		if (allowLogin) {
			// The username is kept for SendLoginToServer, which runs after the asynchronous web
			// reply. The button stays disabled until reset, which blocks repeat submissions.
			_usernameInputTxt = usr;
			loginBtn.enabled = false;
			Singleton<ServiceManager>.Instance.Login(usr, pwd);

		} else {
			setResponseMessage( "Username/Password empty :(" );
		}
	}

    private void onSignupClick() {
        signupContainer.SetActive(true);
    }

	public override void Delete()
	{
		// Static event handlers are removed here; until Delete runs, they stay subscribed.
		GameEventManager.onLoginResponseEvent -= onLoginResponse;
        ServiceManager.onLoginWebServiceEvent -= onLoginWebServiceResponse;
		ServiceManager.onfbloginSuccessEvent -= onfbloginSuccess;

        loginBtn.onClick.RemoveAllListeners();
        signupBtn.onClick.RemoveAllListeners();
        loginFBButton.onClick.RemoveAllListeners();
	}
  
    protected void onLoginWebServiceResponse(bool successResponse) {
        Debug.Log("AfterWebService Login ="+ successResponse);
		if( successResponse ) {
            SetAuthRemember();
			setResponseMessage( "Login Success!!!" );
			// The token from the web login goes to the game server together with the typed
			// username.
			SendLoginToServer(Singleton<ServiceManager>.Instance.token, _usernameInputTxt);
		} 
		else {
			reset();
			setResponseMessage( "Oops (┛◉Д◉)┛彡┻━┻, Login process failed >:(" );
		}
    }

	/*
	 * FACEBOOK LOGIN AND CALLBACK
	 * also send the login details of  the user to the server
	 */
	public void LoginToFacebook() {
		if(FB.IsLoggedIn) {
			// Any existing Facebook session is logged out first, so every press performs a new
			// login.
			FB.LogOut();
		}

		List<string> permissions = new List<string>();
		permissions.Add("public_profile");

		FB.LogInWithReadPermissions(permissions, LoginToFBCallback);
	}

	private void LoginToFBCallback(ILoginResult result) {
		if(result.Error == null) {
			Debug.Log("logged in to fb");
			// On success, the access token goes to ServiceManager.LoginFB; its result comes back
			// through onfbloginSuccess.
			Singleton<ServiceManager>.Instance.LoginFB (result.AccessToken.TokenString);
		}
		else {
			Debug.Log("Login to fb error : " + result.Error);
		}
	}

	private void SendLoginToServer(string AccessToken, string name) {
        
        //Set global profile user
		_accProfile.username =  name.Trim().ToLower();
        _analyticService.setLoggedUsername(name.Trim().ToLower());


		SendCommand cmdSend = new SendCommand ();
		cmdSend.commandProperty = ConstantUtils.CMD_LOGIN;
		cmdSend.osid = "1";
        // The token is stored in ServiceManager before sending, where ReconnectWithToken and
        // CheckPendingPurchases read it.
        Singleton<ServiceManager>.Instance.token = AccessToken;
		cmdSend.ostoken = AccessToken;
		_gameEvntMgr.SendClientCommand (cmdSend);
	}

	protected void onfbloginSuccess(string AccessToken, string name) {
        // Switches the analytics login mode to Facebook.
        loginMode = GameAnalytics.VALUE_LOGIN_FACEBOOK;
		setResponseMessage ("Logged in to FACEBOOK !!!");
		SendLoginToServer (AccessToken, name);
	}

	protected void onLoginResponse( ResponseCommand resp ) {
        int respCode = resp.commandRst;
        switch(respCode) {
            case ConstantUtils.CMDRST_OK:  
                setResponseMessage("Login Success!!!");
                _analyticService.initRequest();
                _analyticService.Add(GameAnalytics.PARAM_LOGIN, loginMode);
                // The balance is current here because GameEventManager applies the login response
                // to AccountProfile before raising this event.
                _analyticService.setBalance(_accProfile.balance);
                _analyticService.sendRequest(GameAnalytics.ACTION_LOGIN);

                if(onLoginSuccessEvent != null)
                {
                    onLoginSuccessEvent();
                }
                break;
            case ConstantUtils.CMDRST_FAILED: 
                reset();
                setResponseMessage("Oops (┛◉Д◉)┛彡┻━┻, Login process failed >:(");
                break;
            case ConstantUtils.CMDRST_LOGIN_ACCOUNT_NONEXIST_OR_INVALID_POSSWORD: 
                reset();
                setResponseMessage("Invalid account credentials");
                break;
            default:
                reset();
                // Unknown result codes are shown as their raw number.
                setResponseMessage("ERROR "+ respCode);
                break;
        }
	}

	protected void setResponseMessage(string msg) {
        
        // Text that is empty after trimming hides the box, but the text field is still set.
        if( msg.Trim() != string.Empty  ) {
            if( loginResponseContainer != null ) {
			    loginResponseContainer.SetActive(true);
            }
		}
		else {
            if( loginResponseContainer != null ) {
			    loginResponseContainer.SetActive(false);
            }
		}
		
		loginResponseTxt.text = msg;
	}
	
}
