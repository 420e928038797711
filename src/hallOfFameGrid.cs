/*
 * Shows a hall-of-fame list built from a server response. Awake subscribes onHallOfFameEvent to
 * ServiceManager, and Start and openHallOfFame(true) clear the grid, show the loader and ask
 * ServiceManager for the list. When the event arrives, the header is set, one pooled row per
 * TopPlayerMdl is spawned under gridPanel and kept in gridRowsDict by index, and the entry whose
 * playerName matches the logged-in username sets the avatar picture. An empty list shows a message
 * instead. Delete unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class hallOfFameGrid : GameMonoBehaviour {


	public Text headerHdr;
	public GameObject gridPanel;
	public GameObject loaderObj;
	public Transform topPlayerRowPref;
	public Text gridRspMsgTxt;

	private List<TopPlayerMdl> gridListTopPlayer;
	private Dictionary<int,Transform> gridRowsDict;
	private avatarProfile avatarProfileScript;

	protected override void Awake(){

		base.Awake ();
		ServiceManager.onHallOfFameEvent+=onHallOfFameEvent;
		gridRowsDict =new Dictionary<int, Transform>();
	}

	void Start() {

		init ();	
		requestTopList();
	}

	private void init(){

		emptygridPanel();
		initGridTopPlayerList();
		loaderObj.SetActive (false);
		gridRspMsgTxt.gameObject.SetActive (false);
		// Needs a child named avatarContainer that carries avatarProfile; init runs on every open,
		// so the script is looked up and reset each time.
		avatarProfileScript=this.gameObject.transform.Find("avatarContainer").GetComponent<avatarProfile>();
		avatarProfileScript.init ();

	}

	private void emptygridPanel(){
		if (gridPanel!=null) {
			despawnChildren(gridPanel.transform);
		}
	}
	
	public void openHallOfFame(bool open){
		if (open) {
			init ();
			requestTopList();
		} else {

		}
	}

	private void initGridTopPlayerList(){

		if (gridRowsDict==null) {
			gridRowsDict=new Dictionary<int, Transform>();
		}

		for (int i=0; i<gridRowsDict.Count; i++) {
			gridRowsDict.Remove(i);
		}

		// The dictionary is replaced outright, so no row Transform from an earlier response stays
		// in it.
		gridRowsDict=new Dictionary<int, Transform>();


		if (gridListTopPlayer!=null) {
			int cnt=gridListTopPlayer.Count;
			
			if (cnt>0) {
				gridListTopPlayer.RemoveRange(0, cnt);
			} 
			
		} else {
			gridListTopPlayer=new List<TopPlayerMdl>();
		}

	}

	/// <summary>
	/// Always hides the loader first, so either call leaves it in a known state.
	/// </summary>
	private void showLoading(bool show){
		loaderObj.SetActive (false);

		if (show) {
			loaderObj.SetActive (true);
		} 
	}
	
	// callBack function for ServiceManager.onHallOfFameEvent	
	private void onHallOfFameEvent(HallOfFameMdl hallOfFame){

		gridRspMsgTxt.gameObject.SetActive (false);
		int cnt=hallOfFame.TopPlayers.Count;

		initGridTopPlayerList ();
		headerHdr.text=hallOfFame.HeaderTxt;
		gridListTopPlayer=hallOfFame.TopPlayers;
		emptygridPanel ();
		showLoading (false);

		if(cnt>0 && gridPanel!=null){

			for(int i=0; i<cnt; i++){
				TopPlayerMdl item=gridListTopPlayer[i];
				// Rows come from EZ_PoolManager and go back through emptygridPanel on the next
				// response or open.
				Transform row = EZ_Pooling.EZ_PoolManager.Spawn(topPlayerRowPref, Vector3.zero, default(Quaternion));
				topPlayerRow toppplayerRowScript= row.GetComponent<topPlayerRow>();
				toppplayerRowScript.Initialize(item);
				row.SetParent(gridPanel.transform);
				gridRowsDict.Add(i,row);
			}


			// Matches on playerName, so the avatar picture is set only when the current player is
			// in the list.
			TopPlayerMdl me =hallOfFame.TopPlayers.Find(x => x.playerName == _accProfile.username);
			
			if (me!=null) {				
				avatarProfileScript.setProfilePic(me);
			}

		}else if(gridRspMsgTxt!=null){
			gridRspMsgTxt.gameObject.SetActive (true);
			gridRspMsgTxt.text="No data available at this moment.";
		}
	}


	/* ======================================================================
	 * DATA REQUEST
	 * ====================================================================== */

	private void requestTopList(){
		showLoading (true);
		Singleton<ServiceManager>.Instance.GETHallOfFame ();
	}



	public override void Delete(){
		ServiceManager.onHallOfFameEvent-=onHallOfFameEvent;
	}


}
