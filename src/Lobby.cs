/*
 * Wires the lobby screen to connection, table and login events. A disconnect shows the connect
 * object and a connect hides it; failed table joins and table limits open modal dialogs. Login
 * success and scene start push the login canvas behind. Logout clears the account, sends a client
 * command, raises the static logout event, brings the login canvas to the front and loads the main
 * scene. Delete detaches every static handler that Awake subscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Lobby : GameMonoBehaviour
{
	public Transform modalObj;
	public GameObject modalContainer;

	public GameObject resetPwdContainer;

	public Button logoutBtn;

	public delegate void logoutEvent();
	public static event logoutEvent onLogoutEvent;


	public Canvas LoginCanvas;

	public GameObject connectObj;

	/// <summary>
	/// Keeps the max-tables alert from stacking: it is cleared while the alert is open and set
	/// again by the alert's callback.
	/// </summary>
	private bool _showMaxTableDialog = true;
	protected void onDisconnectEvent()
	{
		connectObj.SetActive(true);
	}

	protected void onConnectEventFn(ResponseCommand resp)
	{
		connectObj.SetActive(false);
	}

	protected override void Awake()
	{
		base.Awake();
		TableManager.onTableFailResponseEvent += new TableManager.tableFailResponseEvent(onTableRequestFail);
		TableManager.onMaxTablesEvent += new TableManager.maxTablesEvent(onMaxTablesRequest);
		Login.onLoginSuccessEvent += new Login.loginSuccessEvent(onLoginResponse);

		GameEventManager.onDisconnectEvent += new GameEventManager.connectInterruptedEvent(onDisconnectEvent);
		GameEventManager.onConnectEvent += new GameEventManager.connectEvent(onConnectEventFn);

		logoutBtn.onClick.AddListener(() =>
		{
			onLogoutClick();
		});
	}

	void Start()
	{
		// A negative sorting order draws the login canvas beneath the lobby.
		LoginCanvas.sortingOrder = -100;
		resetPwdContainer.SetActive(false);
	}

	public void onLoginResponse()
	{
		LoginCanvas.sortingOrder = -100;
	}

	void onLogoutClick()
	{
		//clear 
		_accProfile.onLogout();

		// The command is sent before the logout event and the scene change.
		SendCommand sendCmd = new SendCommand();
		sendCmd.commandProperty = 15;
		_gameEvntMgr.SendClientCommand(sendCmd);

		if (onLogoutEvent != null)
		{
			onLogoutEvent();
		}
		//put to front
		LoginCanvas.sortingOrder = 1001;
		//now goto main
		try
		{
			SceneManager.LoadScene(GameScenes.SCN_MAIN);
		}
		catch(System.Exception ex)
		{
		}
	}

	private void onTableRequestFail(int commandResp, ResponseCommand resp, int tableId)
	{
		string titleMsg = string.Empty;
		string msg = string.Empty;
		bool needToShow = false;
		// Only join, private join and command 219 responses lead to a dialog; any other command is
		// ignored.
		switch (resp.commandProperty)
		{
			case ConstantUtils.CMD_JOIN_TABLE:
				titleMsg = "Battle Arena";
				needToShow = true;
				break;

			case ConstantUtils.CMD_JOIN_TABLE_PRIVATE:
				titleMsg = "Tourny Arena";
				needToShow = true;
				break;

			case 219:
				titleMsg = "Quickplay";
				needToShow = true;
				break;
		}

		if (needToShow == true)
		{
			// A result code other than failed, 16 or insufficient balance still opens the dialog,
			// with an empty message.
			switch (commandResp)
			{
				case ConstantUtils.CMDRST_FAILED:
				case 16:
					msg = "Sorry, the arena requested is unavailable. :(";
					break;

				case (int)ClientRespCodes.INSUFICIENT_BALANCE:
					msg = "Sorry, your balance is not enough for this action.";
					break;
			}

			Singleton<ModalDialogManager>.Instance.Info(modalObj, modalContainer.transform, titleMsg, msg, false, 0);
		}
	}

	private void onMaxTablesRequest(int maxTables)
	{
		if (_showMaxTableDialog)
		{
			// The same modal parent and container serve both this alert and the join-failure info
			// dialog.
			Singleton<ModalDialogManager>.Instance.Alert(modalObj, modalContainer.transform, "Max Battle Arenas", "Sorry, the maximun arenas you can access is " + maxTables + " only", (int ok) =>
			{

				_showMaxTableDialog = true;
			}, false);

			_showMaxTableDialog = false;
		}
	}
	public override void Delete()
	{
		TableManager.onTableFailResponseEvent -= new TableManager.tableFailResponseEvent(onTableRequestFail);
		TableManager.onMaxTablesEvent -= new TableManager.maxTablesEvent(onMaxTablesRequest);
		Login.onLoginSuccessEvent -= new Login.loginSuccessEvent(onLoginResponse);

		GameEventManager.onDisconnectEvent -= new GameEventManager.connectInterruptedEvent(onDisconnectEvent);
		GameEventManager.onConnectEvent -= new GameEventManager.connectEvent(onConnectEventFn);
	}
}
