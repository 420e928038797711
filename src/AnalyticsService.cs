/*
 * Builds and sends analytics custom events through Unity Analytics. init stores the version and
 * username. initRequest creates the request dictionary that setUsername, resetUsername,
 * setBalance, Add and sendRequest all use, so it must run before them. Callers fill in parameters
 * and then call sendRequest with an action name; the dictionary is kept between sends, so
 * parameters build up until initRequest runs again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsService : Singleton<AnalyticsService>
{
    public string username;
    public string version;
    private Dictionary<string, object> _analyticRequest;

    protected AnalyticsService ()
	{
	}

    public void init (string version, string username = "")
    {
        this.username = username;
        this.version = version;
    }

    public void initRequest()
    {
        this._analyticRequest = new Dictionary<string, object>();
        this._analyticRequest.Add(GameAnalytics.PARAM_USERNAME, this.username);
        this._analyticRequest.Add(GameAnalytics.PARAM_VERSION, this.version);
    }

    public void setLoggedUsername(string _username)
    {
        this.username = _username;
    }

    public void setUsername(string _username)
    {
        // The request username is replaced only when the key is absent or the stored username is
        // null or empty, so a logged-in username is kept.
        if (this._analyticRequest.ContainsKey(GameAnalytics.PARAM_USERNAME) && (this.username != null && this.username != string.Empty))
        {
        }
        else
        {
            this._analyticRequest[GameAnalytics.PARAM_USERNAME] = _username;
        }
    }

    /// <summary>
    /// Puts the stored username back into the request, undoing a setUsername.
    /// </summary>
    public void resetUsername()
    {
        if (this._analyticRequest.ContainsKey(GameAnalytics.PARAM_USERNAME))
        {
            this._analyticRequest[GameAnalytics.PARAM_USERNAME] = this.username;
        }
        else
        {
            this._analyticRequest.Add(GameAnalytics.PARAM_USERNAME, this.username);
        }
    }

    public void setBalance(double balance)
    {
        if(this._analyticRequest.ContainsKey(GameAnalytics.PARAM_BALANCE))
        {
            this._analyticRequest[GameAnalytics.PARAM_BALANCE] = balance;
        }
        else
        {
            this._analyticRequest.Add(GameAnalytics.PARAM_BALANCE, balance);
        }
    }

    public void Add(string param, object value)
    {
        if(this._analyticRequest.ContainsKey(param))
        {
            this._analyticRequest[param] = value;
        }
        else
        {
            this._analyticRequest.Add(param, value);
        }

    }

    public void sendRequest(string action)
    {
        // An event goes out only when both the action and the request username are non-empty.
        if(action != null && action != string.Empty)
        {
            if(this._analyticRequest[GameAnalytics.PARAM_USERNAME] != null && (this._analyticRequest[GameAnalytics.PARAM_USERNAME] as string) != string.Empty)
            {
                try
                {
                    Debug.Log("Analytics CustomEvent: " + action);
                    Debug.Log("Analytics Username: " + this.username);

                    Analytics.CustomEvent(action, this._analyticRequest);
                }
                catch(Exception err)
                {
                    Debug.Log("Analytics Error " + err.Message);
                }
            }
        }
    }

}
