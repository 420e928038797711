/*
 * Declares server and game setup hooks with empty bodies, so calling them does nothing.
 */
using UnityEngine;

public class TrainingServer : GameMonoBehaviour {

	public void initServer(){
	}

	public void initGame(){
	}

	public void nextGame(){
	}
	
}
