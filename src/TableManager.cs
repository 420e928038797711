using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * Table singleton that creates, stores and handles tables.
 */
public class TableManager: Singleton<TableManager> {
	
	private const int MAX_TABLES = 4;

	/// <summary>
	/// Each table has a FIFO queue of server responses; FixedUpdate sends them out in order, one
	/// per table per step.
	/// </summary>
	private Dictionary<int, List<TableResponses>> _gamesDict;
	private Dictionary<int, string> _gamesAntePlayersDict;
    private Dictionary<int, List<TableLogMessage>> _gamesLogDict;
	
	private bool _logTable = true;

	private bool _debugLogTable = true;

	/// <summary>Register event for table responses</summary>  
	public static event tableResponseEvent onTableResponseEvent;

	public static event tableChatMessageEvent onTableResponseMessage;
	
	/// <summary>Register event for table fail responses</summary>  
	public static event tableFailResponseEvent onTableFailResponseEvent;
	
	/// <summary>Register event for max tables reached</summary>  
	public static event maxTablesEvent onMaxTablesEvent;
	
	/// <summary>Register event for showing a table</summary>  
	public static event showTableEvent onShowTableEvent;
	
	/// <summary>Register event for leaving a table</summary>  
	public static event leaveTableEvent onLeaveTableEvent;

	/// <summary>Register event for table arena info updates</summary>  
	public static event tableArenaInfoEvent onTableArenaInfoUpdateEvent;
	

	public bool LogTable { 
		get{ return _logTable; }
	}
	
	public bool debugLogTable { 
		get{ return _debugLogTable; }
	}



	protected TableManager() {
		
	}

	public void init() {
	}


	protected void Awake () {
		this._gamesDict = new Dictionary<int, List<TableResponses>>();
		this._gamesAntePlayersDict = new Dictionary<int, string>();
        this._gamesLogDict = new Dictionary<int, List<TableLogMessage>>();
        this.initEvents();
	}


	public void resetDict() {
		this._gamesDict = new Dictionary<int, List<TableResponses>>();
	}

	private void initEvents() {
		
		GameEventManager.onTableRespEvent += this.onTableResponse;
		Tutorial.onTableRespEvent += this.onTableResponse;

		// The log handler is hooked up only if table logging is on at start; changing the flag
		// later has no effect.
		if (this._logTable) {
			GameEventManager.onTableLogRespEvent += this.onTableLogResponse;
		}
		
		table.onLeaveTableEvent += this.leaveTable;
		table.onTableUpdateEvent += this.onTableArenaInfoUpdate;
		// A logout empties the tables view, so the queues go with it.
		Lobby.onLogoutEvent += this.resetDict;
	}
	
	


	private void onTableArenaInfoUpdate(TableArenaInfoMdl tableInfo) {
        if (onTableArenaInfoUpdateEvent!=null) {
			onTableArenaInfoUpdateEvent(tableInfo);
		}
	}

	private void onTableLogResponse(int tableId, string msg, bool isServerMsg) {
		
		if (!this._gamesLogDict.ContainsKey(tableId)) {
			this._gamesLogDict.Add(tableId, new List<TableLogMessage>());
		}

		TableLogMessage tblLogMdl = new TableLogMessage();
		tblLogMdl.isServerMessage = isServerMsg;
		tblLogMdl.message = msg;
		this._gamesLogDict[tableId].Add(tblLogMdl);
	}

	public List<TableLogMessage> getTableLog(int tableId) {
		List<TableLogMessage> logMdlLst = new List<TableLogMessage>();
		if (this._gamesLogDict.ContainsKey(tableId)) {
		 	  // Returns a new list that holds the same message objects, so callers can't change
		 	  // the stored list itself.
		 	  logMdlLst =  this._gamesLogDict[tableId].Select(log => (log)).ToList();
		}
		
		return logMdlLst;
	}

