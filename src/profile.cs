/*
 * Keeps the lobby header in step with the account: username, balance text, profile photo and
 * companion avatar. Awake subscribes three AccountProfile events, Start paints once from
 * _accProfile, and Delete unsubscribes. With a photo, the photo fills profileImg and the avatar
 * goes into a side container that pushes the username right; without one, the avatar fills
 * profileImg and the companion button stays usable. A pending daily bonus plays once: the balance
 * text drops to the pre-bonus amount, the pot pops up with the bonus, and raiseBalance counts the
 * text up to the real balance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;


public class profile : GameMonoBehaviour {

	public Text usernameTxt;
	public Text balanceTxt;
	public Image profileImg;
	public GameObject avatarPicContainer;
	public Image avatarImg;
	/// <summary>
	/// Last avatar id placed beside a photo; avatarUpdateEvent skips a repeat of that id.
	/// </summary>
	private int currentAvatar;
	/// <summary>
	/// URL of the photo last loaded, so the same URL is not loaded twice.
	/// </summary>
	private string currentProfile=string.Empty;
	private Vector3 usernameTxtPosition;
	public Button CompanionSelectBtn;
	private double BonusAmount;
	private double BonusStepsAmount;
	public Transform modalObj;
	public GameObject modalContainer;
	public GameObject BonusPot;
	private pot BonusPotScript;
	/* ======================================================================
	 * MONOBEHAVIOUR 
	 * ======================================================================*/

	protected override void Awake(){
		base.Awake();
		AccountProfile.onAvatarUpdateEvent+=avatarUpdateEvent;
		AccountProfile.onBalanceUpdateEvent+=balanceUpdateEvent;
		AccountProfile.onProfilePicUpdateEvent+=profilePicUpdateEvent;

	}

	void Start () {

		avatarPicContainer.SetActive (false);
		initBonusPot ();
		// Stored once as the base for the +85 shift in avatarUpdateEvent, so repeated updates do
		// not add the offset again and again.
		usernameTxtPosition=new Vector3(usernameTxt.transform.position.x,usernameTxt.transform.position.y,usernameTxt.transform.position.z);
		
		if(_accProfile!=null){
			profilePicUpdateEvent();

			if(_accProfile.avatar>0){
				avatarUpdateEvent();
			}

			balanceUpdateEvent();
			usernameTxt.text=_accProfile.username;
			checkDailyBonus();
		}


	}

	private void initBonusPot(){
		BonusPot.SetActive (false);

		if (BonusPotScript==null) {
			BonusPotScript = BonusPot.GetComponent<pot>();
		}

		BonusPotScript.amount = 0;
	}
	
	/* ======================================================================
	 *  CALLBACKS
	 * =====================================================================*/

	private void profilePicUpdateEvent(){
		// Skip loading if the picture is the same as the one already shown.

		if(_accProfile.profilePic!=null && _accProfile.profilePic!= string.Empty && _accProfile.profilePic!=currentProfile){
			string profileUrl=_accProfile.profilePic;
			LoadImage(_accProfile.username,profileUrl,profileImg);
			currentProfile=_accProfile.profilePic;
			// Where the avatar goes depends on whether there is a photo, so placement is redone
			// after a new photo loads.
			avatarUpdateEvent();

		}else if(_avatarCompanion!=null && _accProfile.avatar>0){
			_avatarCompanion.setAvatarProfile(profileImg, _accProfile.avatar,1);
		}

	}

	private void LoadImage(string playerId,string url, Image obj)
	{
		_resourceHandler.loadPlayerPicture (playerId, url, obj);
	}

	private void balanceUpdateEvent(){
		balanceTxt.text=toCurrencyFormat(_accProfile.balance);
	}

	public override void Delete(){
		base.Delete();
		AccountProfile.onAvatarUpdateEvent-=avatarUpdateEvent;
		AccountProfile.onBalanceUpdateEvent-=balanceUpdateEvent;
		AccountProfile.onProfilePicUpdateEvent-=profilePicUpdateEvent;

	}

	
	private void avatarUpdateEvent(){
				
		// An avatar of 0 or below means no avatar, and nothing changes.
		if ( (_accProfile.avatar >0) && (_accProfile.avatar != currentAvatar)) {

			if(_accProfile.profilePic!=null && _accProfile.profilePic!= string.Empty){
				if(_avatarCompanion!=null){					
					_avatarCompanion.setAvatarProfile(avatarImg, _accProfile.avatar,1);
					avatarPicContainer.SetActive(true);
					CompanionSelectBtn.interactable=false;
				}
			
				if(avatarPicContainer.activeSelf){
					usernameTxt.transform.position=new Vector3(usernameTxtPosition.x+85,usernameTxtPosition.y,usernameTxtPosition.z);
				}else{
					usernameTxt.transform.position=new Vector3(usernameTxtPosition.x,usernameTxtPosition.y,usernameTxtPosition.z);
				}

				currentAvatar=_accProfile.avatar;

			}else{
				CompanionSelectBtn.interactable=true;


				if(_avatarCompanion!=null && _accProfile.avatar>0){
					_avatarCompanion.setAvatarProfile(profileImg, _accProfile.avatar,1);
				}
			}
		}
		
	}


	private void checkDailyBonus(){
		if ( (_accProfile!=null) && (_accProfile.dailyBonus!=null) && (_accProfile.dailyBonus.hasBonus) && (!_accProfile.dailyBonus.applied)) {
			// Marked applied before the animation, so another Start or check does not replay the
			// same bonus.
			_accProfile.dailyBonus.applied=true;			
			// Update balance text to previous balance = total balance - added bonus
			double fromAmount=_accProfile.balance-_accProfile.dailyBonus.dailyBonus;
			balanceTxt.text=toCurrencyFormat(fromAmount);
			
			// Ensure fromAmount is not lower than 30
			double minLow=30.0f;
			if(fromAmount<minLow){
				fromAmount=minLow; 
			}
			
			BonusAmount=_accProfile.balance-_accProfile.dailyBonus.dailyBonus;
			// The step aims at about 30 increments: a bonus of 100 gives ceil(100/30)=4 per step,
			// so 25 steps at 0.05 s take about 1.25 s. A bonus of 1 or less steps by 1.
			BonusStepsAmount=(_accProfile.dailyBonus.dailyBonus>1)?Math.Ceiling(_accProfile.dailyBonus.dailyBonus/minLow):1;
			showAddBonus();

			try{
				// Started by name so that raiseBalance can end itself with
				// StopCoroutine("raiseBalance").
				StartCoroutine ("raiseBalance");
			}catch(Exception e){
				Debug.Log("profile. Err StartCoroutine raiseBalance"+e.Message);
			}
		}
	}

	/* ======================================================================
	 * BONUS HANDLER
	 * ====================================================================== */

	private void showAddBonus(){
		
		_gameSndMgr.PlayFx (GameSoundManager.FX_ADD_CHIPS, 0f);
		double _add = _accProfile.dailyBonus.dailyBonus;
		BonusPot.SetActive (true);
		BonusPotScript.amount = _add;

		iTween.MoveTo (BonusPot.gameObject,iTween.Hash("time",0.5f,"islocal",true,"y",80,"easetype",iTween.EaseType.easeOutBack));
		// The pot rises to local y 80 over 0.5 s, then grows to 1.8 times its size during the next
		// 0.5 s.
		iTween.ScaleTo(BonusPot.gameObject, iTween.Hash("time", 0.5f, "delay",0.5f, "islocal", true, "scale", new Vector3(1.8f, 1.8f, 1f), "easetype",iTween.EaseType.easeOutElastic));
	}	


	// BonusAmount represents From Amount
	IEnumerator raiseBalance(){
		while (_accProfile.balance>BonusAmount) {
			BonusAmount+=BonusStepsAmount;
			
			// The last step is clamped, so the text ends on the exact balance rather than going
			// past it.
			if(BonusAmount>=_accProfile.balance){
				BonusAmount=_accProfile.balance;
				StopCoroutine("raiseBalance");
				balanceTxt.text=toCurrencyFormat(BonusAmount);
				BonusPot.SetActive(false);
				yield return null;
				
			}else{
				balanceTxt.text=toCurrencyFormat(BonusAmount);
				yield return new WaitForSeconds(0.05f);
			}
			
		}
		
		StopCoroutine("raiseBalance");
		BonusPot.SetActive(false);
		yield return null;
	}
	
}
