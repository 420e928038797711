/*
 * Talks to the game's REST service from Unity coroutines and reports outcomes through static
 * events. Public methods start coroutines that build form fields, send them through processREQUEST
 * or, for password login, a WWW call of its own, then parse the JSON reply with SimpleJSON. Each
 * coroutine then raises the matching event or hands the results to IAPManager. A successful login
 * stores a bearer token in the shared header dictionary, which the later authorized calls send
 * along. Start must run before any request, since it sets the root that every address is built on.
 * Hall of fame and top players replies are cached as raw text and reparsed on later calls.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;


public class ServiceManager : Singleton<ServiceManager> {

	public static string PROD_ROOT_SERVICE_URL = @"https://api.cardgame-service.example/";
	public static string STAGE_ROOT_SERVICE_URL = @"https://stage.cardgame-service.example/RESTservice/";
	public static string ALL_PRODUCTS_SERVICE_URL = @"user/items/";
	public static string HALL_OF_FAME_SERVICE_URL = @"user/halloffame";
	public static string TOP_PLAYERS_SERVICE_URL = @"user/topplayers";
	public static string SUPPORT_SERVICE_URL = @"user/reportbug";
	public static string VALIDATE_PURCHASE_SERVICE_URL = @"user/applyPurchase/";
	/****** ResetPassword ****/
	public static string RESET_PASSWORD_SERVICE_URL = @"user/password";

	/****** Forgot Password ****/
	public static string 	FORGOT_PASSWORD_SERVICE_URL = @"pwdreset";
	
	/// <summary>
	/// Empty until Start copies the production root into it; nothing in this class selects the
	/// staging root.
	/// </summary>
	private string ROOT_SERVICE_URL = string.Empty;

	/// <summary>
	/// Raw reply text cached by _GETHallOfFame and _GETTopPlayers; once set, the public getters
	/// reparse it instead of asking the server again, and nothing in this class clears it.
	/// </summary>
	private string hallOfFameRst;
	private string topPlayersRst;

	/// <summary>
	/// Starts empty and is replaced on every successful login with a single Authorization entry of
	/// the form "bearer " plus the token; the authorized requests pass it as header overrides.
	/// </summary>
	public Dictionary<string, string> header = new Dictionary<string, string>();


	/// <summary>Register event for login</summary>      
	public static event loginWebServiceEvent onLoginWebServiceEvent;
	public static event fbloginSuccessEvent onfbloginSuccessEvent;

	public static event signupEvent onSignUpEvent;
	public static event hallOfFameServiceEvent onHallOfFameEvent;
	public static event topPlayersServiceEvent onTopPlayersEvent;
	public static event SupportWebServiceEvent onSupportWebServiceEvent;
	public static event resetPasswordEvent onResetPasswordEvent;
	public static event forgotPasswordEvent onForgotPasswordEvent;
	/// <summary>
	/// Set by Login just before its coroutine reads them into the form; after a successful login
	/// the username also goes to analytics.
	/// </summary>
	private string username { get; set; }

	private string password { get; set; }

	public string token { get; set;}
	public string fbtoken { get; set;}

	public void init () {
	}

	void Start() {
		this.ROOT_SERVICE_URL = PROD_ROOT_SERVICE_URL;
	}

    /// <summary>
    /// Returns "iOS" only on iPhonePlayer and "android" on every other platform, the editor
    /// included; the value is appended to the product and purchase addresses.
    /// </summary>
    private string CurrentPlatform()
    {
        String platform = "android";

        if (Application.platform == RuntimePlatform.Android)
        {

            platform = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platform = "iOS";

        }
        return platform;

    }


	public void SignUp(string username, string email, string password) {
        
        StartCoroutine( SignUpAccount(username, email, password) );
	}

	public void ResetPassword(string password, string newPassword, string confirmPassword) {
		StartCoroutine(ResetAccountPassword(password, newPassword, confirmPassword));
	}

	public void ForgotPassword(string email, string password) {
		StartCoroutine(ForgotAccountPassword(email, password));
	}


	public void Login(string username, string password) {
		this.username = username;
        
		this.password = password;
		// The credentials are stored first because the coroutine reads them from the properties,
		// not from arguments.
		StartCoroutine( GetAuthorizationTokenLogin() );
	}

	public void LoginFB(string fbtoken) {
		this.fbtoken = fbtoken;
		StartCoroutine( GetAuthorizationTokenLoginFB() );
	}


	public void ContactSupport(string email, string message, string processor, string version) {
		StartCoroutine(ContactSupportRqt(email, message, processor, version));
	}

	/// <summary>
	/// Sends a request and yields the outcome as its final value: null when WWW reports an error,
	/// otherwise the reply text. Callers wrap it in CoroutineResponse, wait on its coroutine and
	/// treat a null result as failure. With no POST fields no body is sent, so WWW issues a GET.
	/// </summary>
	IEnumerator processREQUEST(string serviceUrl, Dictionary<string,string> paramsPOST, Dictionary<string,string> headerOverrides) {
		WWW www = null;
		WWWForm form = null;
		if (paramsPOST != null) {
			form = new WWWForm();
			foreach (KeyValuePair<string, string> entry in paramsPOST) {
				form.AddField(entry.Key, entry.Value);
			}
		}
        
		// Header overrides are sent instead of the form's own headers rather than added to them.
		www = new WWW(serviceUrl, (form!=null? form.data : null), (headerOverrides!=null? headerOverrides: form.headers) );
		yield return www;
		// An empty error string counts as success, the same as null.
		if (www.error != null && www.error != string.Empty) {
			Debug.Log(www.error);
			yield return null;
		} else {
			Debug.Log("On Service Response  - "+ serviceUrl);
			yield return www.text;
		}
	}

	IEnumerator SignUpAccount(string username, string email, string password)
	{
		Dictionary<string,string> myParams = new Dictionary<string, string>()
		{
			{ "username", username },
			{ "email", email },
			{ "password", password },
		};

		// Sign-up is sent without the auth header, as there is no token before an account exists.
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(ROOT_SERVICE_URL + "gamesignup", myParams, null));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		// On a failed request listeners get false with a fixed retry message; otherwise
		// accountCreated decides success and errDesc is passed on as the message.
		if (result == null) {
			onSignUpEvent(false, "Error, Please try again.");
		} else {
			var responseJSON = JSON.Parse(result);
			int errCode = int.Parse(responseJSON["err"]);
            string errDesc = responseJSON["errDesc"];
			bool created = bool.Parse(responseJSON["accountCreated"]);
			onSignUpEvent(created, errDesc);
		}
		
	}

	IEnumerator ResetAccountPassword(string password, string newPassword, string confirmPassword)
	{
		Dictionary<string,string> myParams = new Dictionary<string, string>()
		{
			{ "oldPassword", password },
			{ "newPassword", newPassword },
			{ "confPassword", confirmPassword },
		};
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(ROOT_SERVICE_URL + RESET_PASSWORD_SERVICE_URL, myParams, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result == null) {
			onResetPasswordEvent(false, "Error, Please try again.");
		} else {
			var responseJSON = JSON.Parse(result);
			string err = responseJSON["error"];
			// Success means the reply's result parses to 0, e.g. result 0 with an empty error
			// gives (true, ""); any other number gives false with the error text.
			bool created = int.Parse(responseJSON["result"]) == 0 ? true : false;
			onResetPasswordEvent(created, err);
		}
		
	}



	IEnumerator ForgotAccountPassword(string email, string password)
	{
		Dictionary<string,string> myParams = new Dictionary<string, string>()
		{
			{ "password", password },
			{ "email", email },
		};
		
		// Sent without the auth header; the reply is read the same way as for reset, with result 0
		// meaning success.
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(ROOT_SERVICE_URL + FORGOT_PASSWORD_SERVICE_URL, myParams, null));
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result == null) {
			onForgotPasswordEvent(false, "Error, Please try again.");
		} else {
			var responseJSON = JSON.Parse(result);
			string err = responseJSON["error"];
			bool created = int.Parse(responseJSON["result"]) == 0 ? true : false;
			onForgotPasswordEvent(created, err);
		}
		
	}




	/// <summary>
	/// Posts the stored fbtoken to fbLogin. A failure raises the shared onLoginWebServiceEvent with
	/// false, while success raises onfbloginSuccessEvent with the service token and username
	/// instead.
	/// </summary>
	IEnumerator GetAuthorizationTokenLoginFB() {
		
		
		
		Dictionary<string,string> myParams = new Dictionary<string, string>()
		{
			{ "token", fbtoken },
		};
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(ROOT_SERVICE_URL + "fbLogin", myParams, null));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result == null) {
			onLoginWebServiceEvent(false);
		} else {

			var responseJSON = JSON.Parse(result);
			token = responseJSON["token"];

			string username = responseJSON["username"];
			// The header is rebuilt rather than updated, so only the newest token is sent.
			header = new Dictionary<string, string>();
			header.Add("Authorization", "bearer " + token);
			onfbloginSuccessEvent(token, username);
		}
		
	}
	
	/// <summary>
	/// Password login posts with WWW directly instead of going through processREQUEST, logs its own
	/// error and raises onLoginWebServiceEvent on both outcomes.
	/// </summary>
	IEnumerator GetAuthorizationTokenLogin() {

		
		
		WWWForm form = new WWWForm();
		form.AddField("username", username);
		form.AddField("password", password);
		string rqt = ROOT_SERVICE_URL+"token";
		Debug.Log("****** calling login on :" + rqt);
		WWW www = new WWW(rqt, form.data, form.headers);
		
		yield return www;
		if (www.error != null && www.error != string.Empty) {
			Debug.Log ("****ERROR: "+www.error );
			onLoginWebServiceEvent(false);
		} else {
			Debug.Log("on login response received");

			JSONNode respNode = JSON.Parse(www.text);
			token = respNode["token"]; 

			header = new Dictionary<string, string>();
			header.Add("Authorization", "bearer " + token);
			// Analytics gets the username only when a non-empty one was given to Login.
			if (this.username != null && this.username!=string.Empty) {
                Singleton<AnalyticsService>.Instance.setLoggedUsername(this.username);
				
			}
			onLoginWebServiceEvent(true);
		}
	}

	
	/// <summary>
	/// Fetches the product list for the current platform with the auth header; when the request
	/// fails nothing is parsed and IAPManager is not updated.
	/// </summary>
	IEnumerator _GETAllProducts() {


		string url = ROOT_SERVICE_URL + ALL_PRODUCTS_SERVICE_URL + CurrentPlatform();
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(url, null, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result != null) {
			ParseAllProductsInfo(result);
		}
		
	}


	IEnumerator _GETTopPlayers() {
		string url = ROOT_SERVICE_URL + TOP_PLAYERS_SERVICE_URL;
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(url, null, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result != null) {
			// The raw text is cached before parsing, so the next GETTopPlayers call skips the
			// network.
			this.topPlayersRst = result;
			ParseTopPlayersInfo(result);
		}
	}

	IEnumerator ContactSupportRqt(string email, string message, string processor, string version) {


		Dictionary<string,string> myParams = new Dictionary<string, string>()
		{
			{ "bugEmailReturn", email },
			{ "bugInfo", message },
			{ "processor", processor },
			{ "appversion", version },
		};
		string url = ROOT_SERVICE_URL + SUPPORT_SERVICE_URL;
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(url, myParams, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result != null) {
			onSupportWebServiceEvent( true );
		} else {
			onSupportWebServiceEvent( false );
		}
	}

	/// <summary>
	/// Fills three lists from players.items (low, medium and high) plus the header text. When Parse
	/// returns null, the event still fires with an empty TopPlayersMdl.
	/// </summary>
	private void ParseTopPlayersInfo(string serviceResponse) {

		var responseJSON = JSONNode.Parse(serviceResponse);


		TopPlayersMdl topPlayers = new TopPlayersMdl();

		if (responseJSON!=null) {
			var players = responseJSON["players"];
			var playersItems = players["items"];
            topPlayers.HeaderTxt = responseJSON["header"];
			topPlayers.LevelLow = parseTopPlayers(playersItems["low"]);
			topPlayers.LevelMedium = parseTopPlayers(playersItems["medium"]);
            topPlayers.LevelHigh = parseTopPlayers(playersItems["high"]);
        }


        onTopPlayersEvent(topPlayers);


	}
	
	/// <summary>
	/// Maps each array element to a TopPlayerMdl, reading position and avatar as ints; an empty
	/// array yields an empty list.
	/// </summary>
	private List<TopPlayerMdl> parseTopPlayers(JSONNode playersObj) {
	
		List<TopPlayerMdl> lstTopPlayers = new List<TopPlayerMdl>();

		if (playersObj.AsArray.Count > 0) {
			 
			for (int i = 0; i < playersObj.AsArray.Count; i++) {
				
				var itemNode = playersObj[i];
				TopPlayerMdl topPlayerMdl = new TopPlayerMdl();
								
				topPlayerMdl.playerName = itemNode["name"];
				topPlayerMdl.position = itemNode["position"].AsInt;
				topPlayerMdl.avatarId = itemNode["avatar"].AsInt;
				topPlayerMdl.profilePicUrl = itemNode["profile"];
				topPlayerMdl.value = itemNode["value"];
                lstTopPlayers.Add (topPlayerMdl);
			}
		}
		
		return lstTopPlayers;
	}


	IEnumerator _GETHallOfFame() {
		string url = ROOT_SERVICE_URL + HALL_OF_FAME_SERVICE_URL;
		
		CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(url, null, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result != null) {
			this.hallOfFameRst = result;
			ParseHallOfFameInfo(result);
		}
	}

	
	public void GETAllProducts() {
		// Unlike hall of fame and top players, the product list is fetched on every call and never
		// cached.
		StartCoroutine("_GETAllProducts");
	}


	/* simple get hall*/
	public void GETHallOfFame() {
		// A cached non-empty reply is reparsed and the event fires at once; otherwise the fetch
		// coroutine raises it when the reply arrives, and not at all if the request fails.
		if (hallOfFameRst != null && this.hallOfFameRst!=string.Empty) {
			ParseHallOfFameInfo(this.hallOfFameRst);
		} else {
			StartCoroutine("_GETHallOfFame");
		}
	}
	
	/* simple top players*/
    public void GETTopPlayers()
    {
		// Same cache rule as GETHallOfFame, using the top-players text.
		if (topPlayersRst != null && this.topPlayersRst!=string.Empty) {
			ParseTopPlayersInfo(this.topPlayersRst);
		} else {
			StartCoroutine("_GETTopPlayers");
		}
	}
    
	
	/// <summary>
	/// Builds one flat list from players.items plus the header text, mapping each item with the
	/// same fields as parseTopPlayers, then raises onHallOfFameEvent.
	/// </summary>
	private void ParseHallOfFameInfo(string serviceResponse) {
		
		var responseJSON = JSONNode.Parse(serviceResponse);

		
		HallOfFameMdl hallOfFame = new HallOfFameMdl();
		List<TopPlayerMdl> topPlayersLst = new List<TopPlayerMdl>();		
		
		var playersJSON = responseJSON;
		var playersItems = playersJSON["players"]["items"];

        hallOfFame.HeaderTxt = playersJSON["header"];
		
		for (int j = 0; j < playersItems.AsArray.Count; j++) {
			
			var itemNode = playersItems[j];
			TopPlayerMdl topPlayerMdl = new TopPlayerMdl();
			topPlayerMdl.playerName = itemNode["name"];
			topPlayerMdl.position = itemNode["position"].AsInt;
			topPlayerMdl.avatarId = itemNode["avatar"].AsInt;
			topPlayerMdl.profilePicUrl = itemNode["profile"];
			topPlayerMdl.value = itemNode["value"];
			topPlayersLst.Add (topPlayerMdl);
		}
		
		hallOfFame.TopPlayers = topPlayersLst;
		
		onHallOfFameEvent(hallOfFame);
	}
		
		
	
	
	/// <summary>
	/// Reads each element of items into an IAPProductInfo. The price comes from the product_prize
	/// key, loads becomes the amount, and active and promo_times are kept as ints. The whole list
	/// is handed to IAPManager.SetProductsInfo.
	/// </summary>
	private void ParseAllProductsInfo(string serviceResponse) {

		var responseJSON = JSONNode.Parse(serviceResponse);

		List<IAPProductInfo> productLst = new List<IAPProductInfo>();
		for (int i = 0; i < responseJSON["items"].AsArray.Count; i++) {
			IAPProductInfo productInfo = new IAPProductInfo();
			productInfo._id = responseJSON["items"][i]["id"];
			productInfo._productID = responseJSON["items"][i]["product_id"];
			productInfo._productDescription = responseJSON["items"][i]["product_description"];
			productInfo._productPrice = responseJSON["items"][i]["product_prize"].AsFloat;
			productInfo._productAmount = responseJSON["items"][i]["loads"].AsInt;
			productInfo._isActive = responseJSON["items"][i]["active"].AsInt;
            productInfo._productPlatform = responseJSON["items"][i]["processor"];
            productInfo._promoTimes = responseJSON["items"][i]["promo_times"].AsInt;
            productLst.Add(productInfo);
		}

		Singleton<IAPManager>.Instance.SetProductsInfo(productLst);
		
	}


	public void ValidatePurchase(string base64PurchaseData, string key) {
		
		// The address is built before the coroutine starts, with the platform appended, so Android
		// and iOS receipts go to different paths.
		string url = ROOT_SERVICE_URL + VALIDATE_PURCHASE_SERVICE_URL + CurrentPlatform();
		Debug.Log("url:"+url);
		StartCoroutine( _ValidatePurchase(url, base64PurchaseData, key) );
		
	} 
	
	IEnumerator _ValidatePurchase(string url, string base64PurchaseData, string key) {

        Dictionary<string, string> myParams = new Dictionary<string, string>()
        {
            {"purchaseData", base64PurchaseData},
            {"purchaseKey", key},
        };

        // Sent with the auth header, so a login must have completed first.
        CoroutineResponse coroutineResponse = new CoroutineResponse(this, processREQUEST(url, myParams, header));
		
		yield return coroutineResponse.coroutine;
		string result = (string)coroutineResponse.result;
		if (result == null) {
			Debug.Log(" ***********  ERROR on PURCHASE:");
		} else {

			processPurchaseResponse(result);
		}
	}

	/// <summary>
	/// Result 0 reports the applied amount and new balance to IAPManager. Any other result passes
	/// the first entry of the error array, if there is one, to setError. For result 0 or 1 the
	/// stored receipt keyed by PurchaseKey is removed; other results leave it. Any exception is
	/// caught and ignored, so no IAPManager call follows a throw.
	/// </summary>
	void processPurchaseResponse(string serviceResponse) {
		try {
			Debug.Log("****** on processPurchaseResponse " + serviceResponse);
			JSONNode responseJSON = JSONNode.Parse(serviceResponse);
			Debug.Log("****** on responseJSON " + responseJSON["result"].AsInt);
			if (responseJSON["result"].AsInt == 0) {
				int amountApplied = responseJSON["AmountApplied"].AsInt;
				double balance = responseJSON["Balance"].AsDouble;
				Singleton<IAPManager>.Instance.setSuccessPurchase(amountApplied, balance);
				
			} else if (responseJSON["error"].Count > 0){
				string errors = responseJSON["error"][0];
				Singleton<IAPManager>.Instance.setError(errors);
			}
			
			if (responseJSON["result"].AsInt == 0 || responseJSON["result"].AsInt == 1 ) {
				string purchaseKey = responseJSON["PurchaseKey"].Value;
				Debug.Log("****** Removing with Key  " );
				IAPManager.RemoveReceipt(purchaseKey);	
			}
			
		} catch (Exception) {
			
		}
		
	}

	#region SERVICE_EVENTS
	/// <summary>
	/// In these signatures the bool reports success; in the sign-up, reset and forgot ones the
	/// string carries the server's error text or the fixed retry message.
	/// </summary>
	[Serializable]
	public delegate void loginWebServiceEvent(bool successResponse);
	public delegate void fbloginSuccessEvent(string token, string username);
	public delegate void topPlayersServiceEvent(TopPlayersMdl topPlayers);
	public delegate void hallOfFameServiceEvent(HallOfFameMdl hallOfFame);
	public delegate void resetPasswordEvent(bool successResponse, string errorResponse);
	public delegate void forgotPasswordEvent(bool successResponse, string errorResponse);
	

	public delegate void signupEvent(bool successResponse, string errorResponse);
	
	public delegate void SupportWebServiceEvent(bool successResponse);
	
	#endregion
}
