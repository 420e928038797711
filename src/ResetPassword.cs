/*
 * Drives a change-password form. It checks the current, new and confirm fields locally, and only
 * when they pass does it lock the inputs and send the request through ServiceManager. The reply
 * arrives on ServiceManager.onResetPasswordEvent, which re-enables the inputs and shows either the
 * success panel or the failure panel with its message. Closing the form hides it and clears the
 * password fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetPassword : GameMonoBehaviour {
	
	public InputField confirmPasswordInput;
	public InputField newPasswordInput;
	public InputField passwordInput;

	public Button confirmBtn;
	public Button closeBtn;
	public GameObject container;
	public GameObject responseSuccessContainer;
	public GameObject responseUnsuccessContainer;
	public Text responseTxt;

	public delegate void resetPwdSuccessEvent();
	public static event resetPwdSuccessEvent onResetPasswordSuccessEvent;
	
	protected override void Awake ()
	{
		base.Awake ();
		ServiceManager.onResetPasswordEvent += onResponse;
		confirmBtn.onClick.AddListener (() => {
			onConfirmClick();
		});
		closeBtn.onClick.AddListener (() => {
			container.SetActive (false);
			reset ();
		});
	}
	
	void InitCallback ()
	{}
	
	// Use this for initialization
	void Start ()
	{
		passwordInput.text = string.Empty;
		confirmPasswordInput.text = string.Empty;
		newPasswordInput.text = string.Empty;
		reset ();
	}

	/// <summary>
	/// Clears the current and confirm fields but keeps the new-password text, which is why Start
	/// empties all three first.
	/// </summary>
	private void reset(){
		passwordInput.text = string.Empty;
		confirmPasswordInput.text = string.Empty;
		confirmBtn.enabled = true;
		responseSuccessContainer.SetActive (false);
		responseUnsuccessContainer.SetActive (false);
		setResponseMessage (string.Empty);
	}

	/// <summary>
	/// Locks the three inputs while a request is pending; onResponse unlocks them whatever the
	/// outcome.
	/// </summary>
	private void enableObjects(bool opt){
		passwordInput.enabled = opt;
		confirmPasswordInput.enabled = opt;
		newPasswordInput.enabled = opt;
	}

	private void onConfirmClick(){
		setResponseMessage (string.Empty);
		string password = passwordInput.text.Trim ();
		string confirmPassword = confirmPasswordInput.text.Trim ();
		string newPassword = newPasswordInput.text.Trim ();
		bool valid = false;
		
		// Passes only when current and new are both non-empty, confirm equals new, and new differs
		// from current, all compared on trimmed text.
		valid = password != string.Empty && newPassword != string.Empty && confirmPassword == newPassword && 
				newPassword != password ? true : false; 
		if (valid) {
			setResponseMessage ("Processing...");
			responseUnsuccessContainer.SetActive(true);
			enableObjects(false);
			ServiceManager.Instance.ResetPassword (password, newPassword, confirmPassword);

		} else {
			// Reports only the first failing rule, in this order: missing current, missing new,
			// new equal to current, confirm mismatch. For example, current 'abc' with new 'abc'
			// yields the same-password message even when confirm is empty.
			string errMessage = string.Empty;
			errMessage += password == string.Empty ? "No Password." : string.Empty;
			if (errMessage == string.Empty) {
				errMessage += newPassword == string.Empty ? "No New Password." : string.Empty;
			}
			if(errMessage == string.Empty){
				errMessage += newPassword != string.Empty && password != string.Empty && newPassword == password ? 
							  "New Password can not be same as current password." : string.Empty;
			}
			if(errMessage == string.Empty){
				errMessage += newPassword != string.Empty && confirmPassword != newPassword ? 
					"New Password does not match confirm password." : string.Empty;
			}
			if (errMessage != string.Empty) {
				setResponseMessage (errMessage);
			}
		}
	}
	

	protected void onResponse(bool success, string ErrMessage){
		enableObjects (true);
		if (success) {
			setResponseMessage ("Success, action completed.");
			responseSuccessContainer.SetActive(true);
			responseUnsuccessContainer.SetActive(false);
		} else {
			setResponseMessage (ErrMessage);
			responseSuccessContainer.SetActive(false);
			responseUnsuccessContainer.SetActive(true);
		}
	}
	
	public override void Delete ()
	{
		base.Delete ();
		ServiceManager.onResetPasswordEvent 	-= onResponse;
		confirmBtn.onClick.RemoveAllListeners ();
		closeBtn.onClick.RemoveAllListeners ();
	}

	protected void setResponseMessage(string msg){
		responseTxt.text = msg;

	}
}
