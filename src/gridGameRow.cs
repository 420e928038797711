/*
 * A games grid row whose set-only properties write into its Text fields and colour two of them:
 * the minimum-join text when it reads "2", and the players text when the player count is above
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class gridGameRow : GridRow {

	public Text arenaTxtObj;
	public Text anteTxtObj;
	public Text playersTxtObj;
	public Text minJoinTxtObj;
	
	private Color twoPlyrColor = new Color (1.0f, 0.3f, 0.1f, 1.0f);
	private Color inTblPlyrColor = new Color (0.0f, 0.2f, 1.0f, 1.0f);
	
	public gridGameRow(){
	}
	
	public void Awake(){
	}
	
	public string arenaTxt {set {
			this.arenaTxtObj.text = value;
		}}
	public string anteTxt {set {
			this.anteTxtObj.text = value;
		}}
	public string playersTxt {set {
			this.playersTxtObj.text = value;
		}}
	/// <summary>
	/// Only the colour changes here; the players text itself comes from playersTxt.
	/// </summary>
	public int players {set {
			if(value>0){
				this.playersTxtObj.color = inTblPlyrColor;
			}else{
				this.playersTxtObj.color = Color.black;
			}
		}}
	public string minJoinTxt {set {
			this.minJoinTxtObj.text = value;
			
			if(value == "2"){
				this.minJoinTxtObj.color = twoPlyrColor;
			}else{
				this.minJoinTxtObj.color = Color.black;
			}
		}}
}
