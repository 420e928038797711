
/// <summary>
/// One leaderboard row. value is display text, not a number.
/// </summary>
public class TopPlayerMdl 
{
   public int position;
   public string playerName;
   public int avatarId;
   public string profilePicUrl;
   public string value;
}
