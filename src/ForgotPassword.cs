/*
 * Collects an email and a new password entered twice, checks them locally, and sends a reset
 * request through the shared service manager. The answer arrives later on the static
 * forgot-password event and picks the success or failure panel. While a request is pending, the
 * three inputs are disabled and the message reads Processing; onResponse enables them again.
 * Closing the form hides it and clears both password fields and the response state, but keeps the
 * email.
 */
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


public class ForgotPassword : GameMonoBehaviour
{
    //intialize inputs
    public InputField confirmPasswordInput, emailInput;
    public InputField passwordInput;

    //initialize buttons
    public Button confirmBtn, closeBtn;
    public GameObject container, responseSuccessContainer, responseUnsuccessContainer;
    public Text responseTxt;

    //initialize event
    public delegate void forgotPwdSuccessEvent();
    public static event forgotPwdSuccessEvent onForgotPasswordSuccessEvent;

    protected override void Awake()
    {
        base.Awake();

        // Subscribed here and removed in Delete; the two lines must stay paired, or a destroyed
        // form keeps receiving responses.
        ServiceManager.onForgotPasswordEvent += new ServiceManager.forgotPasswordEvent(onResponse);
        //initializes button events
        confirmBtn.onClick.AddListener(() =>
        {
            onConfirmClick();
        });
        closeBtn.onClick.AddListener(() =>
        {
            container.SetActive(false);
            reset();
        });
    }

    private void InitCallback()
    {
       
    }

    private void Start()
    {
        container.SetActive(false);
        passwordInput.text = String.Empty;
        confirmPasswordInput.text = String.Empty;
        emailInput.text = String.Empty;
        // The length limits come from the Login constants, so this form uses the same bounds as
        // the login screen.
        passwordInput.characterLimit = Login.RULE_PASSWORD_MAX_LEN;
        confirmPasswordInput.characterLimit = Login.RULE_PASSWORD_MAX_LEN;
        emailInput.characterLimit = Login.RULE_EMAIL_MAX_LEN;
        reset();
    }
    /**
     * Reset password form
     */
    void reset()
    {
        passwordInput.text = String.Empty;
        confirmPasswordInput.text = String.Empty;
        confirmBtn.enabled = true;
        responseSuccessContainer.SetActive(false);
        responseUnsuccessContainer.SetActive(false);
        setResponseMessage(String.Empty);
    }
    /**
     * enable or disable the inputs
     */
    void enableObjects(bool opt)
    {
        passwordInput.enabled = opt;
        confirmPasswordInput.enabled = opt;
        emailInput.enabled = opt;
    }
    void onConfirmClick()
    {
        setResponseMessage(String.Empty);//empty val
        string pwd = passwordInput.text.Trim();
        string confirmPwd = confirmPasswordInput.text.Trim();
        string email = emailInput.text.Trim();
        // An empty email skips the regex and counts as invalid.
        bool emailValid = email != string.Empty ? IsValidEmail(email) : false;
       
        bool isFormValid = false;
        // The form is valid only when the password is non-empty, the email passes IsValidEmail and
        // the confirmation matches after trimming; for example " abc " and "abc" count as equal.
        isFormValid = pwd != String.Empty && emailValid && confirmPwd == pwd ? true : false;
        if (isFormValid)
        {
            setResponseMessage("Processing...");
            // The failure panel is reused to show the Processing text until onResponse chooses the
            // final panel.
            responseUnsuccessContainer.SetActive(true);
            enableObjects(false);
            _serviceManager.ForgotPassword(email, pwd);
        }
        else
        {
            //custom msg
            string tempMsg = String.Empty;
            // The checks run in a fixed order and stop at the first failure, so only one reason
            // shows: missing password, then missing email, then invalid email, then mismatch.
            tempMsg += pwd == String.Empty ?
                    "No Password." : String.Empty;

            if (tempMsg == String.Empty)
            {
                tempMsg += email == String.Empty ?
                    "No Email." : String.Empty;
            }
            if (tempMsg == String.Empty)
            {
                tempMsg += !emailValid ?
                        "Invalid Email Address." : String.Empty;
            }
            if (tempMsg == String.Empty)
            {
                tempMsg += confirmPwd != pwd ?
                        "Password does not match confirm password." : String.Empty;
            }
            if (tempMsg != String.Empty)
            {
                setResponseMessage(tempMsg);
            }
        }
    }
    protected void onResponse(bool success, string ErrMessage)
    {

        // The inputs are enabled again for both outcomes, so the user can retry after an error.
        enableObjects(true);

        if (success)
        {
            setResponseMessage("Success, action completed.");
            responseSuccessContainer.SetActive(true);
            responseUnsuccessContainer.SetActive(false);
        }
        else
        {
            setResponseMessage(ErrMessage);
            responseSuccessContainer.SetActive(false);
            responseUnsuccessContainer.SetActive(true);
        }
    }

    public override void Delete()
    {
        base.Delete();
        ServiceManager.onForgotPasswordEvent -= new ServiceManager.forgotPasswordEvent(onResponse);
        confirmBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }
    protected void setResponseMessage(string msg)
    {
        responseTxt.text = msg;
    }
    /// <summary>
    /// Expects a local part of letters, digits, "_", "-" or "."; the domain is either dotted names
    /// ending in 2 or more letters or a bracketed numeric form.
    /// </summary>
    private bool IsValidEmail(string email)
    {
        string patternLax = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                  @".)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";

        Regex reStrict = new Regex(patternLax);
        if (reStrict.IsMatch(email))
        {
            return true;
        }
        return false;
    }
}
