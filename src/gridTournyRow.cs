/*
 * A tournament grid row whose set-only properties write name, schedule and player count straight
 * into its Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class gridTournyRow : GridRow {

	public Text tournamentTxtObj;
	public Text scheduleTxtObj;
	public Text playersTxtObj;
	
	public string tournamentTxt 
	{
		set 
		{
			this.tournamentTxtObj.text = value;
		}
	}
	
	public string scheduleTxt {
		set {
			this.scheduleTxtObj.text = value;
		}
	}
	public string playersTxt {
		set {
			this.playersTxtObj.text = value;
		}
	}
}
