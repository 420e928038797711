/*
 * Provides rule checks for Tongits hands: card value totals, same-rank sets and same-suit runs,
 * whether a card extends melds already on the table, and whether a dumped card may be picked or
 * has been used. The hand tests return false, or -1 for strength, when given a null or empty hand.
 * isStraightFlush sorts the hand passed to it by rank. isEscalera and isMegaJackpot hand it the
 * caller's hand directly, while connectHandList hands it only temporary hands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Melder : Singleton<Melder> {

    protected Melder() { }

    public void init() {
    }

    public int getHandStrength(TongitsHandMdl hnd) {
        // -1 marks a null or empty hand, so it stays distinct from a real hand whose values sum to
        // 0.
        int hndTotalPoints = -1;

        if (hnd != null && hnd.cards != null && hnd.cards.Count > 0) {
            hndTotalPoints = 0;
            foreach (var item in hnd.cards) {
                hndTotalPoints += item.val;
            }
        }

        return hndTotalPoints;
    }

    public bool isOneOfAKind(TongitsHandMdl hnd) {
        bool oneOfAKind = false;

        if (hnd != null && hnd.cards != null && hnd.cards.Count >= 3) {
            var rank = hnd.cards[0].rank;
            // Counts the cards that share the first card's rank; the hand qualifies only if that
            // count covers every card and there are at least 3.
            var cnt = hnd.cards.LongCount(x => x.rank == rank);
            oneOfAKind = cnt == hnd.cards.LongCount() ? true : false;
        }

        return oneOfAKind;
    }

    public bool isStraightFlush(TongitsHandMdl hnd) {
        bool straightFlush = false;

        if (hnd != null && hnd.cards != null && hnd.cards.Count >= 3) {
            var suit = hnd.cards[0].suit;
            var cnt = hnd.cards.LongCount(x => x.suit == suit);
            if (cnt == hnd.cards.LongCount()) {
                // Sorting happens in place on the caller's hand, so callers see the hand in rank
                // order afterwards.
                hnd.sortCards(TongitsHandMdl.SORT_ORDER_RANK);
                int prevCardVal = -1;
                straightFlush = true;
                foreach (var item in hnd.cards) {
                    // Because prevCardVal starts at -1, the first card is accepted. Each later
                    // card must be exactly one rankVal higher; e.g. 8, 9, 10 passes, while 8, 9,
                    // 11 fails at 11.
                    if ((prevCardVal + 1) == item.rankVal || prevCardVal == -1) {
                        prevCardVal = item.rankVal;
                    }
                    else
                    {
                        straightFlush = false;
                        break;
                    }
                }
            }
        }
        return straightFlush;
    }

    /// <summary>
    /// A four-card same-rank set counts here only in these conditions: the game is viewed as a
    /// player, not a watcher; the last move drew from the deck; the player's play hand holds at
    /// least 4 cards; and every card of the set, matched by cardId, is still in that play hand.
    /// </summary>
    public bool isSecret(GameMdl gm, TongitsHandMdl hnd) {
        bool isSecretLaro = false;
        if (gm != null && gm.watcher != true && gm.MyPlayerInstance != null && gm.MyPlayerInstance.tongits_hand != null) {
            var tongits_hand = gm.MyPlayerInstance.tongits_hand.playerPlayHand;
            bool pickFromDeck = gm.lastMove != null && gm.lastMove.picked_from == GameLastMoveMdl.PICK_DECK ? true : false;

            if (hnd != null && hnd.cards != null && hnd.cards.Count == 4 && this.isOneOfAKind(hnd) && tongits_hand != null && tongits_hand.cards != null && tongits_hand.cards.Count >= 4 && pickFromDeck) {
                isSecretLaro = true;
                foreach (var item in hnd.cards) {
                    if (tongits_hand.cards.Exists(x => x.cardId == item.cardId) != true) {
                        isSecretLaro = false;
                        break;
                    }
                }
            }
        }
        return isSecretLaro;
    }

    public List<string> connectHandList(TongitsHandMdl hnd, TongitsHandsMdl hnds) {
        List<string> handList = new List<string>();
        // hnds is dereferenced only when hnd has cards, so an empty hnd returns an empty list even
        // if hnds is null.
        if (hnd != null && hnd.cards != null && hnd.cards.Count > 0) {
            bool valid = false;
            if (hnds.playerOpenOneOfAKindHands != null) {
                foreach (var hndItem in hnds.playerOpenOneOfAKindHands) {
                    // A same-rank set takes exactly one card, and only when the set has 3 cards.
                    // The search stops at the first set that fits, so this list adds at most one
                    // id.
                    if (hndItem.cards.Count == 3 && hnd.cards.Count == 1) {
                        TongitsHandMdl tmpHnd = new TongitsHandMdl();
                        tmpHnd.setCards(hndItem.cards.Concat(hnd.cards).ToList(), 0);
                        valid = this.isOneOfAKind(tmpHnd) ? true : false;
                        if (valid) {
                            handList.Add(hndItem.handCompareId);
                            break;
                        }
                    }
                }
            }

            if (hnds.playerOpenFullStraightFlushHands != null) {
                foreach (var hndItem in hnds.playerOpenFullStraightFlushHands) {
                    // Runs accept any number of added cards, and every run that still forms a
                    // straight flush with them is listed, so one card can match several runs.
                    if (hndItem.cards.Count >= 3 && hnd.cards.Count >= 1) {
                        TongitsHandMdl tmpHnd = new TongitsHandMdl();
                        tmpHnd.setCards(hndItem.cards.Concat(hnd.cards).ToList(), 0);
                        valid = this.isStraightFlush(tmpHnd) ? true : false;
                        if (valid) {
                            handList.Add(hndItem.handCompareId);
                        }
                    }
                }
            }


        }
        return handList;
    }

    public bool canConnect(TongitsHandMdl hnd, TongitsHandsMdl hnds) {
        List<string> handList = this.connectHandList(hnd, hnds);
        return (handList.Count > 0) ? true : false;
    }

    public bool isEscalera(TongitsHandMdl startHnd, TongitsHandMdl hnd) {
        // An escalera is a straight flush of 5 to 7 cards whose cards are all found in startHnd; a
        // null or empty startHnd rejects it.
        bool escalera = hnd != null && hnd.cards != null && hnd.cards.Count >= 5 && hnd.cards.Count < 8 && this.isStraightFlush(hnd) ? true : false;
        if (escalera) {
            if (startHnd != null && startHnd.cards != null && startHnd.cards.Count > 0) {
                foreach (var item in hnd.cards) {
                    // Membership uses List.Contains, so it follows CardMdl equality rather than a
                    // cardId comparison.
                    if (startHnd.cards.Contains(item) != true) {
                        escalera = false;
                        break;
                    }
                }

            }
            else {
                escalera = false;
            }
        }

        return escalera;
    }

    public bool isMegaJackpot(TongitsHandMdl startHnd, TongitsHandMdl hnd) {
        // isStraightFlush already requires 3 cards, so this accepts runs of 3 to 8 cards, a range
        // that includes the 5 to 7 accepted by isEscalera. The same startHnd membership rule
        // follows.
        bool isMJ = (hnd != null && hnd.cards != null && hnd.cards.Count <= 8 && this.isStraightFlush(hnd)) ? true : false;
        if (isMJ) {
            if (startHnd != null && startHnd.cards != null && startHnd.cards.Count > 0) {
                foreach (CardMdl item in hnd.cards) {
                    if (startHnd.cards.Contains(item) != true) {
                        isMJ = false;
                        break;
                    }
                }

            }
            else {
                isMJ = false;
            }
        }

        return isMJ;
    }

    /// <summary>
    /// A dumped card may be picked when the hand holds two cards of its rank, or two same-suit
    /// cards that complete a run with it: both ranks below, both ranks above, or one on each side.
    /// For 7♥, the pairs 5♥+6♥, 8♥+9♥ or 6♥+8♥ qualify. Each test needs exactly 2 matches, and
    /// hands with fewer than 2 cards are rejected.
    /// </summary>
    public bool validPickDumpCard(CardMdl dmpCrd, TongitsHandMdl playerPlayHand) {
        bool isValid = false;
        if (playerPlayHand.cards.Count >= 2) {
            var rank = dmpCrd.rank;
            int meldCnt = playerPlayHand.cards.Count(x => x.rank == rank);
            if (meldCnt >= 2) {
                isValid = true;
            }
            if (isValid != true) {
                var suit = dmpCrd.suit;
                List<CardMdl> meldCntSuit = playerPlayHand.cards.FindAll(x => x.suit == suit).FindAll(x => x.rankVal >= (dmpCrd.rankVal - 2) && x.rankVal < dmpCrd.rankVal);
                if (meldCntSuit.Count == 2) {
                    isValid = true;
                }
                else {
                    meldCntSuit = playerPlayHand.cards.FindAll(x => x.suit == suit).FindAll(x => x.rankVal <= (dmpCrd.rankVal + 2) && x.rankVal > dmpCrd.rankVal);
                    if (meldCntSuit.Count == 2) {
                        isValid = true;
                    }
                    else {
                        meldCntSuit = playerPlayHand.cards.FindAll(x => x.suit == suit).FindAll(x => x.rankVal == (dmpCrd.rankVal - 1) || x.rankVal == (dmpCrd.rankVal + 1));
                        if (meldCntSuit.Count == 2) {
                            isValid = true;
                        }
                    }
                }
            }
        }
        return isValid;
    }

    public bool dumpCardUsed(CardMdl dmpCrd, Dictionary<int,List<TongitsHandMdl>> playerPlayHand) {
        bool isUsed = false;

        // Scans every position's played hands for the dumped card's cardId; once the card is
        // found, the flag also ends the outer loop.
        foreach (var item in playerPlayHand.Values) {
            foreach (var itemd in item) {
                var hasCard = itemd.cards.Count(x => x.cardId == dmpCrd.cardId);
                if (hasCard > 0) {
                    isUsed = true;
                    break;
                }
            }

            if (isUsed == true) {
                break;
            }
        }
        return isUsed;
    }

    /// <summary>
    /// A dumped card counts as melded if it already sits in any played hand; otherwise it must be
    /// in cardsList, matched by cardId.
    /// </summary>
    public bool validDumpCardMeld(CardMdl dmpCrd, List<CardMdl> cardsList, Dictionary<int,List<TongitsHandMdl>> playerPlayHand) {
        bool isValid = false;
        bool isUsed = this.dumpCardUsed(dmpCrd, playerPlayHand);
        if (isUsed == true) {
            isValid = true;
        }
        else {
            isValid = cardsList.Count(x => x.cardId == dmpCrd.cardId) > 0 ? true : false;
        }
        return isValid;
    }
}
