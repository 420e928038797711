using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Per-player points breakdown, parsed from "mask|name|points|tongitsPoints".
/// </summary>
public class WinDetailsDataMdl
{

    public WinDetailsDataMdl()
    {
    }
    
    public int mask { get; private set;}
    
    public string playerName { get; private set;}
	
	public int tongitsPoints { get; private set;}

	public List<double> pointsList { get; private set;}

    public void processData(string dataStr)
	{
        string[] playerPointsArr = dataStr.Split(new char[] { '|' });
		mask = int.Parse(playerPointsArr[0]);
		playerName = playerPointsArr[1];
        string pointsStr = playerPointsArr[2];
        // Points are separated by '\''. Empty entries, such as one left by a trailing separator,
        // are skipped instead of failing to parse.
        string[] pointsArr = pointsStr.Split(new char[] { '\'' });
        List<double> pointsLst = new List<double>();
        foreach (string str in pointsArr)
        {
            if (str != string.Empty)
            {
                double num = double.Parse(str, CultureInfo.InvariantCulture);
                pointsLst.Add(num);
            }
        }
        pointsList = pointsLst;
		tongitsPoints = int.Parse(playerPointsArr[3]);
	
	}

}
