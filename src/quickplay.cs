/*
 * Lobby panel for choosing a quick-play stake. Awake hides the panel and wires the buttons: the
 * open button shows it and the close button hides it. Each of the low, medium and high buttons
 * plays a click sound, asks _tableManager for a quick-play table with level "1", "2" or "3", then
 * hides the panel by invoking the close button's click. Delete removes the listeners from all five
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class quickplay : GameMonoBehaviour {

	private const string QUICKPLAY_LEVEL_LOW="1";
	private const string QUICKPLAY_LEVEL_MEDIUM="2";
	private const string QUICKPLAY_LEVEL_HIGH="3";

	public Button closeBtn;
	public Button lowBtn;
	public Button mediumBtn;
	public Button highBtn;
	public GameObject quickplayContainer;
	public Button quickplayBtn;
	
	protected override void Awake ()
	{
		base.Awake ();
		quickplayContainer.SetActive (false);
		initEvents ();
	}

	private void initEvents(){
		closeBtn.onClick.AddListener(() => {
			quickplayContainer.SetActive(false);
		});

		quickplayBtn.onClick.AddListener (() => {
            _gameSndMgr.PlayFx(GameSoundManager.FX_LOBBY_CLICK, 0f);
			quickplayContainer.SetActive(true);
		});
		
		lowBtn.onClick.AddListener(() => {
            _gameSndMgr.PlayFx(GameSoundManager.FX_LOBBY_CLICK2, 0f);

			_tableManager.requestQuickplayTable(QUICKPLAY_LEVEL_LOW);
			// Reuses the close button's listener, so hiding the panel is handled in one place.
			closeBtn.onClick.Invoke();
		});
		
		mediumBtn.onClick.AddListener(() => {
            _gameSndMgr.PlayFx(GameSoundManager.FX_LOBBY_CLICK2, 0f);

            _tableManager.requestQuickplayTable(QUICKPLAY_LEVEL_MEDIUM);
			closeBtn.onClick.Invoke();
		});
		
		highBtn.onClick.AddListener(() => {
            _gameSndMgr.PlayFx(GameSoundManager.FX_LOBBY_CLICK2, 0f);

            _tableManager.requestQuickplayTable(QUICKPLAY_LEVEL_HIGH);
			closeBtn.onClick.Invoke();
		});


	}
	
	public override void Delete ()
	{
		base.Delete ();	
		closeBtn.onClick.RemoveAllListeners ();
		quickplayBtn.onClick.RemoveAllListeners ();
		lowBtn.onClick.RemoveAllListeners ();
		mediumBtn.onClick.RemoveAllListeners ();
		highBtn.onClick.RemoveAllListeners ();
	}



}
