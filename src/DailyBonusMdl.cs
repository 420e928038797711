/// <summary>
/// Holds daily bonus amounts and limits; hasBonus is true only when dailyBonus is above zero.
/// </summary>
public class DailyBonusMdl
{
	public double dailyBonus;
	public double nextBonus;
	public double maxBonus;
	public int maxCount;
	public bool applied;
	public DailyBonusMdl () { }

	public bool hasBonus
	{
		get
		{
			return this.dailyBonus > 0 ? true : false;
		}
	}
}
