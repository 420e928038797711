/*
 * Shows one avatar tile with its image and character name. A check icon appears when the account
 * profile's avatar equals this tile's AvatarId. The check is refreshed at start and on each static
 * avatar-update event while the tile is enabled, and a click raises the static companion-select
 * event with the id.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCompanion : GameMonoBehaviour {
	public delegate void companionSelectEvent(int avatarId);
	public static event companionSelectEvent onCompanionSelectEvent;

	public delegate void avatarSelectEvent(int avatarId);
	public static event avatarSelectEvent onAvatarSelectEvent;

	public GameObject CheckIcon;
	//header
	public GameObject AvatarName;
	//avatar img
	public Image AvatarImg;
	/// <summary>
	/// Zero means no avatar: the tile then loads no image, never shows a check and ignores clicks.
	/// </summary>
	public int AvatarId = 0;

	public Button SelectButton, CompanionButton;



	void OnEnable () {
		AccountProfile.onAvatarUpdateEvent += new AccountProfile.avatarUpdateEvent(avatarUpdateEvent);
	}

	void OnDisable()
	{
		AccountProfile.onAvatarUpdateEvent -= new AccountProfile.avatarUpdateEvent(avatarUpdateEvent);
	}

	void avatarUpdateEvent()
	{
		// Cleared first, so this tile loses its check when another avatar becomes current.
		setChecked(false);
		if(_accProfile.avatar > 0 && _accProfile.avatar == AvatarId)
		{
			setChecked();
		}
	}

	void Start ()
	{
		SelectButton.gameObject.SetActive(false);
		setChecked(false);
		initCompanion();
		initEvents();
	}

	/**set checked image**/
	void setChecked(bool check = true)
	{
		CheckIcon.SetActive(check);
	}
	void initEvents()
	{
		CompanionButton.GetComponent<Button>().onClick.AddListener(OnCompanionClickEvent);
	}
	void OnCompanionClickEvent()
	{
		if(AvatarId > 0 && onCompanionSelectEvent != null)
		{
			onCompanionSelectEvent(AvatarId);
		}
	}
	void initCompanion()
	{
		if(AvatarId > 0)
		{
			_avatarCompanion.setAvatarProfile(AvatarImg, AvatarId, 1);
			AvatarName.GetComponent<Text>().text = _avatarCompanion.getAvatarCharacterName(AvatarId);
			avatarUpdateEvent();
		}
	}
}
