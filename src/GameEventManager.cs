/*
 * Owns the TCP link to the game server. Start opens the socket, and Update drains the received
 * strings each frame; every string is parsed into a ResponseCommand and forwarded to static events
 * that scene scripts subscribe to. Outgoing commands pass through SendClientCommand, which stamps
 * the session id taken from the latest response, optionally encrypts the text and writes it to the
 * socket. The handshake runs CMD_CONNECT, then CMD_SET_CLIENT_TYPE, then a token login when a
 * token is held. A coroutine started in Awake ticks every 10 seconds to send heartbeats and retry
 * pending purchase validation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEventManager : Singleton<GameEventManager>
{
	public delegate void dispatchMessageEvent( string response );
	public delegate void connectEvent( ResponseCommand resp );
	public delegate void connectInterruptedEvent();
	public delegate void loginResponseEvent( ResponseCommand resp );
	public delegate void signupResponseEvent( ResponseCommand resp );
	public delegate void megajackpotResponseEvent( ResponseCommand resp );
	public delegate void megajackpotWinnerResponseEvent( MegaJackpotWinner resp );
	public delegate void gameListEvent( ResponseCommand resp );
	public delegate void tableEvent( ResponseCommand resp );
	public delegate void tableLogEvent( int tableId, string serverMsg, bool isServerMsg );
	public delegate void adminEvent( GameMessage message );
    public delegate void adminCloseEvent();
	
	/// <summary>
	/// The events are static, so subscribers attach without a reference to this instance; handlers
	/// stay attached until they are removed with -=, which the scene scripts do in their Delete
	/// methods.
	/// </summary>
	public static event connectEvent onConnectEvent;
	public static event loginResponseEvent onLoginResponseEvent;
	public static event signupResponseEvent onSignupResponseEvent;
    public static event megajackpotResponseEvent onMegajackpotResponseEvent;
    public static event megajackpotWinnerResponseEvent onMegajackpotWinnerResponseEvent;
	public static event gameListEvent onGameListEvent;
	public static event tableEvent onTableRespEvent;
	public static event tableLogEvent onTableLogRespEvent;
	public static event adminEvent onAdminResponseEvent;
    public static event adminCloseEvent onCloseAdminResponseEvent;
    public static event connectInterruptedEvent onDisconnectEvent;


    protected TCPConnection myTCP;
	/// <summary>
	/// Replaced from every parsed response except CMD_RECONNECT_FAILED, and attached to every
	/// command that goes to the socket.
	/// </summary>
	protected string SessionId = string.Empty;
	private bool doingReconnect = false;
	protected CommandEncrypt _cmdEncryptObj = null;
	
	//variables for server maintenance / heartbit, and other callback
    private System.DateTime purchaseTimer = System.DateTime.Now;
	//end media server maintenance variables

	protected GameEventManager() { 
		
	}
	
	/// <summary>
	/// Method to do initialization stuffs when scene starts
	/// </summary>
	public void init () {
	
	}

	/// <summary>
	/// Monobehavior method "Update"
	/// </summary>
	void Update(){
		//Keep this order
		myTCP.MoveQueuedEventsToExecuting();      
		// Each message is removed from the front before it is dispatched, so messages are handled
		// in list order and none is dispatched twice.
		while(myTCP.m_executingEvents.Count > 0) {
			string oResponse = myTCP.m_executingEvents[0];
			myTCP.m_executingEvents.RemoveAt(0);
			dispatchResponse(oResponse);
		}
	}

	/*
     * Methods for startMaintinance and heartbit with the media server. 
     * This is crucial to know what to do when connection suddenly get terminated
     */
	private void startMaintenance() {
		try {
			// StartCoroutine with a string finds the method by name, so renaming doMaintenance
			// requires changing this string too.
			StartCoroutine( "doMaintenance" );
		} catch(System.Exception err) 
		{
			Debug.Log("GameEventManager. Err StartCoroutine startHeatbitTimer" + err.Message);
		}
	}
	
	private IEnumerator doMaintenance() {
		// Loops for the lifetime of the object. The first 10-second wait means the heartbeat check
		// runs after Start has created myTCP.
		while(true) {
            yield return new WaitForSeconds(10f);

			this.checkHeartBit();
            Debug.Log("*** Checking after 10 seconds");
            CheckPendingPurchases();
        }
    }

    /// <summary>
    /// Defer code
    /// </summary>
    private void CheckPendingPurchases()
    {
        // Purchases are only checked while a login token is held.
        if(Singleton<ServiceManager>.Instance.token == null)
        {
            //not logged in - dont check
            return;
        }
        // The comparison is strict, so with ticks on exact 10-second steps a check at t=0 is next
        // allowed at t=40, because 0+30 < 30 is false at t=30.
        if(purchaseTimer.Add(System.TimeSpan.FromSeconds(30)) < System.DateTime.Now)
        {
            purchaseTimer = System.DateTime.Now;

            IAPListHolder keyList = IAPManager.GetPendingPurchases();
            
            Debug.Log("******** Check Purchases = "+(keyList != null && keyList.list != null? keyList.list.Count:0));
            if( keyList  != null && keyList.list != null && keyList.list.Count > 0) 
            {
                // Only the first pending purchase is looked at per check. An entry with an empty
                // key is removed, and the check ends without retrying anything.
                IAPPurchase thisKey = keyList.list[0];
                if(string.IsNullOrEmpty(thisKey.IAPKey))
                {
                    //remove blank
                    Debug.Log("***** Removing empty and waiting");
                    IAPManager.RemoveReceipt(string.Empty);
                    return;
                }
                
                // Converts ticks to milliseconds, so Timestamp must use the same unit. A purchase
                // is only retried once 120000 ms (2 minutes) have passed; a purchase stamped 90 s
                // ago is skipped and picked up by a later check.
                long currentClock = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
                if(currentClock - thisKey.Timestamp >= 120000)
                {
                    //retry and run
                    Debug.Log("***** background processing with key = "+thisKey.IAPKey);
                    Singleton<ServiceManager>.Instance.ValidatePurchase(thisKey.Receipt, thisKey.IAPKey);
                }
                
            } else {
                // With nothing pending, the timer is pushed back 30 s, so the gate passes again on
                // the next tick: the timer becomes now−30, and at now+10 the sum now < now+10
                // holds. An empty queue is therefore checked on every 10-second tick.
                purchaseTimer = purchaseTimer.Add(System.TimeSpan.FromSeconds(-30));

                // Only an existing but empty list deletes the stored receipt key; a null holder or
                // a null list leaves it in place.
                if( keyList  != null && keyList.list != null && keyList.list.Count == 0) 
                {
                    Debug.Log("*** Deleting key = ");
                    PlayerPrefs.DeleteKey(PlayersPrefUtils.PURCHASE_RECEIPT);
                    PlayerPrefs.Save();

                }
            
            }
        }
    }

	private void checkHeartBit() {
		// The heartbeat command is sent only when the connection reports that one is due.
		if( myTCP.needsToSendHeartBit() ) {
			SendCommand cmd = new SendCommand();
			cmd.commandProperty = 3;
			SendClientCommand(cmd);
		}
    }

	public void CloseConnection() {
		myTCP.closeSocket();
	}

    // Use this for initialization
    void Awake () {
        
        startMaintenance();

		// The encryptor is created in Awake, before Start opens the socket, so the handshake
		// commands can already be encrypted.
		_cmdEncryptObj = new CommandEncrypt();
		_cmdEncryptObj.encryptKey = "<ENCRYPT_KEY>";

        //maintain client refresh rate
        //https://docs.unity3d.com/ScriptReference/Application-targetFrameRate.html
        Application.targetFrameRate = 30;
	}
	
	// Use this for initialization
	void Start () {
        // Keeps Update and the maintenance coroutine running while the app is in the background,
        // so queued messages and heartbeats keep being handled.
        Application.runInBackground = true;
		// The connection component is added to this GameObject at runtime. myTCP is null before
		// Start, which hasConnectionEstablished and SendClientCommand both check.
		myTCP = gameObject.AddComponent<TCPConnection>();
		startConn();
	}

	public void startConn() {
		TCPConnection.onConnectStablished += connStablished;
		// Only sets up the socket when it is not ready; otherwise the call just adds the
		// subscription.
		if(!myTCP.socketReady) {
			Debug.Log ("Attempting to connect..");
			myTCP.setupSocket();
		}
	}
	
	/// <summary>
	/// First handshake step: announce the "App" client type with CMD_CONNECT. The server's reply is
	/// handled in dispatchResponse.
	/// </summary>
	public void connStablished () {
		   
		if(myTCP.socketReady) {
			Debug.Log ("Connected..");

			SendCommand cmd = new SendCommand();
			cmd.commandProperty = ConstantUtils.CMD_CONNECT;
			cmd.clientTypeProperty = "App";
			SendClientCommand(cmd);
		}
	}

	public bool hasConnectionEstablished() {
		bool toreturn = false;
		if( myTCP != null && myTCP.socketReady ) {
			toreturn = true;
		}
		return toreturn;
	}
	
	protected void dispatchResponse(string respStr)
	{
        // Every string is parsed and logged before any routing, including strings injected by
        // DebugMessage.
        ResponseCommand oResponse = new ResponseCommand(respStr);
		Debug.Log("GameEventManager dispatchResponse: "+respStr);

		//there are status which does not have csid
        if (oResponse.commandProperty != ConstantUtils.CMD_RECONNECT_FAILED)
        {
		    // Reconnect-failed messages carry no csid, so they keep the current session id. Any
		    // other response replaces it, and a missing csid resets it to empty.
		    SessionId = (oResponse.csidProperty != null && oResponse.csidProperty != string.Empty) ? oResponse.csidProperty : string.Empty;
        }
        
		//bypass what needs to be bypassed
		switch(oResponse.commandProperty)
		{
			case ConstantUtils.CMD_RECONNECT_FAILED: //socket has lost connection
				if(onDisconnectEvent != null) onDisconnectEvent();
				break;
			// Second handshake step: the server acknowledged the connect, so ask it to set the
			// client type. Its reply arrives as CMD_SET_CLIENT_TYPE below.
			case ConstantUtils.CMD_CONNECT: //on established TCP connection
				SendCommand cmdSend = new SendCommand();
				cmdSend.commandProperty = ConstantUtils.CMD_SET_CLIENT_TYPE;
				SendClientCommand(cmdSend);
				break;
			case ConstantUtils.CMD_SET_CLIENT_TYPE: //response for setting client type
				if(onConnectEvent != null) onConnectEvent(oResponse);
				doingReconnect = false;
				// After the handshake, a held token triggers an automatic login without user
				// input.
				ReconnectWithToken();
				break;
			case ConstantUtils.CMD_LOGIN: //login
				// The shared AccountProfile is updated before subscribers run, so login handlers
				// read the current balance.
				oResponse.applyAccount(Singleton<AccountProfile>.Instance);
				if(onLoginResponseEvent != null) onLoginResponseEvent(oResponse);
				break;
			case (int)ServerCommands.GS_REQ_BALANCE: //balance
				oResponse.applyAccount(Singleton<AccountProfile>.Instance);
				break;
            case ConstantUtils.CMD_SIGNUP: //signup
                if(onSignupResponseEvent != null) onSignupResponseEvent(oResponse);
                break;
            case ConstantUtils.CMD_GET_CASINO_MEGAJACKPOT: //megajackpot
                if( onMegajackpotResponseEvent != null) onMegajackpotResponseEvent(oResponse);
                break;
            case ConstantUtils.CMD_NOTIFY_MEGAJACKPOT_WINNER:
                // Raised only when the response carries a parsed winner object.
                if(onMegajackpotWinnerResponseEvent != null && oResponse.megajackpotWinnerProperty != null) onMegajackpotWinnerResponseEvent(oResponse.megajackpotWinnerProperty);
                break;
			case ConstantUtils.CMD_TABLE_LIST_CASINO: //list of games
			case ConstantUtils.CMD_TABLE_LIST_PRIVATE: //list of games
				if(onGameListEvent != null) onGameListEvent(oResponse);
				break;
			case ConstantUtils.CMD_JOIN_TABLE:
			case ConstantUtils.CMD_JOIN_TABLE_PRIVATE:         
			case ConstantUtils.CMD_CREATE_PRIVATE_TABLE:
			case ConstantUtils.CMD_PAYOUT:
				if (onTableRespEvent!=null) onTableRespEvent (oResponse);
				// Table responses are also sent to the table log with isServerMsg true, but only
				// when a game model with a positive table id is present.
				if (onTableLogRespEvent!=null && oResponse.gameMdlProperty!=null && oResponse.gameMdlProperty.tableId>0) onTableLogRespEvent (oResponse.gameMdlProperty.tableId, respStr, true);
				break;
			case ConstantUtils.CMD_ADMIN_MESSAGE:
				if (onAdminResponseEvent != null) onAdminResponseEvent (oResponse.gameMdlMessage);
				break;
		} //end of switch
	}
	
	// To send any client command to the server, this is basically wrap the call to the sendMessage (socket send event) into client interactino script
	public void SendClientCommand ( SendCommand cmd ) {
		// Negative table ids never reach the socket and are not stamped with the session id.
		// Tutorial commands go to Tutorial, and every other negative id, including the debug one,
		// is dropped.
		if(cmd.tableId < 0) {
			switch(cmd.tableId) {
				case ConstantUtils.CMD_SEND_TO_TUTORIAL: //tutorial
					Singleton<Tutorial>.Instance.handleCommand( cmd );
					break;
                case ConstantUtils.CMD_SEND_TO_DEBUG:
                    //ignore sending to server - its a debug feature
					break;
			}
			return;
		}

		cmd.csidProperty = SessionId;
		string commandStr = cmd.ToString();
		// Before Start has created the connection, commands are dropped without any log.
		if( myTCP != null ) {

			// Encryption is switched by a global flag on TCPConnection. When it is on, the table
			// log below receives the encrypted text.
			if( TCPConnection.encryptMsg ) {
				commandStr = _cmdEncryptObj.CmdEncrypt(commandStr);
			}

			myTCP.writeSocket(commandStr);

			// Outgoing commands are logged per table with isServerMsg false, and only for positive
			// table ids.
			if(onTableLogRespEvent != null && cmd.tableId > 0) 
			{
				onTableLogRespEvent( cmd.tableId, commandStr, false );
			}

            // Login commands are not logged because they carry the token.
            if (cmd.commandProperty != ConstantUtils.CMD_LOGIN)
            {
                Debug.Log("===== [CLIENT] -> " + commandStr);
            }
		}
	}
	
	public void ReconnectWithToken() {
		// Needs a non-empty token; osid "1" matches the value sent by Login.SendLoginToServer.
		if(Singleton<ServiceManager>.Instance.token != null && Singleton<ServiceManager>.Instance.token != string.Empty)
		{
			SendCommand cmdSend = new SendCommand();
			cmdSend.commandProperty = ConstantUtils.CMD_LOGIN;
			cmdSend.osid = "1";
            cmdSend.ostoken = Singleton<ServiceManager>.Instance.token;
			SendClientCommand(cmdSend);
		}
	}

    /*
     * Debug functions 
     */
    public void DebugMessage( string serverSays ) {
        // Injects a string in server format into the same dispatch path as real traffic, session
        // id update included; empty strings are ignored.
        if( serverSays != string.Empty ) {
            Debug.Log("@@@@@@@@@ [DEBUG SERVER] "+serverSays);
            dispatchResponse(
                serverSays
            );
        }
    }

	public void TutorialMessage( ResponseCommand respCmd ) {
		// Tutorial responses go only to onTableRespEvent, bypassing the table log and the session
		// id update.
		if(respCmd != null && respCmd.gameMdlProperty != null && onTableRespEvent != null) {
			//has structure same as real server, just forward to onTableRespEvent
			onTableRespEvent(respCmd);
		}
	}

	public void SendAdminMessage( GameMessage gmMsg ) {
		// Raises the admin event locally; nothing is sent to the server.
		if(onAdminResponseEvent != null) 
		{
			onAdminResponseEvent( gmMsg );
		}
	}

    public void CloseAdminMessage() {
        if(onCloseAdminResponseEvent != null) 
		{
			onCloseAdminResponseEvent();
		}
    }

    public void DebugSetTCP_Ip( string ip ) {
        // Changes the host the connection uses, closes the current socket and runs startConn
        // again.
        myTCP.conHost = ip;
        myTCP.closeSocket();
        startConn();
    }
}