	private void onTableResponse(ResponseCommand resp) {
		
		GameMdl gm = resp.gameMdlProperty;
		int tableId = gm.tableId;
		if (this._gamesDict == null) {
			this._gamesDict = new Dictionary<int, List<TableResponses>>();
		}
			
		// Responses that report the logged-in user leaving are dropped, so a table the user just
		// left isn't queued again.
		bool validAdd = this.validAddTable(resp);

		if (validAdd) {
			
			TableResponses tblResp = new TableResponses();
			tblResp.setTableResponse(resp);
			
			if (!this._gamesDict.ContainsKey(tableId)) {
				List<TableResponses> lst = new List<TableResponses>();
				this._gamesDict.Add(tableId, lst);
			} 
			
			this._gamesDict[tableId].Add(tblResp);

		} 
		
	}
	
	/// <summary>
	/// The key joins position and name of every player who holds cards, e.g. seats 1 "Ann" and 2
	/// "Bo" give "1Ann2Bo"; an empty string means no one holds cards.
	/// </summary>
	public static string getPlayersCompareId(Dictionary<int,GamePlayerMdl> players) {
		string playerStr = string.Empty;
		foreach (GamePlayerMdl player in players.Values) {
			if (player.tongits_hand != null  && player.tongits_hand.playerFullPlayHand != null && player.tongits_hand.playerFullPlayHand.cards!=null && player.tongits_hand.playerFullPlayHand.cards.Count > 0) {
				playerStr = playerStr + player.position + player.playerName; 
			}
		}
		return playerStr;
	}
	
	
	private void FixedUpdate () {
		if (this._gamesDict != null && this._gamesDict.Count > 0) {
			foreach (int tableId in _gamesDict.Keys) {
				List<TableResponses> tableDict = this._gamesDict[tableId];
				
				if (tableDict != null && tableDict.Count > 0)
				{
					TableResponses tblResp = this._gamesDict[tableId][0];
					
					// A response with no delay is sent and removed at once. A delayed one stays at
					// the head of the queue while its coroutine runs, which blocks the responses
					// behind it.
					if (!tblResp._yield) {
						this._gamesDict[tableId].RemoveAt(0);
						this.SendTableResponse(tblResp);
						
						
					} else {
						
						// _yieldStatus marks that the coroutine has started, so later FixedUpdates
						// don't start it again for the same response.
						if (!tblResp._yieldStatus) {
							StartCoroutine("SendTableResponseYield", tableId);
							
						}
						
					}
					
				}
				
			}
			
		}
	}
	
	
	IEnumerator SendTableResponseYield(int tableId) {
		TableResponses respTbl = this._gamesDict[tableId][0];
		// The response is sent at the start of its delay; the delay only holds back the next
		// response.
		this._gamesDict[tableId][0]._yieldStatus = true;
		float time = (respTbl._time > 0? respTbl._time: 0);
		
		SendTableResponse(respTbl);
		
		if (respTbl.gm.anteOver) {
			string playerStr = getPlayersCompareId(respTbl.gm.players);
			if (this._gamesAntePlayersDict.ContainsKey(tableId)) {
				// The ante delay is skipped when the same players ante again, so repeat hands move
				// on at once.
				if(this._gamesAntePlayersDict[tableId].Equals(playerStr)) {
					time = 0;
				}
			} else {
				this._gamesAntePlayersDict.Add(tableId, null);
			}
			this._gamesAntePlayersDict[tableId] = playerStr;
		}
		yield return new WaitForSeconds(time);
		// Removes this response only after the wait; a table left during the wait has no queue,
		// and one joined again has a new one.
		if (this._gamesDict.ContainsKey(tableId)) this._gamesDict[tableId].Remove(respTbl);
	}
	
