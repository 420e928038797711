using System;
using System.Globalization;

/// <summary>
/// Tournament entrant, parsed from "name'stack".
/// </summary>
public class TournyRegisteredPlayersMdl 
{
    public TournyRegisteredPlayersMdl () {}
    
    public string playerName {get; private set;}
	
	public double playerStack {get; private set;}
	
	public void processData(string dataStr) 
	{
		string[] playerArr = dataStr.Split(new char [] {'\''});
		playerName = playerArr[0];
		playerStack = double.Parse(playerArr[1], CultureInfo.InvariantCulture);
	}

}
