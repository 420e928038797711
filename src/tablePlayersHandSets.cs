/*
 * Passes table-wide requests to three seat panels, each a playerHandSet found under a container,
 * and relays their callbacks back out through two events. Seats are numbered 0 for top, 1 for
 * right and 2 for left, and every switch and click forwarder keeps that mapping. Awake must run
 * first, because it resolves the three panel scripts and wires their click and change callbacks.
 * New melds are built here as a hand model whose mask adds the visible flag to at most one
 * special-meld flag, while connects are handed to the seat panel. Move-detail strings and hand-set
 * lists are read back per seat.
 */
using UnityEngine;
using System.Collections.Generic;

public class tablePlayersHandSets : GameMonoBehaviour
{
    /// <summary>
    /// These are the child transforms named "handSets" under each container, and each carries the
    /// playerHandSet component used for that seat.
    /// </summary>
    Transform topHandSet, leftHandSet, rightHandSet;
    playerHandSet topSetScript, leftSetScript, rightSetScript;
    public GameObject topHandSetContainer = null;
    public GameObject leftHandSetContainer = null;
    public GameObject rightHandSetContainer = null;
    /// <summary>
    /// Raised with the seat number and the clicked hand, and stays silent when nothing is
    /// subscribed.
    /// </summary>
    public UnityEngine.Events.UnityAction<int, TongitsHandMdl> onHandClickEvent;
    public UnityEngine.Events.UnityAction<int> onHandChangeEvent;
    /// <summary>
    /// Starting hand passed to the mega jackpot and escalera checks, and it is null unless
    /// something assigns it.
    /// </summary>
    public TongitsHandMdl startHnd = null;
    /// <summary>
    /// Set at the end of Awake, so reset does nothing before the panel scripts exist.
    /// </summary>
    bool initialized = false;

    protected override void Awake()
    {
        base.Awake();
        // Each container must be assigned and hold a child named "handSets" with a playerHandSet
        // component, or the following lines throw.
        topHandSet = topHandSetContainer.transform.Find("handSets");
        leftHandSet = leftHandSetContainer.transform.Find("handSets");
        rightHandSet = rightHandSetContainer.transform.Find("handSets");
        topSetScript = topHandSet.GetComponent<playerHandSet>();
        leftSetScript = leftHandSet.GetComponent<playerHandSet>();
        rightSetScript = rightHandSet.GetComponent<playerHandSet>();
        // Each panel gets its own click forwarder to attach the seat number, while all three share
        // one change handler because the panel reports its own position.
        topSetScript.onHandClickEvent = onHandClickTop;
        leftSetScript.onHandClickEvent = onHandClickLeft;
        rightSetScript.onHandClickEvent = onHandClickRight;
        topSetScript.onHandSetChange = onHandSetChange;
        leftSetScript.onHandSetChange = onHandSetChange;
        rightSetScript.onHandSetChange = onHandSetChange;
        initialized = true;
    }

    /// <summary>
    /// Pushes the same game model and force flag to all three panels in turn, with no initialized
    /// check, so it needs Awake to have run.
    /// </summary>
    public void UpdateInfo(GameMdl gm, bool force = false)
    {
        topSetScript.UpdateInfo(gm, force);
        leftSetScript.UpdateInfo(gm, force);
        rightSetScript.UpdateInfo(gm, force);
    }

    void onHandSetChange(int position)
    {
        if (onHandChangeEvent != null)
            onHandChangeEvent(position);
    }

    /// <summary>
    /// Top panel reports as seat 0.
    /// </summary>
    void onHandClickTop(TongitsHandMdl hnd)
    {
        if (onHandClickEvent != null)
            onHandClickEvent(0, hnd);
    }

    /// <summary>
    /// Left panel reports as seat 2, matching case 2 in the seat switches below.
    /// </summary>
    void onHandClickLeft(TongitsHandMdl hnd)
    {
        if (onHandClickEvent != null)
            onHandClickEvent(2, hnd);
    }
    
    /// <summary>
    /// Right panel reports as seat 1.
    /// </summary>
    void onHandClickRight(TongitsHandMdl hnd)
    {
        if (onHandClickEvent != null)
            onHandClickEvent(1, hnd);
    }

    public void reset()
    {
        if (initialized)
        {
            topSetScript.reset();
            leftSetScript.reset();
            rightSetScript.reset();
        }
    }

    /// <summary>
    /// Each panel receives the same id list and decides which of its own hands to mark.
    /// </summary>
    public void highlightHands(List<string> idsList)
    {
        topSetScript.highlightHands(idsList);
        leftSetScript.highlightHands(idsList);
        rightSetScript.highlightHands(idsList);
    }

    public void highlightHandsNone()
    {
        topSetScript.highlightHandsNone();
        leftSetScript.highlightHandsNone();
        rightSetScript.highlightHandsNone();
    }

