/*
 * Controls the entry screen by switching between a connecting panel and the login form. The login
 * form appears once GameEventManager finishes the handshake, or at once if a connection already
 * exists. A disconnect shows the connecting panel again, and a successful login loads the lobby.
 * Awake first clears any leftover token, logs out of Facebook and restarts the connection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class Main : GameMonoBehaviour
{
    public GameObject connectObj;
    public GameObject loginFrmObj;

	// Use this for initialization
	void Start ()
    {
   
    }
    
    protected override void Awake () 
    {
        base.Awake();

        CheckLogout();
        GameEventManager.onConnectEvent += onConnectEventFn;
        GameEventManager.onDisconnectEvent += onDisconnectEvent;   

        connectObj.SetActive(true);
        loginFrmObj.SetActive(false);

        //Event Subscribe
        Login.onLoginSuccessEvent += onLoginEventFn;

        if( _gameEvntMgr.hasConnectionEstablished() ) {
            // If a connection already exists, the handler is called directly with an empty
            // response; it does not read its argument.
            onConnectEventFn(new ResponseCommand(string.Empty));
        }
    }

    void CheckLogout()
    {
        //check logout on main;
        if(Singleton<ServiceManager>.Instance.token != null)
        {
            // The token is cleared before startConn, so the next handshake does not trigger
            // ReconnectWithToken's automatic login.
            Singleton<ServiceManager>.Instance.token = null;

            if (FB.IsLoggedIn)
            {
                FB.LogOut();
            }

            Singleton<GameEventManager>.Instance.CloseConnection();
            Singleton<GameEventManager>.Instance.startConn();


        }
    }
    
    public override void Delete()
	{
		GameEventManager.onConnectEvent -= onConnectEventFn;
        GameEventManager.onDisconnectEvent -= onDisconnectEvent;
        Login.onLoginSuccessEvent -= onLoginEventFn;
	}
    
    protected void onConnectEventFn( ResponseCommand resp ) {
        //can show login form now
        connectObj.SetActive(false);
        loginFrmObj.SetActive(true);
    }

    protected void onDisconnectEvent() {
        // Only shows the connecting panel again; the login form is left as it is.
        connectObj.SetActive(true);
    }

    protected void onLoginEventFn()
    {
        if (loginFrmObj != null)
        {
            loginFrmObj.SetActive(false);
        }
        connectObj.SetActive(true);
        //change message to loading
        connectObj.transform.Find("GifBg").Find("ConnectingTxt").GetComponent<Text>().text = "Loading...";
        SceneManager.LoadScene(GameScenes.SCN_LOBBY);
    }

}
