/*
 * Represents one payout rule from a "ttl:rule:perc:amount" record and turns it into a display
 * label. The rule constants are distinct powers of two, but getRuleDesc matches only single
 * values, so a combined value shows as "-". processData resets winByTongits to false through init.
 * To get the "TONGITS" label, set winByTongits after processData runs.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

public class WinRuleMdl 
{

    public const int _RULE_WIN_HAND = 1;
	public const int _RULE_BONUS_CARD = 2;
	public const int _RULE_BURN = 4;
	public const int _RULE_SECRET = 8;
	public const int _RULE_ESCALERA = 64;
	public const int _RULE_DECK_RUNS_OUT = 128;

    /*NEW RULES FOLD AND DRAW*/
    public const int _RULE_DRAW_CHALLENGE = 16;
    public const int _RULE_FOLD_CHALLENGE = 32;
    public const int _RULE_FOLD_LEAVE_TABLE = 256;
    public const int _RULE_FOLD_TIMEDOUT = 512;
    
    public bool winByTongits;

    public WinRuleMdl()
    {
        
    }
    
    public int ttl { get; private set;} 
    public int ruleVal { get; private set;}
    public double perc { get; private set;}
    public double win_amt { get; private set;}
	
	private void init() 
	{
	    ttl = 0;
        ruleVal = 0;
        perc = 0.0;
        win_amt = 0.0;
        winByTongits = false;
	}
	
	public void processData(string dataStr) 
	{
		init();
		//2:16:55:350.00
		string[] dataArr = dataStr.Split(new char[] {':'});
		ttl = int.Parse(dataArr[0]);
		ruleVal = int.Parse(dataArr[1]);
		perc = double.Parse(dataArr[2], CultureInfo.InvariantCulture);
		win_amt = double.Parse(dataArr[3], CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Any value that is not exactly one constant, such as 24 (8 plus 16), falls through to "-".
	/// </summary>
	private string getRuleDesc(int val) 
	{
	    string desc = "-";
	    switch (val) 
	    {
	        case _RULE_WIN_HAND:
                desc = winByTongits ? "TONGITS" : "WIN"; 
                break;
            case _RULE_BONUS_CARD: 
                desc = "WILD CARD";
                break;
            case _RULE_BURN: 
                desc = "BURNED"; 
                break;
            case _RULE_SECRET: 
                desc = "SECRET"; 
                break;
            case _RULE_ESCALERA: 
                desc = "ESCALERA"; 
                break;
            case _RULE_DECK_RUNS_OUT: 
                desc = "DECK RUNS OUT"; 
                break;
            case _RULE_DRAW_CHALLENGE:
                desc = "LOSE FIGHT";
                break;
            case _RULE_FOLD_CHALLENGE:
                desc = "FOLD DRAW";
                break;
            case _RULE_FOLD_LEAVE_TABLE:
                desc = "FOLD - LEAVE TABLE";
                break;
            case _RULE_FOLD_TIMEDOUT:
                desc = "FOLD - TIMEDOUT";
                break;
            default:
                break;
	    }
	    return desc;
	}
	
	/// <summary>
	/// With ttl 2, rule 16 and perc 55, this gives "2 LOSE FIGHT (55%)". Any non-zero extraType
	/// inserts extraDtl, giving "2 LOSE FIGHT x (55%)". A ttl or perc of 0 drops that part, and
	/// perc is formatted in the current culture.
	/// </summary>
	public string toString(string extraDtl = "", int extraType = 0) 
	{
		string winModeStr = string.Empty;
		string ttlStr = ttl > 0 ? ttl.ToString() + " " : string.Empty;
		string ruleStr = getRuleDesc(ruleVal);
		string percStr = perc > 0 ? " (" + perc.ToString() + "%)" : string.Empty;

        if (extraType == 0) 
        {
            winModeStr = ttlStr + ruleStr + percStr;
        }		
        else 
        {
            winModeStr = ttlStr + ruleStr + " " + extraDtl + percStr;
		}
		return winModeStr;
	}
}
