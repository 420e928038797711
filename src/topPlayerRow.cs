/*
 * One hall-of-fame row: Awake blanks the texts and picture, and Initialize fills in name, position
 * and value, then picks where the picture comes from.
 */
using UnityEngine;
using UnityEngine.UI;

public class topPlayerRow : GameMonoBehaviour
{
	public Text playerTxt;
	public Text valueTxt;
	public Text positionTxt;
	public Image profileImg;
	public GameObject profileImgContainer;

	protected override void  Awake ()
	{
		base.Awake();
		Init();
	}
	
	private void Init(){

		playerTxt.text=string.Empty;
		positionTxt.text=string.Empty;
		valueTxt.text=string.Empty;
		profileImg.sprite=null;
	}
	
	public  void Initialize(TopPlayerMdl player){
		// Turned back on each time, because a pooled row may have hidden it for an earlier player.
		profileImgContainer.SetActive (true);
		playerTxt.text=player.playerName;
		positionTxt.text=player.position.ToString();
		valueTxt.text=player.value;



		// A photo URL wins unless it is empty or the text "null"; next comes a positive avatar id;
		// otherwise the picture area is hidden.
		if(player.profilePicUrl!=null && player.profilePicUrl!=string.Empty && player.profilePicUrl!="null"){
			_resourceHandler.loadPlayerPicture (player.playerName, player.profilePicUrl, profileImg);
		}else if(player.avatarId>0 && _avatarCompanion!=null){			
			_avatarCompanion.setAvatarProfile(profileImg,player.avatarId,1);
		}else{
			profileImgContainer.SetActive (false);
		}

	
	}	

}
