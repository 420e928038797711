/*
 * Holds all hands at a table, parsed from a colon-separated string whose pieces each go to
 * TongitsHandMdl.processData. Read-only properties filter the list by mask flags: the player's own
 * hand, the non-visible non-secret hands merged into one, visible hands, secret hands, and the
 * straight-flush or one-of-a-kind groups. hands stays null until processData or setHands runs.
 * Until then, every filter property and findCardStr throws a NullReferenceException.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TongitsHandsMdl 
{
    /// <summary>
    /// Filled only by processData, setHands or addHand. addHand does nothing while this is null.
    /// </summary>
    private List<TongitsHandMdl> hands;
    
    public TongitsHandsMdl() {}
    
    private string myhandStr { get; set; }

    private void init() 
    {
        hands = new List<TongitsHandMdl>();
    }
    
    public void SetMyHandSTR(string str)
    {
    	this.myhandStr = str;
    }
    
    public void processData(string dataStr) 
    {
        init();
        // The literal text "null" is treated like a null input and gives an empty list.
        if (dataStr != null && dataStr != "null") 
        { 
            string[] handsStr = dataStr.Split(new char[] {':'});
            foreach (string str in handsStr) 
            {
                // Empty pieces and pieces without a dash after their first character are skipped.
                // For example, "144-a'b::2-c" gives two hands.
                if (str != string.Empty && str.IndexOf("-") > 0) 
                {
                   TongitsHandMdl hnd = new TongitsHandMdl();
                   hnd.processData(str);
                   hands.Add(hnd);
                }
            }
        }
    }
    
    public void addHand(TongitsHandMdl newHand) 
    {
         // A hand counts as a duplicate when it has the same card ids in the same order. Two empty
         // hands both have a null id, so a second empty hand is rejected.
         if (hands != null && hands.Count(x => x.handCompareId == newHand.handCompareId) == 0)
            hands.Add(newHand);
    }
    

    #region Dynamic collection Properties
    
    public TongitsHandMdl playerPlayHand 
    { 
        get 
        {
            // Returns the first hand flagged PLAYERS_CARDS_MASK, or null if there is none.
            return hands.Find(x => x.isPlayerCards == true);
        }
    }
    
    
    public TongitsHandMdl playerFullPlayHand 
    { 
        get 
        {
            // Takes every hand that has neither the VISIBLE nor the SECRET flag, including one
            // already flagged as the player's cards.
            List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible != true).FindAll(x => x.isSecret != true);
            if (otherHnds.Count > 0) 
            { 
                List<CardMdl> otherCrds = new List<CardMdl>();
                foreach (TongitsHandMdl hnd in otherHnds) 
                {
                    if (hnd.cards != null && hnd.cards.Count > 0) 
                    {
                        otherCrds = otherCrds.Concat(hnd.cards).ToList<CardMdl>();                        
                    }
                }
                if (otherCrds.Count> 0) 
                {
                    TongitsHandMdl fullHand = new TongitsHandMdl();
                    // The merged hand carries only the PLAYERS_CARDS flag and is sorted by rank.
                    // For example, hands with masks 16 (3 cards) and 32 (2 cards) merge into one
                    // 5-card hand with mask 16.
                    fullHand.processData(TongitsHandMask.PLAYERS_CARDS_MASK, otherCrds);
                    return fullHand;
                }
                else 
                {
                	return null;
                }
            }
            else 
            {
                return null;
            }
        }
    }
    
    public List<TongitsHandMdl> visibleHands 
    {
        get 
        {
            // Leaves out the player's own cards even when they are flagged visible. Unlike the
            // other list properties below, this one returns an empty list rather than null.
            List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible == true).FindAll(x => x.isPlayerCards != true);
            if (otherHnds.Count > 0) 
                return otherHnds;
            else 
            	return new List<TongitsHandMdl>();
        }
    }
    
    
    public List<TongitsHandMdl> secretHands 
    {
        get 
        {
            // Returns null, not an empty list, when there are no secret hands. The same holds for
            // the straight-flush, one-of-a-kind and playerSecretHands lists.
            List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isSecret == true);
            if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
        }
    }
    
    public List<TongitsHandMdl> playerOpenFullStraightFlushHands
    {
    	get
    	{
    		// Visible straight-flush hands, including any that are also flagged secret.
    		List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible == true)
    												.FindAll(x => x.isStraightFlush == true);
    		if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
    	}
    }
    
    public List<TongitsHandMdl> playerFullStraightFlushHands
    {
    	get
    	{
    		List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible != true)
    												.FindAll(x => x.isStraightFlush == true);
    		if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
    	}
    }
    
    public List<TongitsHandMdl> playerOpenOneOfAKindHands
    {
    	get
    	{
    		// Unlike the straight-flush filters, both one-of-a-kind lists leave out secret hands.
    		List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible == true)
    												.FindAll(x => x.isSecret != true)
    												.FindAll(x => x.isOneOfAKind == true);
    		if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
    	}
    }
    
    public List<TongitsHandMdl> playerOneOfAKindHands
    {
    	get
    	{
    		List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible != true)
    												.FindAll(x => x.isSecret != true)
    												.FindAll(x => x.isOneOfAKind == true);
    		if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
    	}
    }
    
    public List<TongitsHandMdl> playerSecretHands 
    {
        get 
        {
            List<TongitsHandMdl> otherHnds = hands.FindAll(x => x.isVisible != true)
                                                .FindAll(x => x.isSecret == true);
            if (otherHnds.Count > 0) 
                return otherHnds;
            else 
                return null;
        }
    }
    
    #endregion
    
    public void setHands (List<TongitsHandMdl> _hands) 
    {
    	// Stores the caller's list itself, so later addHand calls also add to that list.
    	hands = _hands;
    }

    /// <summary>
    /// Returns true if any visible hand, other than the player's own, holds a card with exactly
    /// this id. Each read of visibleHands builds a new filtered list, and the search stops at the
    /// first match.
    /// </summary>
    public bool findCardStr(string cardStr)
    {
        bool found = false;
        if (visibleHands.Count > 0)
        {
            foreach (TongitsHandMdl open_hand in visibleHands)
            {
                if (open_hand.cards != null && open_hand.cards.Count > 0)
                {
                    foreach (CardMdl card in open_hand.cards)
                    {
                        if (card.cardId.Equals(cardStr))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (found) break;
            }
        }
        return found;
    }
}
