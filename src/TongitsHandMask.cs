/// <summary>
/// Bit flags for hand kinds. Each constant is a distinct power of two, so one mask can combine
/// several of them with bitwise OR, and TongitsHandMdl tests each one with AND.
/// </summary>
public class TongitsHandMask 
{
    public const int VISIBLE_MASK = 2;
	public const int SECRET_MASK = 4;	
	public const int PLAYERS_CARDS_MASK = 16;
	public const int ONE_OF_A_KIND_MASK = 32;
	public const int STRAIGHT_FLUSH_MASK = 64;
	public const int MELD_MASK = 128;
	public const int ESCALERA_MASK = 256;
	public const int MEGAJACKPOT_MASK = 512;
    
    public TongitsHandMask() {}
}
