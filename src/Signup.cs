/*
 * Runs the account sign-up form. It validates the fields locally, sends username, email and
 * password through ServiceManager, and waits for onSignUpEvent to re-enable the form and show the
 * result. A successful reply raises onSignupSuccessEvent for other listeners. setResponseMessage
 * shows or hides the response panel depending on whether the message has text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Signup : GameMonoBehaviour {
	
	public InputField usernameInput;
	public InputField emailInput;
	public InputField confirmPasswordInput;
	public InputField passwordInput;
	public Button signupBtn;
	public Button signupCloseBtn;
	public GameObject signupContainer;
	public GameObject signupResponseContainer; 
	public Text signupResponseTxt;
	private string _usernameInputTxt = string.Empty;
	
	public delegate void signupSuccessEvent();
	public static event signupSuccessEvent onSignupSuccessEvent;
	
	protected override void Awake ()
	{
		base.Awake ();
		ServiceManager.onSignUpEvent 	+= onSignUpResponse;
		signupBtn.onClick.AddListener (() => {
			onSignupClick();
		});
		signupCloseBtn.onClick.AddListener (() => {
			signupContainer.SetActive (false);
			reset ();
		});
	}
	
	void InitCallback ()
	{}
	
	// Use this for initialization
	void Start ()
	{
		emailInput.text = string.Empty;
		passwordInput.text = string.Empty;
		confirmPasswordInput.text = string.Empty;
		usernameInput.text = string.Empty;
		// These limits come from Login's constants, so the fields share its maximum lengths.
		usernameInput.characterLimit = Login.RULE_USERNAME_MAX_LEN;
		passwordInput.characterLimit = Login.RULE_PASSWORD_MAX_LEN;
		confirmPasswordInput.characterLimit = Login.RULE_PASSWORD_MAX_LEN;
		emailInput.characterLimit = Login.RULE_EMAIL_MAX_LEN;
		reset ();
	}

	private void reset(){
		passwordInput.text = string.Empty;
		confirmPasswordInput.text = string.Empty;
		signupBtn.enabled = true;
		signupResponseContainer.SetActive (false);
		setResponseMessage (string.Empty);
	}

	private void enableSignUpObjects(bool opt){
		usernameInput.enabled = opt;
		passwordInput.enabled = opt;
		emailInput.enabled = opt;
		signupBtn.enabled = opt;
	}

	private void onSignupClick(){
		setResponseMessage (string.Empty);
		string username = usernameInput.text.Trim ();
		string password = passwordInput.text.Trim ();
		string confirmPassword = confirmPasswordInput.text.Trim ();
		string email = emailInput.text.Trim ();
		// An empty email counts as invalid without reaching the regex.
		bool isEmailValid = email != string.Empty ? IsValidEmail (email) : false;
		bool valid = false;
		
		// Every check must pass, and a single generic message covers any failure, so the user is
		// not told which field is wrong.
		valid = username != string.Empty && password != string.Empty && confirmPassword == password && 
				isEmailValid ? true : false; 
		if (valid) {
			setResponseMessage ("Processing...");
			signupResponseContainer.SetActive(true);
			enableSignUpObjects(false);
			ServiceManager.Instance.SignUp (username, email, password);
		} else {
			setResponseMessage ("Invalid Sing up Data provided :(");
		}
	}
	
	private bool IsValidEmail(string email)
	{
		string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
			@"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
			@".)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";
		System.Text.RegularExpressions.Regex objRegex = new System.Text.RegularExpressions.Regex(strRegex);
		if(objRegex.IsMatch(email))
		{
			return true;    
		}
		return false;
	}
	protected void onSignUpResponse(bool success, string ErrMessage){
		enableSignUpObjects (true);
		if (success) {
			setResponseMessage ("Account created, Please confirm the email.");
			if (onSignupSuccessEvent != null) onSignupSuccessEvent ();
		} else {
			setResponseMessage (ErrMessage);
		}
	}
	
	public override void Delete ()
	{
		base.Delete ();
		ServiceManager.onSignUpEvent 			-= onSignUpResponse;
		signupBtn.onClick.RemoveAllListeners ();
		signupCloseBtn.onClick.RemoveAllListeners ();
	}

	protected void setResponseMessage(string msg){
		// A whitespace-only message counts as empty and hides the panel; reset relies on this.
		if (msg.Trim () != string.Empty) {
			signupResponseContainer.SetActive(true);
		} else {
			signupResponseContainer.SetActive(false);
		}
		signupResponseTxt.text = msg;
	}
}
