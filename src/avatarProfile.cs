/*
 * Shows a ranked player's card for positions 1 to 5. The card holds a profile picture or numbered
 * avatar, the position number sliding in and a message for that rank. First place also gets a
 * companion avatar that slides in. Awake calls init, which hides everything, and setProfilePic
 * then fills the card. avatarId is stored by setProfilePic and read by avatarUpdateEvent, so the
 * companion follows the last player shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class avatarProfile : GameMonoBehaviour
{
    public Text messageTxt;
	public Text positionTxt;
	public GameObject profileContainer;
	public Image profileImg;
	public Image avatarImg;

	//=============================
	private int avatarId;
	private Vector3 avatarImgPos;
	private Vector3 avatarImgNewPos;
	private string profilePic = string.Empty;

	//=============================
	
	protected override void Awake()
	{
		base.Awake();
		init();
	}

	public void init()
	{	
		profileContainer.SetActive(false);
		avatarImg.gameObject.SetActive(false);
		// Passing null only hides the card and avatar; the avatarUpdateEvent call that follows
		// then uses the last stored avatarId, which is 0 on first use and clears the sprite.
		setProfilePic(null);

		avatarUpdateEvent();
		
	}
	
	public void setProfilePic(TopPlayerMdl topPlyr){
		
		profileContainer.SetActive(false);
		avatarImg.gameObject.SetActive(false);
		// A null player or one past position 5 leaves the card hidden and keeps the previously
		// stored avatarId.
		if(topPlyr != null && topPlyr.position <= 5){
			
			avatarId = topPlyr.avatarId;
			profileContainer.SetActive(true);
			
			// The literal text "null" counts as no URL; with neither URL nor avatar the image is
			// cleared.
			if(topPlyr.profilePicUrl != null && topPlyr.profilePicUrl != string.Empty && topPlyr.profilePicUrl != "null"){
				LoadImage(topPlyr.playerName, topPlyr.profilePicUrl, profileImg);
			}else if(avatarId > 0){
				_avatarCompanion.setAvatarProfile(profileImg, avatarId, 1);
			}else{
				profileImg.sprite = null;
			}
			// Only first place gets the companion: it is placed at x -60 and eased to local x 0
			// over 0.5 s.
			if(topPlyr.position == 1){
				avatarUpdateEvent();

				avatarImg.gameObject.SetActive(true);
				avatarImg.transform.position = new Vector3(-60f, 0f, 0f);
				iTween.MoveTo(avatarImg.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "x", 0, "easetype", iTween.EaseType.easeOutBack)); 
			}
			
			// The position number is placed at y 180 and eased down to local y 0 over 0.5 s.
			positionTxt.transform.position = new Vector3(positionTxt.transform.position.x, 180f, positionTxt.transform.position.z); 
			iTween.MoveTo(positionTxt.gameObject, iTween.Hash("time", 0.5f, "islocal", true, "y", 0, "easetype", iTween.EaseType.easeOutBack)); 
			
			positionTxt.text = topPlyr.position.ToString();
			setMessage(topPlyr.position);
		}
		
	}
	private void setMessage(int position){
		var msg = "Keep it up!";
		// Positions 1 to 5 each get their own text; any other value keeps the default message.
		if(position<=5){
			switch(position){
				case 1:
					msg = "Leyendary. Best of the Best!";
				break;
				case 2:
					msg = "Outstanding, so close!";
				break;
				case 3:
					msg = "Amazing. Almost there!";
				break;
				case 4:
					msg = "Fantastic, a true warrior!";
				break;
				case 5:
					msg = "Great, keep it up!";
				break;
			}
		}
		messageTxt.text = msg;
	}
	private void LoadImage(string playerId, string url, Image obj)
    {
        _resourceHandler.loadPlayerPicture(playerId, url, obj);
    }
	public override void Delete() 
	{
		base.Delete();
        
	}

	//============================================  avatar
	// AVATAR
	private void avatarUpdateEvent()
    {
        // A zero or unset avatar id clears the companion image.
        if (avatarId > 0) {
			_avatarCompanion.setAvatarCompanion(avatarImg, avatarId, 2);			
		} else {
			avatarImg.sprite = null;
		}
    }
	//============================================
}
