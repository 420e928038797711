/*
 * Shows the lobby list of battles or tournaments as pooled UI rows, and keeps that list sorted and
 * refreshed. A tab button sends a list request to the server, and onGridDataEvent handles the list
 * response. It rebuilds gridListGames and gridRowsDict, sizes the panel and re-applies the last
 * header sort. Header buttons sort gridListGames and reorder the rows by re-parenting them through
 * gridRowsDict, which is keyed by table id. While onLobby is true, requestTimer re-sends the
 * active request every 60 seconds; showing a table stops this and showing the lobby starts it
 * again.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class gamesGrid : GameMonoBehaviour {
	/// <summary>
	/// Both headers share this value: 0 means a repeat click on the current header sorts ascending
	/// and 1 means descending. It starts at 1 so that the toggle in sortLastSelected makes the
	/// first ante sort ascending.
	/// </summary>
	private int orderType = 1;
	public GameObject gamesHdr;
	public GameObject tournamentHdr;
	public Button gameBtn;
 	public Button tournamentBtn;
	public GameObject gridPanel;
	public Text gridRspMsgTxt;
	public GameObject loaderObj;
	
	public Transform gameRowPref;
	public Transform tournyRowPref;

	#region Constants
	public const int MASK_GAMES = 2;
	/// <summary>
	/// Bits 32, 64 and 128 together, value 224, sent as the maskId of the tournament request.
	/// </summary>
	public const int MASK_TOURNY = 64 | 128 | 32;
	
	public const int GRID_TYPE_GAMES = 1;
	public const int GRID_TYPE_TOURNY = 2;
		
	#endregion Constants

	bool onLobby = false;
	/// <summary>
	/// Holds GRID_TYPE_GAMES or GRID_TYPE_TOURNY from the last response, which picks the row
	/// prefab, the meaning of a header constant and the sort keys.
	/// </summary>
	int gridListType;
	List<GameMdl> gridListGames = null;
	/// <summary>
	/// Maps each table id to its spawned row so sorting can re-parent rows in list order; it is
	/// rebuilt for every response.
	/// </summary>
	Dictionary<int,Transform> gridRowsDict;
	
	#region GRID_BTNS
	const int HEADER_GAME_ARENA_SELECTED =     1;
	const int HEADER_GAME_ANTE_SELECTED =      2;
	const int HEADER_GAME_PLAYERS_SELECTED =   3;
	const int HEADER_GAME_MINJOIN_SELECTED =   4;

	/// <summary>
	/// These values overlap the game header values 1 to 3, so sortGridRows reads a button type
	/// through gridListType, not by its value alone.
	/// </summary>
	const int HEADER_TOURNY_TOURNAMENT_SELECTED = 1;
	const int HEADER_TOURNY_SCHEDULE_SELECTED =   2;
	const int HEADER_TOURNY_PLAYERS_SELECTED =   3;

	/// <summary>
	/// The last header sorted in each grid; sortLastSelected re-applies it to every new response,
	/// starting from ante for games and the tournament name for tournaments.
	/// </summary>
	int hdrGameBtnSelected = HEADER_GAME_ANTE_SELECTED;
	int hdrTournyBtnSelected = HEADER_TOURNY_TOURNAMENT_SELECTED;
	
	private Button hdrGmAnteBtn;
	private Button hdrGmArenaBtn;
	private Button hdrGmPlayersBtn;
	private Button hdrGmMinJoinBtn;
	private Button hdrTnyTournamenBtn;
	private Button hdrTnyScheduleBtn;
	private Button hdrTnyPlayersBtn;
	#endregion GRID_BTNS

	protected  override void Awake(){
		base.Awake();

		// Subscriptions made here are removed in Delete.
		GameEventManager.onGameListEvent += onGridDataEvent;
		initGridGamesList();
		gridRowsDict = new Dictionary<int, Transform>();

		GridRow.onRowClickEvent += onRowClickEvent;
		Tables.onShowLobbyEvent += onShowLobbyEvent;
		Tables.onShowTableEvent += onShowTableEvent;

	}
	private void Start(){
		
		// Each tab click sends a fresh request and restarts the refresh coroutine, so while
		// onLobby is true the next automatic refresh is timed from this click.
		gameBtn.onClick.AddListener (() => { 
			requestGames();
			stopTimer();
			startTimer();
		});
		tournamentBtn.onClick.AddListener (() => { 
			requestTournaments();
			stopTimer();
			startTimer();
		});
	
		emptygridPanel();

		// Requests the battles list at start; sortLastSelected needs the header buttons that
		// initGridHeaderBtns wires just below.
		gameBtn.onClick.Invoke ();
		loaderObj.SetActive( false );
		
		initGridHeaderBtns();
		startTimer();
		
		//table for tournaments inactive
		tournamentBtn.interactable = false;
		tournamentBtn.gameObject.SetActive( false );

		gameBtn.gameObject.transform.position = tournamentBtn.gameObject.transform.position;
	}

	/// <summary>
	/// Finds the header buttons by child name, so each named child must exist under its header or
	/// GetComponent fails on the null result.
	/// </summary>
	private void initGridHeaderBtns(){
		hdrGmAnteBtn = gamesHdr.transform.Find("anteBtn").GetComponent<Button>();
		hdrGmArenaBtn = gamesHdr.transform.Find("arenaBtn").GetComponent<Button>();
		hdrGmPlayersBtn = gamesHdr.transform.Find("playersBtn").GetComponent<Button>();
		hdrGmMinJoinBtn = gamesHdr.transform.Find("minJoinBtn").GetComponent<Button>();
		
		hdrGmAnteBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_GAME_ANTE_SELECTED);
		});
		hdrGmArenaBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_GAME_ARENA_SELECTED);
		});
		hdrGmPlayersBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_GAME_PLAYERS_SELECTED);
		});
		hdrGmMinJoinBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_GAME_MINJOIN_SELECTED);
		});

		hdrTnyTournamenBtn = tournamentHdr.transform.Find("tournamentBtn").GetComponent<Button>();
		hdrTnyScheduleBtn = tournamentHdr.transform.Find("scheduleBtn").GetComponent<Button>();
		hdrTnyPlayersBtn = tournamentHdr.transform.Find("playersBtn").GetComponent<Button>();
		
		hdrTnyTournamenBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_TOURNY_TOURNAMENT_SELECTED);
		});
		hdrTnyScheduleBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_TOURNY_SCHEDULE_SELECTED);
		});
		hdrTnyPlayersBtn.onClick.AddListener (() => {
			sortGridRows(HEADER_TOURNY_PLAYERS_SELECTED);
		});
	}

	/// <summary>
	/// Sorts gridListGames by the clicked header's key, then re-parents rows in that order. A new
	/// header sets orderType to 0, sorts ascending and toggles it to 1; clicking that header again
	/// sorts descending and toggles back to 0, so repeat clicks alternate. Does nothing on a null
	/// or empty list. OrderBy is stable, so ties keep their previous order.
	/// </summary>
	private void sortGridRows(int btnType){

		if(gridListGames!=null && gridListGames.Count>0){
		
			if(gridListType==GRID_TYPE_GAMES){
				switch(btnType){
					case HEADER_GAME_ANTE_SELECTED:{
					if(hdrGameBtnSelected != btnType){
						orderType = 0;
						gridListGames = gridListGames.OrderBy(x => x.gameInfo.ante).ToList<GameMdl>();
					}
					else if(orderType == 0){
						gridListGames = gridListGames.OrderBy(x => x.gameInfo.ante).ToList<GameMdl>();
					}
					else{
						gridListGames = gridListGames.OrderByDescending(x => x.gameInfo.ante).ToList<GameMdl>();
					}
					hdrGameBtnSelected = btnType;
					toggleOrderType();
					break;
					}
					case HEADER_GAME_ARENA_SELECTED:{
					if(hdrGameBtnSelected != btnType){
						orderType = 0;
						gridListGames = gridListGames.OrderBy(x => x.gameInfo.tableName).ToList<GameMdl>();
					}
					else if(orderType == 0){
						gridListGames = gridListGames.OrderBy(x => x.gameInfo.tableName).ToList<GameMdl>();
					}
					else{
						gridListGames = gridListGames.OrderByDescending(x => x.gameInfo.tableName).ToList<GameMdl>();
					}
					hdrGameBtnSelected = btnType;
					toggleOrderType();
					break;
					}
					case HEADER_GAME_PLAYERS_SELECTED:{
					if(hdrGameBtnSelected != btnType){
						orderType = 0;
						gridListGames = gridListGames.OrderBy(x => x.players.Count).ToList<GameMdl>();
					}
					else if(orderType == 0){
						gridListGames = gridListGames.OrderBy(x => x.players.Count).ToList<GameMdl>();
					}
					else{
						gridListGames = gridListGames.OrderByDescending(x => x.players.Count).ToList<GameMdl>();
					}
					hdrGameBtnSelected = btnType;
					toggleOrderType();
					break;
					}
					case HEADER_GAME_MINJOIN_SELECTED:{
					if(hdrGameBtnSelected != btnType){
						orderType = 0;
						gridListGames = gridListGames.OrderBy(x => x.minPlayers).ToList<GameMdl>();
					}
					else if(orderType == 0){
						gridListGames = gridListGames.OrderBy(x => x.minPlayers).ToList<GameMdl>();
					}
					else{
						gridListGames = gridListGames.OrderByDescending(x => x.minPlayers).ToList<GameMdl>();
					}
					hdrGameBtnSelected = btnType;
					toggleOrderType();
					break;
					}
				}
			}
			else if(gridListType == GRID_TYPE_TOURNY){
				switch(btnType){	
					case HEADER_TOURNY_PLAYERS_SELECTED:{
						if(hdrTournyBtnSelected != btnType){
							orderType = 0;
							gridListGames = gridListGames.OrderBy(x => x.tournyRegisteredPlayers.Count).ToList<GameMdl>();
						}
						else if(orderType == 0){
							gridListGames = gridListGames.OrderBy(x => x.tournyRegisteredPlayers.Count).ToList<GameMdl>();
						}
						else{
							gridListGames = gridListGames.OrderByDescending(x => x.tournyRegisteredPlayers.Count).ToList<GameMdl>();
						}
						hdrTournyBtnSelected = btnType;
						toggleOrderType();
						break;
					}
					case HEADER_TOURNY_SCHEDULE_SELECTED:{
						if(hdrTournyBtnSelected != btnType){
							orderType = 0;
							gridListGames = gridListGames.OrderBy(x => x.gameDatetime).ToList<GameMdl>();
						}
						else if(orderType == 0){
							gridListGames = gridListGames.OrderBy(x => x.gameDatetime).ToList<GameMdl>();
						}
						else{
							gridListGames = gridListGames.OrderByDescending(x => x.gameDatetime).ToList<GameMdl>();
						}
						hdrTournyBtnSelected = btnType;
						toggleOrderType();
						break;
					}
					case HEADER_TOURNY_TOURNAMENT_SELECTED:{
						if(hdrTournyBtnSelected != btnType){
							orderType = 0;
							gridListGames = gridListGames.OrderBy(x => x.gameInfo.tableName).ToList<GameMdl>();
						}
						else if(orderType == 0){
							gridListGames = gridListGames.OrderBy(x => x.gameInfo.tableName).ToList<GameMdl>();
						}
						else{
							gridListGames = gridListGames.OrderByDescending(x => x.gameInfo.tableName).ToList<GameMdl>();
						}
						hdrTournyBtnSelected = btnType;
						toggleOrderType();
						break;
					}
				}//switch
			}
			
			// Detaching every row first and re-attaching them in list order makes the sibling
			// order, and so the layout order, follow the sorted list.
			foreach (KeyValuePair<int, Transform> kvPair in gridRowsDict)
			{
				gridRowsDict[kvPair.Key].transform.SetParent(null);
			}
			
			for(int i = 0; i<gridListGames.Count; i++){
				GameMdl gm = gridListGames[i];
				// Every game in the list needs a row under its tableId here, or the indexer throws
				// KeyNotFoundException.
				gridRowsDict[gm.tableId].transform.SetParent(gridPanel.transform);
			}

		}//if
	}
	
	private void emptygridPanel(){
		if(gridPanel != null){
			despawnChildren(gridPanel.transform);
		}
	}
	
	private void initGridGamesList(){

		//clear games rows dic
		if(gridRowsDict == null){
			gridRowsDict = new Dictionary<int, Transform>();
		}	
		//reset and initialize games dic
		for(int i = 0; i<gridRowsDict.Count; i++){
			gridRowsDict.Remove( i );
		}
		gridRowsDict = new Dictionary<int, Transform>();
		
		//clear grid List
		if(gridListGames!=null){
			int gridListSize = gridListGames.Count;
			if(gridListSize>0){
				gridListGames.RemoveRange(0,gridListSize);
			}
		}else{
			gridListGames = new List<GameMdl>();	
		}
	}
		
	/// <summary>
	/// Always hides the message and loader first; when show is true it shows both with loadingTxt,
	/// or "loading" when loadingTxt is empty. With gridRspMsgTxt null nothing changes, loader
	/// included.
	/// </summary>
	private void showLoading(bool show,string loadingTxt=""){
		if(gridRspMsgTxt!=null){
			gridRspMsgTxt.gameObject.SetActive( false );
			gridRspMsgTxt.text = string.Empty;
			loaderObj.SetActive( false );
			
			if( show ){
				gridRspMsgTxt.gameObject.SetActive( true );
				gridRspMsgTxt.text = (loadingTxt!=string.Empty)? loadingTxt : "loading";
				loaderObj.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the grid from a list response. The casino table list is the games list; any other
	/// command is treated as tournaments.
	/// </summary>
	void onGridDataEvent(ResponseCommand resp)
	{		
		// Only the first gridActiveCount entries get rows, so this count must not exceed the list
		// length.
		int gridActiveCount = resp.gridGamesCountProperty;
		
		initGridGamesList();
		gridListGames = resp.gridGamesProperty;
		gridListType = (resp.commandProperty == ConstantUtils.CMD_TABLE_LIST_CASINO)? GRID_TYPE_GAMES : GRID_TYPE_TOURNY;

		emptygridPanel();
		showLoading(false,string.Empty);

		Transform gridRow = null;
		if( gridActiveCount>0 && gridPanel!=null ){
			float rowHeight = 0;
			for(int i = 0; i<gridActiveCount; i++){
				GameMdl g = gridListGames[i];

				if(gridListType == GRID_TYPE_GAMES){//grid lists Battles
					// Rows come from the EZ_Pooling pool; emptygridPanel above has already
					// despawned the previous rows under gridPanel.
					gridRow = EZ_Pooling.EZ_PoolManager.Spawn(gameRowPref,Vector3.zero,new Quaternion());
					gridGameRow row = gridRow.GetComponent<gridGameRow>();
					
					row.tableId = g.tableId;
					
					row.arenaTxt = g.gameInfo.tableName;
					row.anteTxt = toCurrencyFormat(g.gameInfo.ante);
					row.playersTxt = g.gridRowPlayers;
					row.players = (g.players!=null && g.players.Count>0)? g.players.Count : 0;
					
					row.minJoinTxt = g.minPlayers.ToString();
					
					gridRow.SetParent(gridPanel.transform);
					// Height is read once, from the first row, so all rows are sized as if they
					// share it.
					if(rowHeight == 0){
						rowHeight =  gridRow.GetComponent<LayoutElement>().preferredHeight;
					}
					
					// Dictionary.Add throws on a duplicate tableId, so each table may appear only
					// once in a response.
					gridRowsDict.Add( g.tableId, gridRow );
				}
				else{//grid lists Tournaments
					gridRow = EZ_Pooling.EZ_PoolManager.Spawn(tournyRowPref,Vector3.zero,new Quaternion());
					gridTournyRow row = gridRow.GetComponent<gridTournyRow>();
					
					row.tableId = g.tableId;
					
					row.tournamentTxt = g.gameInfo.tableName;
					row.scheduleTxt = g.gameDateFormated;
					row.playersTxt = g.tournyRegisteredPlayers.Count.ToString();
					
					gridRow.SetParent(gridPanel.transform);
					if(rowHeight == 0){
						rowHeight =  gridRow.GetComponent<LayoutElement>().preferredHeight;
					}
					gridRowsDict.Add( g.tableId, gridRow );
				}
			}
			
			// For example, rows 40 high and 5 entries give 40 * (5 + 3) = 320 for the panel
			// height, and the width stays as it was.
			float gridHeight = rowHeight * (gridActiveCount + 3); //3 rows added to make list bigger
			gridPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(gridPanel.GetComponent<RectTransform>().sizeDelta.x,gridHeight);
			// Re-applies the last header sort to the new data, in the direction it was last shown.
			sortLastSelected();

		}else if(gridRspMsgTxt!=null){
			gridRspMsgTxt.gameObject.SetActive( true );
			gridRspMsgTxt.text = (gridListType==GRID_TYPE_GAMES)? "No Battle available at this moment." : "No Tournament available at this moment.";
		}

	}
	/// <summary>
	/// Toggling orderType before invoking the saved header cancels the toggle sortGridRows makes on
	/// a repeat click, so the direction is kept. For example, an ascending sort left orderType at
	/// 1; this sets it to 0, the click sorts ascending again and leaves it at 1.
	/// </summary>
	private void sortLastSelected(){
		toggleOrderType();
		if(gridListType == GRID_TYPE_GAMES){
			switch(hdrGameBtnSelected){
				case HEADER_GAME_ANTE_SELECTED:{
					hdrGmAnteBtn.onClick.Invoke ();
					break;
				}
				case HEADER_GAME_ARENA_SELECTED:{
					hdrGmArenaBtn.onClick.Invoke ();
					break;
				}
				case HEADER_GAME_MINJOIN_SELECTED:{
					hdrGmMinJoinBtn.onClick.Invoke ();
					break;
				}
				case HEADER_GAME_PLAYERS_SELECTED:{
					hdrGmPlayersBtn.onClick.Invoke ();
					break;
				}
			}
		}
		else if(gridListType == GRID_TYPE_TOURNY){
			switch(hdrTournyBtnSelected){
				case HEADER_TOURNY_PLAYERS_SELECTED:{
					hdrTnyPlayersBtn.onClick.Invoke ();
					break;
				}
				case HEADER_TOURNY_SCHEDULE_SELECTED:{
					hdrTnyScheduleBtn.onClick.Invoke ();
					break;
				}	
				case HEADER_TOURNY_TOURNAMENT_SELECTED:{
					hdrTnyTournamenBtn.onClick.Invoke ();
					break;
				}		
			}
		}
	}
	
	private void hideHeaders(){
		tournamentHdr.SetActive(false);
		gamesHdr.SetActive(false);
	}

	private void highlightGridButtonOption(bool highlight,Button btn){
		float imgAlphaval = (highlight)? 1f : 0.5f;
		Color imgColor = btn.GetComponent<Image> ().color;
		imgColor.a = imgAlphaval;
		btn.GetComponent<Image> ().color = imgColor;
	}
	
	/// <summary>
	/// Shows the games header and loader, then asks for the casino table list with MASK_GAMES;
	/// onGridDataEvent treats that command as the games list.
	/// </summary>
	private void requestGames(){
		hideHeaders();
		gamesHdr.SetActive(true);
		showLoading(true,"Loading Battles, please wait...");
		highlightGridButtonOption(true,gameBtn);
		highlightGridButtonOption(false,tournamentBtn);

		SendCommand sndCmd = new SendCommand();
		sndCmd.commandProperty = ConstantUtils.CMD_TABLE_LIST_CASINO;
		sndCmd.maskId = MASK_GAMES;
		sndCmd.requestFullTblsProperty = true;
		this._gameEvntMgr.SendClientCommand( sndCmd );		
	}
	
	/// <summary>
	/// Same as requestGames for the private table list with MASK_TOURNY; onGridDataEvent treats any
	/// response other than the casino list as tournaments.
	/// </summary>
	private void requestTournaments(){
		hideHeaders();
		tournamentHdr.SetActive(true);
		showLoading(true,"Loading Tournaments, please wait...");
		highlightGridButtonOption(false,gameBtn);
		highlightGridButtonOption(true,tournamentBtn);
		
		SendCommand sndCmd = new SendCommand();
		sndCmd.commandProperty = ConstantUtils.CMD_TABLE_LIST_PRIVATE;
		sndCmd.maskId = MASK_TOURNY;
		sndCmd.requestFullTblsProperty = true;
		this._gameEvntMgr.SendClientCommand( sndCmd );
	}

	/// <summary>
	/// Removes the handlers Awake added to static events; left in place, those events would keep
	/// calling into this object.
	/// </summary>
	public override void Delete(){
		GameEventManager.onGameListEvent -= onGridDataEvent;
		GridRow.onRowClickEvent -= onRowClickEvent;
		
		Tables.onShowLobbyEvent -= onShowLobbyEvent;
		Tables.onShowTableEvent -= onShowTableEvent;
		
		stopTimer();
	}
	
	private void toggleOrderType(){
		orderType = (orderType == 0)? 1 : 0;
	}
	
	void onRowClickEvent(int tableId){
		Debug.Log("**************************** gameGrid onRowClickEvent "+tableId);
		_tableManager.requestTable(tableId);
	}

	/// <summary>
	/// Sets onLobby before starting the timer, since requestTimer exits at once while onLobby is
	/// false.
	/// </summary>
	void onShowLobbyEvent(){
		this.onLobby = true;
		requestGamesByTypeActive();
		startTimer();
	}
	
	/// <summary>
	/// Stops the periodic refresh while a table is shown; clearing onLobby also ends any loop still
	/// waiting.
	/// </summary>
	void onShowTableEvent(){
		this.onLobby = false;
		StopCoroutine("requestTimer");
	}
	
	/// <summary>
	/// The visible header decides which list is active: an active games header means battles,
	/// anything else means tournaments.
	/// </summary>
	void requestGamesByTypeActive(){
		if(gamesHdr.activeSelf){
			gameBtn.onClick.Invoke ();
		}else{
			tournamentBtn.onClick.Invoke ();
		}
	}

	/// <summary>
	/// Started by name so that stopTimer can stop it with StopCoroutine(string), which only stops
	/// coroutines started by name.
	/// </summary>
	void startTimer(){
		try{
			StartCoroutine("requestTimer");
		}catch(Exception err){
			Debug.Log("gamesGrid. Err StartCoroutine requestTimer"+err.Message);
		}
	}
	
	void stopTimer(){
		try{
			StopCoroutine("requestTimer");
		}catch(Exception err){
			Debug.Log("gamesGrid. Err StopCoroutine requestTimer"+err.Message);
		}
	}
	
	/// <summary>
	/// Checks onLobby before each 60-second wait, so with onLobby false it ends at once. The tab
	/// handler it invokes stops and restarts this coroutine, so refreshes keep coming 60 seconds
	/// apart.
	/// </summary>
	IEnumerator requestTimer(){
		while( onLobby ){
			yield return new WaitForSeconds( 60f );
			requestGamesByTypeActive();
		}
	}
}
