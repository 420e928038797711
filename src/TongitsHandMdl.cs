/*
 * Represents one hand of cards: a bit mask of hand kinds plus the summed value of its cards. The
 * hand is filled either from CardMdl objects or from a "mask-id'id'..." string. Both routes reset
 * state through init, add up each card's val, and sort by rank and then by suit. The flag
 * properties test the mask through hasMask. handCompareId joins the card ids so that
 * TongitsHandsMdl.addHand can reject a hand it already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TongitsHandMdl 
{

    public const int SORT_ORDER_RANK = 1;
    public const int SORT_ORDER_SUIT = 0;
    
    public TongitsHandMdl()
    {
        init();
    }
    
    /// <summary>
    /// A mask of 0 means no kind, so every flag property reads false.
    /// </summary>
    public int mask { get; protected set; }
    public List<CardMdl> cards { get; protected set; }
	public int val { get; protected set; }
	public string lastCardId { get; protected set; }
    
    #region hand type properties
	
	public bool isVisible { get { return hasMask(TongitsHandMask.VISIBLE_MASK); } }
	public bool isStraightFlush { get { return hasMask(TongitsHandMask.STRAIGHT_FLUSH_MASK); } }
	public bool isOneOfAKind { get { return hasMask(TongitsHandMask.ONE_OF_A_KIND_MASK); } }

	public bool isSecret { get { return hasMask(TongitsHandMask.SECRET_MASK); } }
	public bool isPlayerCards { get { return hasMask(TongitsHandMask.PLAYERS_CARDS_MASK); } }

	public bool isMeld { get { return hasMask(TongitsHandMask.MELD_MASK); } }
	public bool isEscalera { get { return hasMask(TongitsHandMask.ESCALERA_MASK); } }	
	public bool isMJP { get { return hasMask(TongitsHandMask.MEGAJACKPOT_MASK); } }
	    
	#endregion
	
	#region Hand methods
	
	protected void init() 
	{
	    val = 0;
		mask = 0;
		cards = new List<CardMdl>();
		// lastCardId stays "__" unless the string form of processData sets it.
		lastCardId = "__";
	}
	
	#endregion
	
	#region Process data
	/// <summary>
	/// Copies the card references into a new list, so sorting never reorders the caller's list.
	/// </summary>
	public void processData(int _mask, List<CardMdl> _cards) 
	{
	    init();
	    
		mask = _mask;
		
		int card_val = 0;
		cards = new List<CardMdl>(_cards.Count);
		foreach (CardMdl cInd in _cards) 
		{
		    cards.Add(cInd);
		    card_val += cInd.val;
		}
		val = card_val;
		sortCards(SORT_ORDER_RANK);
	}	
	
	public void processData(string dataStr) 
	{
		init();

		// The dash must come after at least one character. An input with no dash, or a leading
		// dash, leaves the hand empty with mask 0.
		if (dataStr != null && dataStr != string.Empty && dataStr.IndexOf("-") > 0) 
		{
			// Text after a second dash is ignored. For example, "144-x'y" gives mask 144 (MELD
			// plus PLAYERS_CARDS), two cards with ids x and y, and lastCardId "y".
			string[] handArr = dataStr.Split(new char[] {'-'});
			mask = int.Parse(handArr[0]);
			string cardsStr = handArr[1];
			string[] cardIdsArr = cardsStr.Split(new char[] { '\'' });
			int cards_val = 0;
			foreach (string cardId in cardIdsArr) 
			{
				CardMdl card = new CardMdl(null);
				card.cardId = cardId;
				cards.Add(card);
				// Each card's val comes from CardMdl once its cardId has been set.
				cards_val += card.val;
			}
			val = cards_val;
			// Taken before sorting, so this is the last id as it appears in the string, not the
			// highest-ranked card.
			lastCardId = cardIdsArr.Last();
			
			sortCards(SORT_ORDER_RANK);
		}
	}
	#endregion
	
	#region Get Hand properties
	
	public List<string> getCardsIds() 
	{
        List<string> crds = new List<string>(cards.Count);
        foreach (CardMdl cInd in cards) 
        {
            crds.Add(cInd.cardId);
        }
        return crds;
	}
	
	/// <summary>
	/// An unknown sort order leaves the cards unchanged. Both orderings are stable, so cards that
	/// tie on both keys keep their relative order.
	/// </summary>
	public void sortCards(int sort_order)
	{
		switch (sort_order)
		{
		case SORT_ORDER_RANK:
			cards = cards.OrderBy(x => x.rankVal).ThenBy(x => x.suitVal).ToList<CardMdl>();
			break;
		case SORT_ORDER_SUIT:
			cards = cards.OrderBy(x => x.suitVal).ThenBy(x => x.rankVal).ToList<CardMdl>();
			break;
		}

	}
	#endregion

	#region Public properties
	/// <summary>
	/// Joins the card ids in the hand's current order, so two hands with the same cards in the same
	/// order get the same id. An empty hand gives null.
	/// </summary>
	public string handCompareId 
	{
		get
		{	
			string hndComprStr = null;
			if (cards.Count > 0)
			{
				hndComprStr = string.Empty;
				List<CardMdl> tmpCrds = new List<CardMdl>();
				tmpCrds = tmpCrds.Concat(cards).ToList<CardMdl>();
				tmpCrds.OrderByDescending(x => x.val);
				foreach (CardMdl cInd in tmpCrds)
				{
					hndComprStr += cInd.cardId;
				}
			}
			return hndComprStr;
		}
	}
	#endregion
	
	/// <summary>
	/// Replaces the mask and cards, but val and lastCardId keep their previous values. Sorting
	/// assigns a new list, so cards no longer refers to crds.
	/// </summary>
	public void setCards(List<CardMdl> crds, int _mask = 0)
	{
		mask = _mask;
		cards = crds;
		sortCards(SORT_ORDER_RANK);
	}
	
	#region Protected methods
	
	/// <summary>
	/// For example, with mask 144, MELD_MASK (128) gives 144 &amp; 128 = 128, which is true, and
	/// VISIBLE_MASK (2) gives 0, which is false.
	/// </summary>
	protected bool hasMask(int maskVal) 
	{
	    return (mask > 0 && (mask & maskVal) > 0) ? true : false;
	}
	
	#endregion
}
