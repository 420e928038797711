/*
 * Shows the world megajackpot amount as a ticker that rolls toward each new value. Awake
 * subscribes megajackpotUpdate to GameEventManager, zeroes the display and sends a
 * CMD_GET_CASINO_MEGAJACKPOT command. Each response pulses wjackpotImg and hands the amount to
 * updateMJP, which sets the target and a per-frame step. Update then moves wjackpotCur by that
 * step until it reaches the target, and the wjackpotCur setter rewrites the text on every change.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class worldJackpot : GameMonoBehaviour {

	public Text wjackpotTxt;
	public GameObject wjackpotImg;
	/// <summary>
	/// Number of frames a change is spread over.
	/// </summary>
	private const double _sections = 10;
	private double _wjackpotCur;
	private double _steps;
	private double newMJP;
	private bool updateMJPBalance=false;


	protected override void  Awake ()
	{
		base.Awake();
		GameEventManager.onMegajackpotResponseEvent+=megajackpotUpdate;
		wjackpotCur = 0;
		SendCommand megajackpotCommand = new SendCommand();
		megajackpotCommand.commandProperty=ConstantUtils.CMD_GET_CASINO_MEGAJACKPOT;
		// Requests the current jackpot; the answer comes back through onMegajackpotResponseEvent.
		_gameEvntMgr.SendClientCommand(megajackpotCommand);
	}

	protected void Start () {
	}
	
	public override void Delete ()
	{
		base.Delete ();
		GameEventManager.onMegajackpotResponseEvent-=megajackpotUpdate;		
	}
	
	/* ======================================================================
	 * WORLD JACKPOT TICKER CALLBACK
	 * ====================================================================== */
	private void megajackpotUpdate(ResponseCommand resp){

		double mjpbalance=resp.megajackpotMdlProperty.mjp_amt;
		alertWJackpot ();
		updateMJP (mjpbalance);
	}	

	void Update(){

		if (updateMJPBalance) {
			double cur=wjackpotCur;
			// Nothing moves once the target is reached or when no step is set.
			if (object.Equals(newMJP,cur) || object.Equals(_steps,0)) {
				return;
			}
			
			if (_steps>0) {
				cur+=_steps;
				
				// Clamps the last step: going from 0 toward 95 with a step of 10, the tenth frame
				// would reach 100 and is set to 95.
				if (cur>=newMJP) {
					wjackpotCur = newMJP;
					updateMJPBalance=false;
					_steps=0;
				}else{
					wjackpotCur = cur;
				}
				
			}else{
				cur+=_steps;
				
				if (cur<=newMJP) {
					wjackpotCur = newMJP;
					updateMJPBalance=false;
					_steps=0;
				}else{
					wjackpotCur = cur;
				}
				
			}
			
		}
	}
	
	
	private double wjackpotCur{
		get{return _wjackpotCur;}
		set{
			_wjackpotCur=value;
			wjackpotTxt.text=toCurrencyFormat(_wjackpotCur);
		}
	}

	
	
	/* ======================================================================
	 * UPDATE MEGAJACKPOT BALANCE
	 * ====================================================================== */
	private void updateMJP(double mjpVal){
		updateMJPBalance=false;
		newMJP=(mjpVal>0)?mjpVal:0; // Always do a check
		
		double cur=wjackpotCur;
		
		if(object.Equals(cur,mjpVal)==false){
			double dif=(cur<mjpVal)?mjpVal-cur:cur-mjpVal;
			// For example, a display of 1000 and a new value of 1045 give ceil(45/10)=5 per frame,
			// while 1045 down to 1000 gives -5. A gap under 10 still moves by at least 1.
			_steps=Mathf.Ceil((float)(dif/_sections));
			_steps=(_steps>0)?_steps:1;
			_steps=(cur<mjpVal)?_steps:_steps*-1; //if from Amount < toAmount	then +		 

			updateMJPBalance=true;
		}
	}
	/* ======================================================================
	 * MJP ALERT
	 * ====================================================================== */
	private void alertWJackpot(){
		if (wjackpotImg != null) {
			// Grows the icon by 0.1 at once, then tweens it back to scale 1 over 0.3 s.
			wjackpotImg.transform.localScale+=new Vector3(0.1f,0.1f,0.0f);
			iTween.ScaleTo(wjackpotImg,iTween.Hash("x",1,"y",1,"time",0.3));
		}
	}

}
