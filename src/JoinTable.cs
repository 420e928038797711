/*
 * Offers a watcher the free seats at a table and reports the chosen seat. UpdateInfo stores the
 * table id and, for watchers, shows every join button except those for seats already in
 * gm.players. A click plays a sound, raises onJoinEvent with the seat id and hides all the
 * options.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JoinTable : GameMonoBehaviour
{
	/// <summary>
	/// Seat ids match the keys of gm.players: top 0, right 1, left 2.
	/// </summary>
	private const int SEAT_POS_TOP = 0;
	private const int SEAT_POS_LEFT = 2;
	private const int SEAT_POS_RIGHT = 1;

	public GameObject JoinContainer;
	public Button JoinTop;
	public Button JoinLeft;
	public Button JoinRight;
	int tableId;

    public UnityAction<int> onJoinEvent;

    protected override void Awake()
	{		
		#region Event Listeners
		base.Awake();
		// The options are hidden after every click, whether or not a join is sent.
		JoinTop.onClick.AddListener(() => {
			requestJoinTable(SEAT_POS_TOP);
			showJoinOption(false);				
		});
		JoinLeft.onClick.AddListener(() => {
			requestJoinTable(SEAT_POS_LEFT);
			showJoinOption(false);
		});
		JoinRight.onClick.AddListener(() => {
			requestJoinTable(SEAT_POS_RIGHT);
			showJoinOption(false);
		});				
		#endregion

		showJoinOption (false);


	}

	public void showJoinOption(bool show){
		JoinContainer.SetActive (show);
		JoinTop.gameObject.SetActive (show);
		JoinLeft.gameObject.SetActive (show);
		JoinRight.gameObject.SetActive (show);
	}
	
	public void UpdateInfo (GameMdl gm)
	{
		tableId = gm.tableId;

		if (gm.watcher) {
			
			showJoinOption (true);

			// Keys other than 0, 1 and 2 hide nothing.
			foreach (int key in gm.players.Keys) {
				switch (key) {
				case SEAT_POS_TOP:
					JoinTop.gameObject.SetActive (false);
					break;
				case SEAT_POS_LEFT:
					JoinLeft.gameObject.SetActive (false);
					break;
				case SEAT_POS_RIGHT:
					JoinRight.gameObject.SetActive (false);
					break;
				}
			}
		} else {
			showJoinOption (false);
		}
	}

	/// <summary>
	/// Without a listener on onJoinEvent, a click only plays the sound.
	/// </summary>
	private void requestJoinTable (int seatId){
		_gameSndMgr.PlayFx (GameSoundManager.FX_TABLE_ACTION_CLICK);
		// Joins only with a positive table id or the tutorial's.
		if (tableId > 0 || tableId == Tables.TABLE_TUTORIAL_ID) {	//firstbase check
            if (onJoinEvent != null) {
                onJoinEvent(seatId);
            }
		}
	}

    public override void Delete() {
        base.Delete();
        JoinTop.onClick.RemoveAllListeners();
        JoinLeft.onClick.RemoveAllListeners();
        JoinRight.onClick.RemoveAllListeners();
    }
}
