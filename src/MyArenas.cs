/*
 * Maintains a strip of arena info boxes, one per table the player is in, plus the arena and
 * options popups. A table response spawns a pooled box for an unseen table id, arena-info updates
 * refresh that box, and leaving a table despawns it. All three handlers share the dictionary keyed
 * by table id, and the count text is rewritten from its size after each change. Delete removes the
 * event handlers and button listeners added in Awake and Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using EZ_Pooling;
using Facebook.Unity;

public class MyArenas : GameMonoBehaviour {

	public Button arenaCloseBtn;
	public Button optionsCloseBtn;
	public Button myArenasBtn;
	public Button optionsBtn;
	public Button resetPwdBtn;
	public GameObject arenaPanel;
	public GameObject arenaContainerBox;
	public GameObject optionsContainerBox;
	private Dictionary<int,Transform> arenaBoxDict;
	public Text myArenasTxt;

	public Transform arenaInfoBoxPref;

	protected override void Awake()
	{
		base.Awake ();
		arenaContainerBox.SetActive (false);
		TableManager.onTableResponseEvent += onTableResponse;
		TableManager.onLeaveTableEvent += leaveTable;
		TableManager.onTableArenaInfoUpdateEvent += updateArenaInfoBox;
		ArenaInfoBox.onShowTableEvent += onArenaInfoBoxClick;
		arenaBoxDict = new Dictionary<int,Transform>();
		// Starts the Facebook SDK only if it is not already initialized, before Start reads
		// FB.IsLoggedIn.
		if (!FB.IsInitialized) {
			FB.Init (null, null, null);
		}
	}

	/// <summary>
	/// Updates for a table id with no box are ignored; a box exists only after onTableResponse has
	/// seen that id.
	/// </summary>
	private void updateArenaInfoBox(TableArenaInfoMdl tblArenaInfo){
		int tableId = tblArenaInfo.tableId;
		if( arenaBoxDict.ContainsKey(tableId) ){
			Transform t = arenaBoxDict[tableId];
			ArenaInfoBox box = t.GetComponent<ArenaInfoBox> ();
			// Zero or negative points become -1: myPoints 0 gives -1, while 12 stays 12.
			box.myCurrentPoints = tblArenaInfo.myPoints > 0 ? tblArenaInfo.myPoints : -1;
			box.timerVal = tblArenaInfo.myTurnTimer;
			box.isWatcher = tblArenaInfo.watcher;

			box.playerAAvatar = tblArenaInfo.vs1AvatarProfileSprite;
			box.playerBAvatar = tblArenaInfo.vs2AvatarProfileSprite;
			box.playerCAvatar = tblArenaInfo.vs3AvatarProfileSprite;

			box.playerARemainCards = tblArenaInfo.vs1ttlCards;
			box.playerBRemainCards = tblArenaInfo.vs2ttlCards;
			box.timedOut = tblArenaInfo.timedOut;

			myArenasTxt.text = arenaBoxDict.Count.ToString();
			
		}
	}

	private void onArenaInfoBoxClick(int tableId){
		arenaCloseBtn.onClick.Invoke ();
	}
	
	void Start ()
	{
		emptyArenaPanel ();
		myArenasBtn.onClick.AddListener (() => {
			arenaContainerBox.SetActive(true);
		});
		optionsBtn.onClick.AddListener (() => {
			optionsContainerBox.SetActive(true);
		});
		arenaCloseBtn.onClick.AddListener (() => {
			arenaContainerBox.SetActive(false);
		});
		optionsCloseBtn.onClick.AddListener (() => {
			optionsContainerBox.SetActive(false);
		});
		optionsContainerBox.SetActive (false);
		resetPwdBtn.gameObject.SetActive (false);
		if( !FB.IsLoggedIn ){
			resetPwdBtn.gameObject.SetActive (true);
		}
	}

	private void onTableResponse(int tableId, GameMdl gm, int cmdVal){
		if (arenaBoxDict == null) {
			arenaBoxDict = new Dictionary<int,Transform>(); //just to make sure
		}
		// A repeat response for a known table id leaves its box untouched; after creation, values
		// change only through updateArenaInfoBox.
		if (!arenaBoxDict.ContainsKey(tableId)) {
			Transform arenaBoxInfoInst 	= EZ_PoolManager.Spawn (arenaInfoBoxPref, new Vector3 (), new Quaternion ());
			arenaBoxDict.Add(tableId, arenaBoxInfoInst);
			arenaBoxInfoInst.transform.SetParent(arenaPanel.transform);

			// The width counts the new box, since it is parented first: with spacing 150 and three
			// children the panel becomes 450 wide, and its height is unchanged.
			float arenaPanelSpacing = arenaPanel.GetComponent<HorizontalLayoutGroup>().spacing;
			float arenaPanelWidth = arenaPanelSpacing * arenaPanel.transform.childCount;
			arenaPanel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (arenaPanelWidth, arenaPanel.GetComponent<RectTransform> ().sizeDelta.y);


			Transform t = arenaBoxDict[tableId];
			ArenaInfoBox box = t.GetComponent<ArenaInfoBox>();
			// A new box starts neutral, as a watcher with no points, no timer and no avatars,
			// until updateArenaInfoBox fills it.
			box.tableId = gm.tableId;
			box.tableName = gm.gameInfo.tableName;
			box.myCurrentPoints  = -1;
			box.timerVal = -1;
			box.isWatcher = true;
			box.playerAAvatar = null;
			box.playerBAvatar = null;
			box.playerCAvatar = null;
			box.playerARemainCards = 0;
			box.playerBRemainCards  = 0;
			box.timedOut = false;

			myArenasTxt.text = arenaBoxDict.Count.ToString();



			
		}
		
	}
	
	private void emptyArenaPanel(){
		if (arenaPanel != null && arenaPanel.transform != null) {
			// Destroy takes effect at the end of the frame, so the children stay in place while
			// this loop walks them.
			foreach (Transform tr in arenaPanel.transform) {
				if (tr.gameObject != null) {
					Destroy (tr.gameObject);
				}
			}
		}
	}
	
	private void leaveTable(int tableId){
		Debug.Log ("MyArenas: leave table " + tableId);
		// Expects tableId to be in the dictionary, since an unknown id throws
		// KeyNotFoundException. The box is unparented before it goes back to the pool.
		arenaBoxDict [tableId].transform.SetParent (null);
		EZ_PoolManager.Despawn (arenaBoxDict [tableId].transform);
		arenaBoxDict.Remove (tableId);
		myArenasTxt.text = arenaBoxDict.Count.ToString();
	}
	
	public override void Delete ()
	{
		emptyArenaPanel ();
		TableManager.onTableResponseEvent 		-= onTableResponse;
		ArenaInfoBox.onShowTableEvent			-= onArenaInfoBoxClick;
		TableManager.onLeaveTableEvent 			-= leaveTable;
		TableManager.onTableArenaInfoUpdateEvent-= updateArenaInfoBox;
		myArenasBtn.onClick.RemoveAllListeners ();
		arenaCloseBtn.onClick.RemoveAllListeners ();
		optionsBtn.onClick.RemoveAllListeners ();
		optionsCloseBtn.onClick.RemoveAllListeners ();
		arenaBoxDict = new Dictionary<int, Transform> ();
	}
}
