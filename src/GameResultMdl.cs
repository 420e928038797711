/*
 * Holds the outcome of one finished game: the winner's details, a per-player summary list and the
 * win method with its display label. processWinnerData reads a pipe-delimited winner record and
 * marks the result as declared. processWtdData splits a backtick-delimited string and hands each
 * piece to a new WinSummaryMdl, which parses its own segment. Setting winMethod also updates
 * winByTongits, so the flag and the label stay in step only when the method is set through that
 * setter.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

public class GameResultMdl
{
    public const int WIN_TYPE_DEFAULT = 0;
	public const int WIN_TYPE_DRAW = 1;
	public const int WIN_TYPE_DECK_RUNS_OUT = 2;
	public const int WIN_TYPE_TONGITS = 3;

    public GameResultMdl()
    {
        this.winByTongits = false;
        this.declared = false;
    }

    public bool winByTongits { get; set; }
    public bool declared;

    public double TotalWon;
    public double TotalRake;
    public double TotalNet;

    public int winnerPosition { get; set; }
    public string winnerName { get; set; }
    public double winnerAmount { get; set; }
    public int winnerTongitsPoints { get; set; }
    public double winnerPotAmount { get; set; }

    public List<WinSummaryMdl> winSummaryData { get; set; }


    /// <summary>
    /// Expects at least five pipe-separated fields in the order position, name, amount, tongits
    /// points and pot. Each call overwrites the previous winner values instead of adding to them.
    /// </summary>
    public void processWinnerData(string dataStr)
    {
        declared = true;

        string[] dataArr = dataStr.Split('|');

        winnerPosition = int.Parse(dataArr[0]);
        winnerName = dataArr[1];
        winnerAmount = double.Parse(dataArr[2], CultureInfo.InvariantCulture);
        winnerTongitsPoints = int.Parse(dataArr[3]);
        // An empty fifth field counts as a pot of 0. A missing fifth field throws instead.
        winnerPotAmount = (dataArr[4] != string.Empty) ? double.Parse(dataArr[4], CultureInfo.InvariantCulture) : 0;

        // The reported winnerAmount includes the pot. For example, "2|x|100.5|3|20" gives
        // winnerAmount 120.5 and winnerPotAmount 20.
        winnerAmount = winnerAmount + winnerPotAmount;
    }

    public void processWtdData(string dataStr)
    {
        // On null or empty input, winSummaryData keeps whatever it held before, which may be null.
        if (dataStr != null && dataStr != string.Empty)
        {
            string[] dataStrArr = dataStr.Split(new char[] { '`' });
            winSummaryData = new List<WinSummaryMdl>(dataStrArr.Length);

            foreach (string str in dataStrArr)
            {
                WinSummaryMdl win_summary = new WinSummaryMdl();
                win_summary.processData(str);
                winSummaryData.Add(win_summary);
            }
        }
    }

    private int _winMethod;
    /// <summary>
    /// This property is write-only. winMethodDesc reads the backing field, so an unset method reads
    /// as 0, which is "WIN".
    /// </summary>
    public int winMethod
    {
        set
        {
            _winMethod = value;
            winByTongits = (_winMethod == WIN_TYPE_TONGITS) ? true : false;
        }
    }

    public string winMethodDesc
    {
        get
        {
            string retVal = string.Empty;
            // A code outside the four constants gives an empty label.
            switch (_winMethod)
            {
                case WIN_TYPE_DEFAULT: retVal = "WIN"; break;
                case WIN_TYPE_DRAW: retVal = "DRAW"; break;
                case WIN_TYPE_DECK_RUNS_OUT: retVal = "DECK RUN OUT"; break;
                case WIN_TYPE_TONGITS: retVal = "TONGITS"; break;
            }
            return retVal;
        }
    }
}
