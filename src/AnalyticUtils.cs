/*
 * Names for analytics actions and parameters, plus two payload classes that flatten table data
 * into dictionaries. AnalyticTableSummaryData builds on the basic payload by appending outcome,
 * points and amount to the dictionary the base returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameAnalytics
{
    public static string ACTION_LOGIN = "Login";
    public static string ACTION_SIGNUP = "Signup";
    public static string ACTION_STORE_PURCHASE = "Store Purchase";
    public static string ACTION_STORE_COMPLETE = "Store Complete";
    public static string ACTION_TABLE_JOIN = "Join";
    public static string ACTION_TABLE_ANTE = "Ante";
    public static string ACTION_TABLE_DRAW = "Draw";
    public static string ACTION_TABLE_FIGHT = "Fight";
    public static string ACTION_TABLE_FOLD = "Fold";
    public static string ACTION_TABLE_LEAVE = "Leave";
    public static string ACTION_TABLE_OUTCOME = "Outcome";

    public static string PARAM_SCOPE = "scope";
    public static string PARAM_USERNAME = "username";
    public static string PARAM_ACTION = "action";
    public static string PARAM_VERSION = "version";
    public static string PARAM_DATA = "data";
    public static string PARAM_BALANCE = "balance";
    public static string PARAM_LOGIN = "login";
    public static string PARAM_TABLE_ID = "tid";
    public static string PARAM_TABLE_NAME = "table name";
    public static string PARAM_TABLE_ANTE = "ante";
    public static string PARAM_HAND_ID = "hand";
    public static string PARAM_PLAYER = "player";
    public static string PARAM_OUTCOME = "outcome";
    public static string PARAM_TONGITS_POINTS = "points";
    public static string PARAM_AMOUNT = "amount";

    public static string VALUE_LOGIN_DEFAULT = "default";
    public static string VALUE_LOGIN_FACEBOOK = "facebook";

    public static string SCOPE_TABLE = "table";
    public static string SCOPE_LOBBY = "lobby";
}

public class AnalyticTableDataBasic
{
    public int tid;
    public int hand;
    public string table;
    public double ante;

    /// <summary>
    /// Only tid, hand and ante go in; the table field is left out. The literal keys match the
    /// values of PARAM_TABLE_ID, PARAM_HAND_ID and PARAM_TABLE_ANTE.
    /// </summary>
    public virtual Dictionary<string,object> ToDictionary()
    {
        Dictionary<string,object> dict = new Dictionary<string, object>();
        dict.Add ("tid", this.tid);
        dict.Add ("hand", this.hand);
        dict.Add ("ante", this.ante);
        return dict;
    }
}

public class AnalyticTableSummaryData:AnalyticTableDataBasic
{
    public static string OUTCOME_WIN = "win";
    public static string OUTCOME_LOSE = "lose";

    public string outcome;
    public int points;
    public double amount;

    public override Dictionary<string,object> ToDictionary()
    {
        // Dictionary.Add throws on a repeated key, so keys added here must differ from the base
        // ones. Example: tid 5, hand 2, ante 10, outcome "win", points 0, amount 50 gives six
        // entries.
        Dictionary<string,object> dict = base.ToDictionary();
        dict.Add ("outcome", this.outcome);
        dict.Add ("points", this.points);
        dict.Add ("amount", this.amount);
        return dict;
    }
}
