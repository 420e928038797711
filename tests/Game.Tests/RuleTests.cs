/*
 * Checks the client's rule logic in the Melder singleton, and the move and result models, on small
 * hands and protocol strings. Hand turns space-separated card ids into a TongitsHandMdl, passing
 * an optional mask to setCards.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class RuleTests
    {
        static TongitsHandMdl Hand(string ids, int mask = 0)
        {
            TongitsHandMdl h = new TongitsHandMdl();
            h.setCards(ids.Split(' ').Select(id => new CardMdl(id)).ToList(), mask);
            return h;
        }

        [Fact]
        public void MelderKnowsSetsRunsAndTheDumpCard()
        {
            Melder melder = Singleton<Melder>.Instance;
            // A set needs three cards of one rank; two are not enough.
            Assert.True(melder.isOneOfAKind(Hand("7S 7H 7D")));
            Assert.False(melder.isOneOfAKind(Hand("7S 7H")));
            // A run needs three consecutive cards of one suit, in any order. A gap (9, 10, Q)
            // fails, and so does a mixed suit.
            Assert.True(melder.isStraightFlush(Hand("TH 9H JH")));
            Assert.False(melder.isStraightFlush(Hand("9H TH QH")));
            Assert.False(melder.isStraightFlush(Hand("9H TS JH")));
            // Strength adds up the card values, with ace 1, king and ten 10 and three 3, so the
            // total is 1+10+3+10 = 24.
            Assert.Equal(24, melder.getHandStrength(Hand("AS KD 3C TH")));

            TongitsHandMdl hand = Hand("QC QD 4S 5S 7H 9H 2C");
            // QS joins QC QD, 6S and 3S each extend 4S 5S, and 8H fills the gap in 7H 9H. 8S and
            // 2D match nothing in the hand.
            Assert.True(melder.validPickDumpCard(new CardMdl("QS"), hand));
            Assert.True(melder.validPickDumpCard(new CardMdl("6S"), hand));
            Assert.True(melder.validPickDumpCard(new CardMdl("3S"), hand));
            Assert.True(melder.validPickDumpCard(new CardMdl("8H"), hand));
            Assert.False(melder.validPickDumpCard(new CardMdl("8S"), hand));
            Assert.False(melder.validPickDumpCard(new CardMdl("2D"), hand));

            Dictionary<int, List<TongitsHandMdl>> sets = new Dictionary<int, List<TongitsHandMdl>>
            {
                { 0, new List<TongitsHandMdl> { Hand("8S 9S TS", 66) } },
                { 1, new List<TongitsHandMdl>() },
            };
            // 9S lies inside seat 0's run 8S 9S TS, so it counts as used; 9D does not.
            Assert.True(melder.dumpCardUsed(new CardMdl("9S"), sets));
            Assert.False(melder.dumpCardUsed(new CardMdl("9D"), sets));
            // A card picked from the dump is valid in a meld only when the selected cards include
            // it.
            Assert.True(melder.validDumpCardMeld(new CardMdl("9D"), new List<CardMdl> { new CardMdl("9D") }, sets));
            Assert.False(melder.validDumpCardMeld(new CardMdl("9D"), new List<CardMdl> { new CardMdl("2C") }, sets));

            GameMdl mine = new GameMdl();
            // The player's details list QC QD QH QS among its cards, and the last move is a pick
            // from the deck.
            mine.processData("id=1,tp=1,pl-dtls=1|300|10|Me|0|0|16-QC'QD'QH'QS'2C|3,l-mv=1|Me|pick|deck-__");
            // Four queens held in the hand count as secret; kings the player does not hold do not.
            Assert.True(melder.isSecret(mine, Hand("QC QD QH QS")));
            Assert.False(melder.isSecret(mine, Hand("KC KD KH KS")));

            TongitsHandsMdl table = new TongitsHandsMdl();
            table.processData("34-KC'KD'KH:66-8S'9S'TS");
            // KS joins the kings set and JS extends 8S 9S TS; QS fits neither.
            Assert.Single(melder.connectHandList(Hand("KS"), table));
            Assert.Single(melder.connectHandList(Hand("JS"), table));
            Assert.Empty(melder.connectHandList(Hand("QS"), table));
        }

        [Fact]
        public void MoveModelsReadEachKindOfMove()
        {
            GameLastMoveMdl move = new GameLastMoveMdl();
            move.processData("1|Bo|pick|dump-9S");
            Assert.Equal(GameLastMoveMdl.PICK_DUMP, move.picked_from);
            Assert.Equal("9S", move.picked_card);
            move.processData("1|Bo|pick|deck-__");
            Assert.Equal(GameLastMoveMdl.PICK_DECK, move.picked_from);
            // The connected cards follow the dumped card, grouped per target by backtick with the
            // cards split by apostrophe. The keys keep the card order 9D, 7H, 8H.
            move.processData("2|Cy|dump|KD|c0:9D`c1:7H'8H");
            Assert.Equal("KD", move.dump_card);
            Assert.Equal(new[] { "9D", "7H", "8H" }, move.connectsCardsDict.Keys.ToArray());
            move.processData("0|Ann|ante|10");
            Assert.Equal(10, move.amount);
            Assert.False(move.hasConnects);
            // A call-show move sets fight.
            move.processData("0|Ann|call-show|0");
            Assert.True(move.fight);

            GameMdl gm = new GameMdl();
            // n-mv lists two moves separated by a backtick. deck gives 14 cards left, and dump
            // gives the top card KD and the list KS, KD.
            gm.processData("id=1,n-mv=2|pick|0`2|call-show|0,deck=__|14,dump=KD|KS'KD,rt=5400");
            Assert.Equal(2, gm.nextMoveType);
            Assert.True(gm.nextMoves.ContainsKey("call-show"));
            Assert.Equal(14, gm.gameInfo.deckInfo.deck_remains);
            Assert.Equal("KD", gm.gameInfo.deckInfo.dumped_card);
            Assert.Equal(2, gm.gameInfo.deckInfo.dumped_cards.Count);
            Assert.Equal(3, gm.elapsedTime);
            // A show as the next move asks the player to fight or fold.
            gm.processData("id=1,n-mv=0|show|0");
            Assert.Equal("FIGHT/FOLD", gm.nextMoveAction);
        }

        [Fact]
        public void ResultModelsAddUpTheSummary()
        {
            GameMdl gm = new GameMdl();
            // Bo's rules 1:1:0:10 and 1:16:50:5 end in 10 and 5, which make the total loss of 15.
            // The 37 after the bar is Bo's points.
            gm.processData("id=1,winner=0|Ann|20|15|5,winmethod=3,wtd=Bo|1:1:0:10'1:16:50:5|37`Cy|1:32:0:10|40");
            GameResultMdl result = gm.gameResult;
            Assert.True(result.declared);
            Assert.True(result.winByTongits);
            Assert.Equal("TONGITS", result.winMethodDesc);
            Assert.Equal(25, result.winnerAmount);
            Assert.Equal(15, result.winSummaryData[0].ttl_lose_amt);
            Assert.Equal(37, result.winSummaryData[0].tongitsPoints);
            // The rule's third field, 50, is shown as the percentage.
            Assert.Equal("1 LOSE FIGHT (50%)", result.winSummaryData[0].rulesList[1].toString());
            // Cy's rule reads FOLD DRAW after its two-character prefix.
            Assert.Equal("FOLD DRAW", result.winSummaryData[1].rulesList[0].toString().Substring(2));

            TongitsHandsMdl hands = new TongitsHandsMdl();
            // Only the QC QD QH group is a visible hand. The two other groups make up the 4 cards
            // of the player's full hand, and no secret hands are set.
            hands.processData("34-QC'QD'QH:16-2C'3H:16-__'__");
            Assert.Single(hands.visibleHands);
            Assert.Equal(4, hands.playerFullPlayHand.cards.Count);
            Assert.Null(hands.secretHands);
        }
    }
}
