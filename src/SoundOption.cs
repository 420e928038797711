using UnityEngine;
using UnityEngine.UI;

public class SoundOption : GameMonoBehaviour {

	public Button SndBtn;
	public GameObject iconOn;
	public GameObject iconOff;

	// Use this for initialization
	void Start ()
	{
		// The icon starts from the sound manager's mute state.
		setVolumeState (!_gameSndMgr.isMute ());
		SndBtn.onClick.AddListener (setVolume);
	}

	/// <summary>
	/// isMute's result sets the icon and its negation goes to muteSound, so a muted state shows
	/// "on" and unmutes.
	/// </summary>
	private void setVolume(){
		bool volState = _gameSndMgr.isMute ();
		setVolumeState (volState);
		_gameSndMgr.muteSound (!volState);
	}

	private void setVolumeState(bool on){
		iconOff.SetActive (! on);
		iconOn.SetActive (on);
	}
}