	private void SendTableResponse(TableResponses tblResp) {
	

		if (tblResp.cmdResult == ConstantUtils.CMDRST_OK) {
			// ***********chat message
			if (onTableResponseMessage != null && tblResp.GameMessage != null) {
				onTableResponseMessage(tblResp.gm.tableId, tblResp.GameMessage);
			} else if (onTableResponseEvent!=null && tblResp.gm!=null) {
			
				// Besides real ids above 0, the tutorial and practice ids also pass through; other
				// ids of 0 or below are dropped.
				if (tblResp.gm.tableId > 0 || tblResp.gm.tableId == Tables.TABLE_TUTORIAL_ID  || tblResp.gm.tableId == Tables.TABLE_PRACTICE_ID)   {
					onTableResponseEvent(tblResp.gm.tableId, tblResp.gm, tblResp.cmdProperty);
				} 
			}
		} else if (onTableFailResponseEvent != null) {	
			onTableFailResponseEvent( tblResp.cmdResult, tblResp.resp, tblResp.gm.tableId);
		} 
	}

	private bool validAddTable(ResponseCommand resp) {
		
		bool validity = true;
		
		
		if (resp.commandRst == ConstantUtils.CMDRST_OK) {
			
			if (resp.gameMdlProperty.lastMove!=null && resp.gameMdlProperty.lastMove.moveType == "leave" && Singleton<AccountProfile>.Instance.logged && 
			    String.Equals(Singleton<AccountProfile>.Instance.username, resp.gameMdlProperty.lastMove.playerName, StringComparison.OrdinalIgnoreCase) ) {
				
				validity = false;
			}
		}
		
		return validity;
		
	}
	

	/********** SEND COMMANDS *************/

	/// <summary>Called when a request needs to be made to get a table/game.</summary>
	public void requestTable(int tableId) {
		if (this._gamesDict!=null && this._gamesDict.ContainsKey(tableId)) {
			if (onShowTableEvent!=null) {
				onShowTableEvent(tableId);
			}
		} else if (this._gamesDict.Count < MAX_TABLES) {
			SendCommand cmd = new SendCommand();
			cmd.commandProperty = ConstantUtils.CMD_JOIN_TABLE;
			cmd.tableId = tableId;
			Singleton<GameEventManager>.Instance.SendClientCommand(cmd);
		} else if (onMaxTablesEvent!=null) {
			onMaxTablesEvent(MAX_TABLES);
		}
	}
	
	public void requestQuickplayTable(string level) {
		
		if (this._gamesDict.Count < MAX_TABLES) {
			SendCommand cmd = new SendCommand();
			cmd.commandProperty = 219;
			cmd.quickplayLevel = level;
			Singleton<GameEventManager>.Instance.SendClientCommand(cmd);
		} else if (onMaxTablesEvent!=null) {
			onMaxTablesEvent(MAX_TABLES);
		}
	}
	
	



	private void leaveTable(int tableId) {
		// All per-table state is removed before listeners are told, so a handler that asks for the
		// table sees nothing.
		this._gamesDict.Remove(tableId);
		this._gamesAntePlayersDict.Remove(tableId);
        this._gamesLogDict.Remove(tableId);
		if (onLeaveTableEvent != null) {
			onLeaveTableEvent(tableId);
		}
	}

	#region TABLE_EVENTS
	
	/// <summary>Table manager event: gets all table responses for all tables </summary> 
	public delegate void tableResponseEvent(int tableId, GameMdl gm, int cmdVal);
	
	/// <summary>Table manager event: gets all chat messages for all tables </summary> 
	public delegate void tableChatMessageEvent(int tableId, GameMessage message);
	
	/// <summary>Table manager event: gets all failed table responses for all tables </summary> 
	public delegate void tableFailResponseEvent(int commandResp, ResponseCommand resp, int tableId);
	
	/// <summary>Table manager event: gets when to max tables limit is reached </summary> 
	public delegate void maxTablesEvent(int maxTblsAllowed);
	
	/// <summary>Table manager event: gets when to show a table </summary> 
	public delegate void showTableEvent(int tableId);
	
	/// <summary>Table manager event: gets when to leave a table </summary> 
	public delegate void leaveTableEvent(int tableId);


    public delegate void tableArenaInfoEvent(TableArenaInfoMdl tblArenaInfo);
	#endregion
}
