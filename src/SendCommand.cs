using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A command for the game server. ToString is the line sent: "key=value" parts joined by ';', only
/// the parts that were set (a chat message comes Base64 encoded). The tutorial fields stay on the
/// client.
/// </summary>
public class SendCommand
{
	public const char PART_SEP = ';';

	public int commandProperty;
	public string csidProperty;
	public string clientTypeProperty;
	public int tableId;
	public int tableGrid;
	public int movePos;
	public int moveId;
	public double moveAmt;
	public string moveDetails;
	public string message;
	public string quickplayLevel;
	public int maskId;
	public bool requestFullTblsProperty;
	public string osid;
	public string ostoken;

	public bool tutorialHasNewMeld;
	public bool tutorialHasNewConnect;
	public string tutorialDumpCard;
	public string tutorialPickCard;

	public override string ToString()
	{
		List<string> parts = new List<string>();
		parts.Add("cmd=" + commandProperty);
		addPart(parts, "csid", csidProperty);
		addPart(parts, "ctype", clientTypeProperty);
		if (tableId != 0)
		{
			parts.Add("tid=" + tableId);
			parts.Add("grid=" + tableGrid);
			parts.Add("mpos=" + movePos);
			parts.Add("mid=" + moveId);
			parts.Add("mamt=" + moveAmt.ToString(CultureInfo.InvariantCulture));
			addPart(parts, "mdtl", moveDetails);
		}
		addPart(parts, "msg", message);
		addPart(parts, "qlvl", quickplayLevel);
		if (maskId != 0)
		{
			parts.Add("mask=" + maskId);
		}
		if (requestFullTblsProperty)
		{
			parts.Add("full=1");
		}
		addPart(parts, "osid", osid);
		addPart(parts, "ostoken", ostoken);
		return string.Join(PART_SEP.ToString(), parts.ToArray());
	}

	private static void addPart(List<string> parts, string key, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			parts.Add(key + "=" + value);
		}
	}
}
