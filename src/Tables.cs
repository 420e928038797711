/*
 * Owns one pooled table view per table id and decides whether the lobby or a table is in front.
 * TableManager responses spawn and initialize a view the first time an id appears, then forward
 * game state, chat messages and failures to the matching view. showTable raises the table canvas
 * and moves that view to the top, while showLobby drops the canvas to sorting order -1. Leaving a
 * table or logging out despawns views and returns to the lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using EZ_Pooling;
using UnityEngine.UI;

public class Tables : GameMonoBehaviour {

	public Transform tablePref;
	private Dictionary<int,Transform> tablesDict;

	public delegate void showLobbyEvent();
	public static event showLobbyEvent onShowLobbyEvent;
	public delegate void showTableEvent();
	public static event showTableEvent onShowTableEvent;
	public GameObject tablesPanel;

	public Canvas TablesCanvas;
	public Canvas LobbyCanvas;
	/// <summary>
	/// Negative ids mark local tutorial and practice tables.
	/// </summary>
	public const int TABLE_TUTORIAL_ID = -999;
	public const int TABLE_PRACTICE_ID = -998;
	/// <summary>
	/// Canvas sorting order used while a table is in front; showLobby sets it to -1.
	/// </summary>
	private int TableSortOrder = 3;
	
	protected override void Awake ()
	{
		base.Awake ();
		TableManager.onTableResponseEvent 		+= onTableResponse;
		TableManager.onTableResponseMessage 	+= onTableResponseMessage;
		TableManager.onTableFailResponseEvent	+= onTableRequestFail;
		TableManager.onShowTableEvent			+= showTable;
		TableManager.onLeaveTableEvent 			+= leaveTable;
		Lobby.onLogoutEvent						+= onLogout;
		ArenaInfoBox.onShowTableEvent			+= showTable;
		table.onToLobbyEvent					+= showLobby;
		tablesDict = new Dictionary<int,Transform>();
		// Both canvases stay active at the same time; sorting order, not deactivation, decides
		// which one is visible.
		LobbyCanvas.gameObject.SetActive (true);
		TablesCanvas.gameObject.SetActive (true);
		emptyTablePanel ();
		showLobby ();
	}

	private void emptyTablePanel(){
		foreach (Transform tr in tablesPanel.transform) {
			Destroy (tr.gameObject);
		}
	}
	private void onTableResponse(int tableId, GameMdl gm, int cmdProperty){
		if (tablesDict == null) {
			tablesDict = new Dictionary<int,Transform> (); //just to make sure
		}
		if (!tablesDict.ContainsKey(tableId)) {
			Transform tableInst = EZ_PoolManager.Spawn(tablePref, Vector3.zero, new Quaternion());
			tablesDict.Add(tableId, tableInst);
			tableInst.SetParent(tablesPanel.transform);
			tableInst.GetComponent<RectTransform>().localPosition = Vector3.zero;
			// initialize runs once, when the pooled view is first bound to this id.
			tableInst.GetComponent<table>().initialize();
		}

		// The watch answer also brings the table to the front.
		if (cmdProperty == ConstantUtils.CMD_JOIN_TABLE) {
			showTable (tableId);
		}

		// Runs on every response, for a new or a known table, so the view always receives the
		// latest GameMdl.
		Transform t = tablesDict [tableId];
		table tbl = t.GetComponent<table> ();
		tbl.UpdateInfo (gm);
	}

	private void onTableResponseMessage(int tableId, GameMessage gm){
		if (tablesDict != null && tablesDict.ContainsKey(tableId)) {
			Transform t = tablesDict [tableId];
			table tbl = t.GetComponent<table> ();
			tbl.ShowChatMessage (gm);
		}
	}

	private void onTableRequestFail(int commandResp, ResponseCommand resp, int tableId){
		if( tablesDict != null && tablesDict.ContainsKey(tableId) ){
			Transform t = tablesDict[tableId];
			table tbl = t.GetComponent<table>();
			tbl.onRespFail(resp);
		}
	}
	
	public void showTable(int tableId){
		if (tablesDict.ContainsKey (tableId)) {
			if(TablesCanvas != null){
				TablesCanvas.sortingOrder = TableSortOrder;
			}
			// As the last sibling, this view draws on top of the other table views in the panel.
			tablesDict [tableId].SetAsLastSibling ();
			if (onShowTableEvent != null) {
				onShowTableEvent.Invoke ();
			}
		}
	}

	public void onLogout(){
		if (tablesDict != null && tablesDict.Count > 0) {
			// The keys are copied first because leaveTable removes entries, and changing a
			// Dictionary while enumerating it throws.
			List<int> tableIds = new List<int>(tablesDict.Keys);
			foreach(int tableId in tableIds){
				leaveTable( tableId );
			}
		}
		emptyTablePanel ();
	}

	private void leaveTable(int tableId){
		Debug.Log ("Tables: leave table " + tableId);
		// An unknown id throws KeyNotFoundException here. Each leave switches back to the lobby.
		tablesDict [tableId].transform.SetParent (null);
		EZ_PoolManager.Despawn (tablesDict [tableId].transform);
		tablesDict.Remove (tableId);
		showLobby ();
	}

	private void showLobby(){
		TablesCanvas.sortingOrder = -1;
		if (onShowLobbyEvent != null) {
			onShowLobbyEvent.Invoke();
		}
	}

	public override void Delete ()
	{
		base.Delete ();
		TableManager.onTableResponseEvent 	-= onTableResponse;
		TableManager.onTableResponseMessage -= onTableResponseMessage;
		TableManager.onTableFailResponseEvent -=  onTableRequestFail;
		TableManager.onShowTableEvent		-= showTable;
		ArenaInfoBox.onShowTableEvent		-= showTable;
		Lobby.onLogoutEvent					-= onLogout;
		TableManager.onLeaveTableEvent 		-= leaveTable;
		table.onToLobbyEvent				-= showLobby;
	}
}
