using System.Collections.Generic;

/// <summary>
/// Leaderboard split into three level brackets under one header.
/// </summary>
public class TopPlayersMdl
{
    
    public TopPlayersMdl()
    {
    }

    public string HeaderTxt { get; set; }

    public List<TopPlayerMdl> LevelLow { get; set; }
    public List<TopPlayerMdl> LevelMedium { get; set; }
    public List<TopPlayerMdl> LevelHigh { get; set; }
}