    public void meldHand(int position, List<CardMdl> meldCards, TongitsHandMdl connectToHand = null)
    {
        // A fresh meld needs no target hand and at least three cards, and any other call is
        // handled as a connect onto connectToHand.
        if (connectToHand == null && meldCards.Count >= 3)
        {
            // setCards is called twice: first with mask 0 so the special-meld checks can see the
            // cards, then again with the final mask.
            TongitsHandMdl mockMdl = new TongitsHandMdl();
            mockMdl.setCards(meldCards, 0);

            // The visible flag is always added on top of any special flag, so a plain new meld gets
            // mask 2 and a straight flush gets 66.
            int mask = TongitsHandMask.VISIBLE_MASK + getMeldHandMask(mockMdl);
            mockMdl.setCards(meldCards, mask);

            // A position outside 0 to 2 builds the model but hands it to no panel.
            switch (position)
            {
                case 0:
                    topSetScript.newMeldHand(mockMdl);
                    break;
                case 1:
                    rightSetScript.newMeldHand(mockMdl);
                    break;
                case 2:
                    leftSetScript.newMeldHand(mockMdl);
                    break;
            }

        }
        else
        { 
            int mask = connectToHand.mask;
            switch (position)
            {
                case 0: 
                    topSetScript.connectHand(meldCards, connectToHand);
                    break;
                case 1:
                    rightSetScript.connectHand(meldCards, connectToHand);
                    break;
                case 2:
                    leftSetScript.connectHand(meldCards, connectToHand);
                    break;
            }
            // Clears highlights on all three panels once the cards are attached, whichever seat
            // received them.
            highlightHandsNone();
        }
        
    }

    /// <summary>
    /// Builds a move string either from the connect details of the two seats other than myPosition,
    /// or from the meld details of myPosition itself.
    /// </summary>
    public string getMeldsMoveDetails(int myPosition, bool fromOpponents)
    {
        string moveDetails = string.Empty;
        string p1Details = string.Empty;
        string p2Details = string.Empty;
        if (fromOpponents)
        {
            switch (myPosition)
            {
                case 0:
                    p1Details += leftSetScript.getConnectsMoveDetails();
                    p2Details += rightSetScript.getConnectsMoveDetails();
                    break;
                case 1:
                    p1Details += topSetScript.getConnectsMoveDetails();
                    p2Details += leftSetScript.getConnectsMoveDetails();
                    break;
                case 2:
                    p1Details += topSetScript.getConnectsMoveDetails();
                    p2Details += rightSetScript.getConnectsMoveDetails();
                    break;
            }

            // Joins the two opponent parts with a backtick only when both are non-empty; for
            // example "A" and "" give "A", while "A" and "B" give "A`B".
            if (p1Details != string.Empty && p2Details != string.Empty)
                moveDetails = p1Details + "`" + p2Details;
            else
                moveDetails = p1Details + p2Details;
        }
        else
        {
            // An unknown position leaves the result as the empty string.
            switch (myPosition)
            {
                case 0:
                    moveDetails = topSetScript.getMeldsMoveDetails();
                    break;
                case 1:
                    moveDetails = rightSetScript.getMeldsMoveDetails();
                    break;
                case 2:
                    moveDetails = leftSetScript.getMeldsMoveDetails();
                    break;
            }
        }
        return moveDetails;
       
    }

    /// <summary>
    /// Returns 0 or exactly one special flag, because the checks run in order and the first match
    /// wins, so a hand that is both one of a kind and a straight flush gets only the one-of-a-kind
    /// flag.
    /// </summary>
    int getMeldHandMask(TongitsHandMdl thndMdl)
    {
        int mask = 0;
        //check special melds
        if (Singleton<Melder>.Instance.isOneOfAKind(thndMdl))
            mask += TongitsHandMask.ONE_OF_A_KIND_MASK;
        else if (Singleton<Melder>.Instance.isMegaJackpot(startHnd, thndMdl))
            mask += TongitsHandMask.MEGAJACKPOT_MASK;
        else if (Singleton<Melder>.Instance.isEscalera(startHnd, thndMdl))
            mask += TongitsHandMask.ESCALERA_MASK;
        else if (Singleton<Melder>.Instance.isStraightFlush(thndMdl))
            mask += TongitsHandMask.STRAIGHT_FLUSH_MASK;

        return mask;
    }

    /// <summary>
    /// Returns the seat panel's playerHandSets, or a new empty list for a position outside 0 to 2.
    /// </summary>
    public List<TongitsHandMdl> getPlayerHandSets(int position)
    {
        List<TongitsHandMdl> ret = new List<TongitsHandMdl>();
        switch (position)
        {
            case 0:
                ret = topSetScript.playerHandSets;
                break;
            case 1:
                ret = rightSetScript.playerHandSets;
                break;
            case 2:
                ret = leftSetScript.playerHandSets;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Reads the seat panel's hasNewMeld flag, and gives false for an unknown position.
    /// </summary>
    public bool playerHasNewMeld(int position)
    {
        bool ret = false;
        switch (position)
        {
            case 0:
                ret = topSetScript.hasNewMeld;
                break;
            case 1:
                ret = rightSetScript.hasNewMeld;
                break;
            case 2:
                ret = leftSetScript.hasNewMeld;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Uses the same seat lookup for hasNewConnect, and gives false for an unknown position.
    /// </summary>
    public bool playerHasNewConnect(int position)
    {
        bool ret = false;
        switch (position)
        {
            case 0:
                ret = topSetScript.hasNewConnect;
                break;
            case 1:
                ret = rightSetScript.hasNewConnect;
                break;
            case 2:
                ret = leftSetScript.hasNewConnect;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Collects every seat's hand sets keyed by seat number, so the keys are always 0, 1 and 2.
    /// </summary>
    public Dictionary<int, List<TongitsHandMdl>> getPlayersHandSets()
    {
        Dictionary<int, List<TongitsHandMdl>> ret = new Dictionary<int, List<TongitsHandMdl>>();
        ret.Add(0, getPlayerHandSets(0));
        ret.Add(2, getPlayerHandSets(2));
        ret.Add(1, getPlayerHandSets(1));
        return ret;
    }

}
