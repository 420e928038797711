/*
 * Holds one player's loss summary parsed from "name|rules|points". The rules are split on
 * apostrophes and each piece is parsed by a WinRuleMdl. The win_amt of every parsed rule is added
 * into ttl_lose_amt.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class WinSummaryMdl
{
    public WinSummaryMdl() 
    {   
    }
    public string playerName { get; set;}
	
	public int tongitsPoints { get; set;}
	
	public List<WinRuleMdl> rulesList { get; set;}

    public double ttl_lose_amt { get; set;}

	public void processData(string dataStr)
	{
        ttl_lose_amt = 0;
		//2|16:1:15:525.000` 2|16:2:10:420.000` 2|16:5:5:105.000`| 2|2`  4|16:1:35:0.000
		string[] playerDataArr = dataStr.Split(new char[] { '|' });
		
		playerName = playerDataArr[0];
		// The points come from the third field and the rules from the second. For example,
		// "p|2:16:55:350.00'1:1:0:10.5|3" gives two rules, ttl_lose_amt 360.5 and tongitsPoints 3.
		tongitsPoints = int.Parse(playerDataArr[2]);
		string rulesStr = playerDataArr[1];
		string[] rulesArr = rulesStr.Split(new char[] { '\'' });
        rulesList = new List<WinRuleMdl>();
        foreach (string str in rulesArr)
        {
            // Empty pieces, such as one left by a trailing apostrophe, are skipped.
            if (str != string.Empty)
            {
                WinRuleMdl winRule = new WinRuleMdl();
                winRule.processData(str);
                ttl_lose_amt += winRule.win_amt;
                rulesList.Add(winRule);
            }
        }
	}
}
