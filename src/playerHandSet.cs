/*
 * Shows one seat's laid-down card groups in meldsPanel and maps each group's handCompareId to its
 * pooled view. UpdateInfo rebuilds every view from the game model when the hand string changes or
 * a rebuild is forced. Between rebuilds, newMeldHand and connectHand add or extend groups locally
 * and record them, and getMeldsMoveDetails and getConnectsMoveDetails encode those records as
 * strings. onHandSetChange is raised with the seat position after a rebuild that has groups or
 * after a new meld, and clicks on any group are forwarded through onHandClickEvent. reset clears
 * the state so that the next update rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using EZ_Pooling;
using UnityEngine.Events;

public class playerHandSet : GameMonoBehaviour {
    public GameObject meldsPanel;
    public Transform handPref;
    public int position;
    public string handStr { get; set; }
    /// <summary>
    /// Maps a group's child count to the width given to each card after the first; Awake fills it
    /// for counts 6 to 13.
    /// </summary>
    Dictionary<int, float> paddingList;
	
    /// <summary>
    /// Hands from the last rebuild that had visible groups, used to decide which groups count as
    /// new; reset leaves it in place.
    /// </summary>
    private TongitsHandsMdl prevThands;
    /// <summary>
    /// Keyed by handCompareId, one entry per spawned view under meldsPanel; highlighting, encoding
    /// and playerHandSets all read it.
    /// </summary>
    private Dictionary<string, Transform> _handgmObjDict;
    public UnityAction<TongitsHandMdl> onHandClickEvent;
    /// <summary>
    /// 90 gives a scale of 0.9 on y and 0.95 on x for each spawned group.
    /// </summary>
    float percentScale = 90;
    private List<TongitsHandMdl> _meldedHandList;
    public bool hasNewMeld { get { return _hasNewMeld; } }
    public bool hasNewConnect { get { return _hasNewConnect; } }

    /// <summary>
    /// Each key is a copy of the cards added by one connect and its value is a snapshot of the
    /// group before they were added; list keys compare by reference, so every connect adds its own
    /// entry.
    /// </summary>
    private Dictionary<List<CardMdl>, TongitsHandMdl> _connectHandList;
    public UnityAction<int> onHandSetChange;
    private bool _hasNewMeld;
    private bool _hasNewConnect;

    protected override void Awake() {
        base.Awake();
        paddingList = new Dictionary<int, float>();
        paddingList.Add(6, 22.5f);
        paddingList.Add(7, 18);
        paddingList.Add(8, 16);
        paddingList.Add(9, 13.5f);
        paddingList.Add(10, 12);
        paddingList.Add(11, 11);
        paddingList.Add(12, 10);
        paddingList.Add(13, 8.9f);
        _handgmObjDict = new Dictionary<string, Transform>();
        _meldedHandList = new List<TongitsHandMdl>();

        _connectHandList = new Dictionary<List<CardMdl>, TongitsHandMdl>();
    }
    // Use this for initialization
    void Start () {
	
    }

    public void UpdateInfo(GameMdl gm, bool force = false) {
        // Both flags are cleared on every update, so they only report melds or connects made since
        // the last UpdateInfo.
        _hasNewConnect = false;
        _hasNewMeld = false;
        if (gm.players != null && gm.players.ContainsKey(position)) {
			
            TongitsHandsMdl thands = gm.players[position].tongits_hand;
            string chnd = gm.players[position].tongits_hand_str;
            Dictionary<string, CardMdl> connectsDict = (gm.lastMove != null && gm.lastMove.hasConnects) ? gm.lastMove.connectsCardsDict : null;
			
            // A rebuild happens when no string is stored (first update or after reset), when a
            // non-empty incoming string differs from the stored one, or when forced; an empty
            // incoming string keeps the current groups.
            if (string.IsNullOrEmpty(handStr) || (handStr != null && !string.IsNullOrEmpty(chnd) && handStr != chnd) || force) {
                handStr = chnd;
                // Local melds and connects are dropped on a rebuild, so both encoders return empty
                // until new ones are recorded.
                _meldedHandList.Clear();
                _connectHandList.Clear();
                createHands(thands, connectsDict);
            }                    
        }
    }

	private void createHands(TongitsHandsMdl thands, Dictionary<string,CardMdl> connectsDict) {
		// Old views are despawned and the id map cleared before spawning, so setHand never meets a
		// leftover key.
		emptyHandsPanel();
		_handgmObjDict.Clear();
		if(thands!=null){
			List<TongitsHandMdl> l = thands.visibleHands;
            if (l != null && l.Count > 0) {
			
                bool isNewHand = false;
                bool hasConnected = false;
                foreach (TongitsHandMdl handMdl in l) {
                    if (prevThands != null) {
                        // A group is new when no hand in the previous rebuild shares its
                        // handCompareId; on the first rebuild every group is new.
                        isNewHand = (prevThands.visibleHands.Where(x => x.handCompareId.Equals(handMdl.handCompareId)).Count()>0)?false:true;
                    }
                    else {
                        isNewHand = true;
                    }
                    // A group that holds any card from the last move's connects is never marked
                    // new, because once isNewHand turns false it stays false.
                    if (connectsDict != null && connectsDict.Count > 0) {
                        foreach (string crdId in connectsDict.Keys) {
                            hasConnected = (handMdl.cards.Where(x => x.cardId.Equals(crdId)).Count() > 0) ?true:false;
                            isNewHand = (hasConnected) ? false : isNewHand;
                        }
                    }
                    setHand(handMdl, connectsDict, isNewHand);
                }
                // Only a rebuild with at least one visible group replaces the comparison baseline
                // and raises the change event.
                prevThands = thands;
                onHandChange();
            }

		}
	}

    public void newMeldHand(TongitsHandMdl hnd) {
        // A meld whose handCompareId was already recorded is ignored, so repeated calls do not
        // spawn duplicates.
        if (_meldedHandList.Where(x => x.handCompareId == hnd.handCompareId).Count() == 0) {
            _hasNewMeld = true;
            _meldedHandList.Add(hnd);
            setHand(hnd, null, false);
            onHandChange();
        }
    }

    void onHandChange() {
        if (onHandSetChange != null) {
            onHandSetChange(this.position);
        }
    }

    public void connectHand(List<CardMdl> crds, TongitsHandMdl connectToHnd) {
        string key = connectToHnd.handCompareId;
        // Ids with no spawned view are ignored, and no snapshot is recorded for them.
        if (_handgmObjDict.ContainsKey(key)) {
            _hasNewConnect = true;
            // copy old cards for meld purposes
            TongitsHandMdl _oldCards = new TongitsHandMdl();
            _oldCards.setCards(connectToHnd.cards, connectToHnd.mask);
            _connectHandList.Add(crds.ToList<CardMdl>(), _oldCards);
			
            // add new cards in connect hand
            List<CardMdl> allCards = connectToHnd.cards.Union(crds).ToList<CardMdl>();
            connectToHnd.setCards(allCards, connectToHnd.mask);
            _handgmObjDict[key].GetComponent<hand>().UpdateInfo(connectToHnd, null, false);
			
            // The view is stored under the id the group reports after setCards, then the old key
            // is removed.
            _handgmObjDict.Add(connectToHnd.handCompareId, _handgmObjDict[key]);
            _handgmObjDict.Remove(key);
        }
    }

    private void emptyHandsPanel() {
            foreach (Transform child in meldsPanel.transform) {
                // The click callback is cleared first so a pooled card group cannot raise clicks
                // into this set.
                child.gameObject.GetComponent<hand>().onHandClickEvent = null;
            }
            despawnChildren(meldsPanel.transform);
    }

    /// <summary>
    /// Builds a new list of each view's current hand model, in the id map's enumeration order.
    /// </summary>
    public List<TongitsHandMdl> playerHandSets {
        get {
            List<TongitsHandMdl> _playerHands = new List<TongitsHandMdl>();
            foreach (Transform handnm in _handgmObjDict.Values) {
                _playerHands.Add(handnm.GetComponent<hand>().curHand);
            }
            return _playerHands;
        }
    }

    public void reset() {
        _meldedHandList.Clear();
        _connectHandList.Clear();
        emptyHandsPanel();
        // The next update rebuilds the groups, whatever its hand string.
        handStr = string.Empty;
        _handgmObjDict.Clear();
    }

    private void setHand(TongitsHandMdl handMdl, Dictionary<string, CardMdl> connectsDict, bool isNewHand) {
        // The view is filled before it is parented and laid out, so distribuitePositions sees its
        // card children.
        Transform handTrans = EZ_PoolManager.Spawn(handPref, Vector3.zero, default(Quaternion));
			
        hand _hand = handTrans.GetComponent<hand>();
        _hand.UpdateInfo(handMdl, connectsDict, isNewHand);
        _hand.onHandClickEvent = onHandClick;

        handTrans.SetParent(meldsPanel.transform);
        float scalePerc = percentScale / 100;
        // The x scale gets an extra 0.05, for example 0.9 + 0.05 = 0.95.
        handTrans.localScale = new Vector3(scalePerc + .05f, scalePerc, 1);
        handTrans.GetComponent<RectTransform>().SetOffsets(Vector2.zero);

        distribuitePositions(handTrans);
        _handgmObjDict.Add(handMdl.handCompareId, handTrans);
    }

    private void onHandClick(TongitsHandMdl hndMdl) {
        if (onHandClickEvent != null) {
            onHandClickEvent(hndMdl);
        }
    }

    /// <summary>
    /// Groups of five cards or fewer keep their layout widths. For larger groups, every card except
    /// the first gets the table width: 8 cards gives 16, and counts above 13 fall back to 1.
    /// </summary>
    private void distribuitePositions(Transform hand) {
        int cardsToDistr = hand.childCount;
        if (cardsToDistr > 5) {
            float paddingVal = (paddingList.ContainsKey(cardsToDistr)) ? paddingList[cardsToDistr] : 1f;
            for (int i = 1; i < cardsToDistr; i++) {
                hand.GetChild(i).GetComponent<LayoutElement>().minWidth = paddingVal;
                hand.GetChild(i).GetComponent<LayoutElement>().preferredWidth = paddingVal;

            }
        }
    }

    public void highlightHands(List<string> idsList) {
        // Ids without a spawned view are skipped. Each card child must have a CardBg child
        // carrying an Outline.
        if (idsList.Count > 0 && _handgmObjDict.Count>0) {
            foreach (string key in idsList) {
                if (_handgmObjDict.ContainsKey(key)) {
                    Transform handTrans = _handgmObjDict[key];
                    _handgmObjDict[key].gameObject.GetComponent<hand>().highlightHand(true);
                    foreach (Transform child in handTrans) {
                        Outline outline = child.Find("CardBg").gameObject.GetComponent<Outline>();
                        Shadow shadow = ReturnTrueShadow(child.Find("CardBg").gameObject);
                        shadow.enabled = outline.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off the group highlight and each card's outline and shadow on every spawned view.
    /// </summary>
    public void highlightHandsNone() {
        if (_handgmObjDict.Count>0) {
            foreach (Transform hand in _handgmObjDict.Values) {
                hand.gameObject.GetComponent<global::hand>().highlightHand(false);
                foreach (Transform card in hand.transform) {
                    Outline outline = card.Find("CardBg").gameObject.GetComponent<Outline>();
                    Shadow shadow = ReturnTrueShadow(card.Find("CardBg").gameObject);
                    shadow.enabled = outline.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Each group with cards becomes mask, a dash, then its card ids joined by apostrophes, and
    /// groups are joined by colons. A group with mask 3 and cards a, b and c gives "3-a'b'c". The
    /// result is empty when no group has cards.
    /// </summary>
    public string getMeldsMoveDetails() {
        string str = string.Empty;
        // $mask-$cardid1'$cardid2:$mask-$cardid1'$cardid2
        List<string> _melds = new List<string>();
        List<string> _cardIds = new List<string>();
        foreach (Transform hndTrans in _handgmObjDict.Values) {
            string hndStr = string.Empty;
            TongitsHandMdl hndMdl = hndTrans.gameObject.GetComponent<hand>().curHand;
            if (hndMdl != null && hndMdl.cards != null && hndMdl.cards.Count > 0) {
                hndStr += hndMdl.mask + "-";
                // One id list is reused and cleared for each group.
                _cardIds.Clear();
                foreach (CardMdl crdMdl in hndMdl.cards) {
                    _cardIds.Add(crdMdl.cardId);
                }

                if (_cardIds.Count > 0) {
                    hndStr += string.Join("'", _cardIds.ToArray());
                    _melds.Add(hndStr);
                }
            }
        }

        if (_melds.Count > 0) {
            str += string.Join(":", _melds.ToArray());
        }

        return str;
    }

    /// <summary>
    /// Each connect becomes the snapshot's mask and old card ids, a colon, then the added card ids,
    /// and entries are joined by backticks. A snapshot with mask 2 and cards a, b, c plus added
    /// card d gives "2-a'b'c:d". Snapshots with no cards or connects with no added cards are left
    /// out.
    /// </summary>
    public string getConnectsMoveDetails() {
        string str = string.Empty;
        if (_connectHandList.Count > 0) {
            List<string> _connects = new List<string>();
            string hnd;
            foreach (List<CardMdl> c in _connectHandList.Keys) {
                TongitsHandMdl h = _connectHandList[c];
                hnd = string.Empty;
                if (h.cards.Count > 0) {
                    hnd += h.mask + "-";
                    List<string> _newCardIds = new List<string>();
                    List<string> _cardIds = new List<string>();
                    // The copy of the old cards is sorted before writing, so the order inside the
                    // string follows the rank order, not the order in which cards were laid down.
                    h.sortCards(TongitsHandMdl.SORT_ORDER_RANK);
                    foreach (CardMdl nc in h.cards) {
                        _newCardIds.Add(nc.cardId);
                    }
                    if (_newCardIds.Count > 0) {
                        hnd += string.Join("'", _newCardIds.ToArray());
                    }
                    foreach(CardMdl oc in c){
                        _cardIds.Add(oc.cardId);
                    }
                    if (_cardIds.Count > 0) {
                        hnd += ":"+string.Join("'", _cardIds.ToArray());
                        _connects.Add(hnd);
                    }

                }
            }

            if (_connects.Count > 0) {
                str += string.Join("`", _connects.ToArray());
            }
        }
        return str;
    }
}
