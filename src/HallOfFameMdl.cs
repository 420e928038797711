/*
 * Data holder that pairs a header text with a list of top-player entries.
 */
using System.Collections.Generic;

public class HallOfFameMdl
{
    public HallOfFameMdl()
    {
    }

    public string HeaderTxt { get; set;}
    public List<TopPlayerMdl> TopPlayers { get; set;}
}
