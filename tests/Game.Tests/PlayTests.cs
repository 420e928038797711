/*
 * Drives whole hands of the card game through the client UI against an in-process server, using a
 * Harness that logs in, watches a table, clicks controls and waits for rendered text. Deck builds
 * a fixed deal. StartHand loads that deal into the server's dealer, shortens the bot and result
 * delays, seats the player and pays the ante, so each play starts at the player's first pick. Each
 * fact then checks UI text, the dealer's table state or the table log for one part of play: melds,
 * dumps, fights, folds, an empty deck, reloading chips, chat, leaving or quick play.
 */
extern alias server;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        static string T { get { return Harness.TABLE; } }

        /// <summary>Seat 0 (the player): a set of queens and a run of spades to be; seat 1 holds three nines; seat 2 no meld.</summary>
        public static List<string> Deck(params string[] picks)
        {
            // The first 36 cards are dealt in blocks of 12: QC through KS go to seat 0, 9C through
            // KH to seat 1 and 2S through 8H to seat 2. That is why the player and each bot hold
            // 12 cards after the ante.
            List<string> deck = "QC QD QH 4S 5S 6S 2C 9D 3H 7C 8D KS 9C 9H 9S AC 3C 5C JC 2D 4D TD AH KH 2S 8S TS QS 3D 5D 7D JD 2H 4H 6H 8H".Split(' ').ToList();
            // The picks are placed right after the deal, so they are drawn first and in turn
            // order.
            deck.AddRange(picks);
            // Except removes the picks from the rest so no card appears twice. With no picks the
            // draws run 7S, AS, AD, 3S, so the player's second draw is 3S after each bot has drawn
            // once.
            deck.AddRange("7S AS AD 3S 4C 5H 6C 6D 7H 8C TC TH JS JH KC KD".Split(' ').Except(picks));
            return deck;
        }

        /// <summary>
        /// Call this on a fresh Harness. It returns once the pick button shows, which means the
        /// cards are dealt and it is the player's turn. antes is passed to Sit; with 5 the lobby
        /// balance drops from 1,500.00 to 1,450.00.
        /// </summary>
        public static void StartHand(Harness h, List<string> deck, int antes = 5)
        {
            // Short bot and result delays keep the bots' turns and the result screen inside the
            // wait limits used below.
            h.Server.Dealer.BotSeconds = 0.2;
            h.Server.Dealer.ResultSeconds = 1;
            // NextDeck must be set before sitting so that the coming deal uses it.
            h.Server.Dealer.NextDeck = deck;
            h.Login("ann");
            h.Watch(0);
            h.Sit(antes);
            h.WaitFor(T, "anteBtn [button]");
            h.Do("click " + T + "/actionContainer/anteActionSet/anteBtn");
            h.WaitFor(T, "pickDeckBtn [button]");
        }

        [Fact]
        public void AHandGoesFromAnteToTheResultAndTheNextHand()
        {
            using (Harness h = new Harness())
            {
                StartHand(h, Deck());
                string table = Host.Commands.Show(T);
                Assert.True(new[] { "anteTop", "anteRight", "anteLeft" }.All(table.Contains), "each seat shows its ante chip");
                Assert.Contains("balanceTxt \"1,450.00\"", Host.Commands.Show("Lobby/Header"));
                // Three antes of 10.00 make the 30.00 main pot.
                h.WaitFor(T + "/potMain", "amtTxt \"30.00\"");
                Assert.Equal(12, Host.Commands.Find(T + "/myHand").transform.childCount);
                Assert.Contains("cardsRemainTxt \"12\"", Host.Commands.Show(T + "/playersContainer/playerRight"));

                h.Do("click " + T + "/actionContainer/pickActionSet/pickDeckBtn");
                // Drawing from the deck brings in 7S, the first card after the deal.
                h.WaitFor(T + "/myHand", "[image 7S]");
                h.Select("QC", "QD", "QH");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                Assert.Contains("[image QD]", Host.Commands.Show(T + "/topHandSetContainer"));
                h.Select("KS");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                // After the dump the turn passes to the bots, and seat 1 lays down its three
                // nines.
                h.WaitFor(T + "/turnHintContainer", "Bot");
                h.WaitFor(T + "/rightHandSetContainer", "[image 9H]");
                // The dump pick stays disabled: the queens are already melded, so QS, the card
                // seat 2 dumps, forms no meld with the cards left in hand.
                h.WaitFor(T, "pickDeckBtn [button]", 15);
                Assert.Contains("pickDumpBtn [button disabled]", Host.Commands.Show(T));
                h.WaitFor(T + "/_lastDumpCard", "[image QS]");

                h.Do("click " + T + "/actionContainer/pickActionSet/pickDeckBtn");
                // The bots drew AS and AD, so the next deck card is 3S.
                h.WaitFor(T + "/myHand", "[image 3S]");
                // 7S extends the spade run to four cards.
                h.Select("4S", "5S", "6S", "7S");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                h.Select("9D");
                // Clicking seat 1's meld while 9D is selected lays 9D off onto the three nines.
                h.Do("click " + T + "/rightHandSetContainer/handSets/meldsPanel/handPref");
                Assert.Contains("[image 9D]", Host.Commands.Show(T + "/rightHandSetContainer"));
                h.Select("8D");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                // On the server, seat 1's first meld now has four cards: the three nines plus 9D.
                Assert.Equal(4, h.Server.Dealer.Tables[0].Seats[1].Melds[0].Cards.Count);
                // Takes the last message the client sent on table 1, which is the dump of 8D.
                string sent = Singleton<TableManager>.Instance.getTableLog(1).Last(m => !m.isServerMessage).message;
                // The move detail names the dumped card 8D, then the player's two melds and the
                // four cards still in hand, then seat 1's nines with 9D laid off.
                Assert.Contains("mid=6;mamt=0;mdtl=8D|34-QH'QC'QD:66-4S'5S'6S'7S:16-2C'3S'3H'7C|34-9S'9H'9C:9D|EOM", sent);

                h.WaitFor(T, "fightBtn [button]", 15);
                h.Do("click " + T + "/actionContainer/fightActionSet/fightBtn");
                string result = h.WaitFor(T + "/GameRstContainer", "playernameTxt \"ann\"", 15);
                Assert.Contains("pointsTxt \"15\"", result);
                Assert.Contains("playernameTxt \"Bot Dee\"", result);
                // The next hand opens with the ante button again. The player's table chips read
                // 70.00: the 40.00 left after the ante plus the 30.00 pot.
                h.WaitFor(T, "anteBtn [button]", 20);
                Assert.Contains("playerBalanceTxt \"70.00\"", Host.Commands.Show(T + "/playersContainer/playerTop"));
            }
        }

        [Fact]
        public void TheDumpCardIsPickedOnlyWhenItMeldsAndMustBeMeldedFirst()
        {
            using (Harness h = new Harness())
            {
                StartHand(h, Deck());
                h.Do("click " + T + "/actionContainer/pickActionSet/pickDeckBtn");
                h.WaitFor(T + "/myHand", "[image 7S]");
                // Dumping KS lets the bots play. Seat 2 dumps QS, which melds with QC QD QH still
                // in hand, so the dump pick becomes enabled.
                h.Select("KS");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                h.WaitFor(T, "pickDumpBtn [button]", 15);

                h.Do("click " + T + "/actionContainer/pickActionSet/pickDumpBtn");
                h.WaitFor(T + "/myHand", "[image QS]");
                h.Select("2C");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                // A card taken from the dump must go into a meld before any dump. The dump is
                // refused and 2C stays in hand.
                h.WaitFor(T + "/_modalContainer", "You need to use the card picked from the dump pile [Q♠] first on a Meld");
                Assert.Contains("[image 2C]", Host.Commands.Show(T + "/myHand"));

                // Clicking 2C again deselects it, so the meld below holds only the four queens.
                h.Do("click " + Harness.CardPath(T + "/myHand", "2C"));
                h.Select("QC", "QD", "QH", "QS");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                h.Select("2C");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                h.WaitFor(T + "/_lastDumpCard", "[image 2C]");
                // The four-queen meld, with QS in it, is seat 0's first meld on the server.
                Assert.Equal(4, h.Server.Dealer.Tables[0].Seats[0].Melds[0].Cards.Count);
            }
        }

        [Fact]
        public void MeldingTheWholeHandIsTongits()
        {
            using (Harness h = new Harness())
            {
                // Seat 0 is dealt QC QD QH, 4S 5S 6S, 2C 3C 4C and 8H 8D 8S, and 7S is the first
                // card to draw.
                List<string> deck = ("QC QD QH 4S 5S 6S 2C 3C 4C 8H 8D 8S 9C 9H 9S AC 5C JC 2D 4D TD AH KH 3H "
                    + "2S TS QS 3D 5D 7D JD 2H 4H 6H 7C KS 7S AS AD 3S 5H 6C 6D 7H 8C 9D TC TH JS JH KC KD").Split(' ').ToList();
                StartHand(h, deck);
                h.Do("click " + T + "/actionContainer/pickActionSet/pickDeckBtn");
                h.WaitFor(T + "/myHand", "[image 7S]");
                // The four melds use all 13 cards and empty the hand, so the hand ends at once
                // with a tongits result and no dump.
                foreach (string meld in new[] { "QC QD QH", "4S 5S 6S 7S", "2C 3C 4C", "8H 8D 8S" })
                {
                    h.Select(meld.Split(' '));
                    h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                }
                string result = h.WaitFor(T + "/GameRstContainer", "playernameTxt \"ann\"");
                Assert.Contains("tongitsBg", result);

                // The result holds the table's queue while it shows; the table left and watched again meanwhile has a queue of its own.
                h.Do("click " + T + "/_leaveBtn");
                h.Do("click " + T + "/_modalContainer/modalObj/yesBTN");
                // Waits until the table view has left the tables panel.
                h.WaitFor("Tables/tablesPanel", "tablePref", shown: false);
                h.Watch(0);
                h.Run(3);
                Assert.Contains("JoinTop", Host.Commands.Show(T));
            }
        }

        [Fact]
        public void WhenTheDeckRunsOutTheLowestHandWins()
        {
            using (Harness h = new Harness())
            {
                // A short turn limit makes the timer play the player's turns, so the hand runs to
                // its end without clicks.
                h.Server.Dealer.TurnSeconds = 0.3;
                h.Server.Dealer.BotSeconds = 0.1;
                // The deck has 52 cards; 36 are dealt, which leaves 16 to draw.
                h.Server.Dealer.NextDeck = ("8S 4C TS TD 4S 9H QC 7H JC KS 3D 9S QH 3S AD AC 4D 5C KH 6S 9D JD QS TH 2S KD 9C TC AH 8D 7C 3C 6D QD "
                    + "3H 7S 5D 8C 5S 8H KC AS JH 2D 4H 6H 2H 6C 5H JS 2C 7D").Split(' ').ToList();
                h.Login("ann");
                h.Watch(0);
                h.Sit(5);
                h.WaitFor(T + "/GameRstContainer", "DECK RUNS OUT", 30);
                // When the stock is gone, the dump holds 16 cards.
                Assert.Equal(16, h.Server.Dealer.Tables[0].Dump.Count);
            }
        }

        [Fact]
        public void FoldingADrawGivesTheHandToTheCaller()
        {
            using (Harness h = new Harness())
            {
                StartHand(h, Deck());
                // The player draws 7S and dumps KS, then draws 3S and dumps QH, while the bots
                // play in between.
                foreach (string card in new[] { "KS", "QH" })
                {
                    h.WaitFor(T, "pickDeckBtn [button]", 15);
                    h.Do("click " + T + "/actionContainer/pickActionSet/pickDeckBtn");
                    h.WaitFor(T, "dumpCardBtn");
                    h.Select(card);
                    h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                }
                // A bot calls a draw and the player is offered fight or fold; folding makes Bot
                // Dee the winner.
                h.WaitFor(T, "foldBtn [button]", 15);
                h.Do("click " + T + "/actionContainer/fightActionSet/foldBtn");
                h.WaitFor(T + "/GameRstContainer", "playernameTxt \"Bot Dee\"", 15);
            }
        }

        [Fact]
        public void ABrokePlayerBringsMoreChips()
        {
            using (Harness h = new Harness())
            {
                h.Server.Dealer.TurnSeconds = 0.5;
                // Buying in a single ante of 10.00 leaves the seat with no chips once that ante is
                // paid.
                StartHand(h, Deck(), 1);
                // With TurnSeconds at 0.5 the hand plays out alone, and the reload dialog is given
                // up to 30 to appear.
                h.WaitFor(T + "/loadChipsContainer", "okBtn", 30);
                // The server's seat status is nonzero while the player is out of chips.
                Assert.True(h.Server.Dealer.Tables[0].Seats[0].Status > 0);
                // Three antes' worth gives the 30.00 table balance checked below.
                h.Do("slide " + T + "/loadChipsContainer/handsSlider 3");
                h.Do("click " + T + "/loadChipsContainer/okBtn");
                h.WaitFor(T + "/playersContainer/playerTop", "playerBalanceTxt \"30.00\"");
                h.WaitFor(T, "anteBtn");
            }
        }

        [Fact]
        public void ChatReachesTheSenderBubbleAndTheLog()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                h.Watch(0);
                h.Sit(5);
                h.Do("click " + T + "/ChatBtn");
                h.Do("type " + T + "/ChatLog/ChatInput good luck");
                h.Do("click " + T + "/ChatLog/ChatSend");
                // The sender's own speech bubble on the top seat shows the text.
                h.WaitFor(T + "/ChatTop", "ChatTopText \"good luck\"");
                h.Do("click " + T + "/ChatBtn");
                // The log entry wraps the sender's name in bold, italic and color markup.
                Assert.Contains("ann</color></i></b>: good luck", Host.Commands.Show(T + "/ChatLog"));
            }
        }

        [Fact]
        public void LeavingAHandInPlayAsksFirstAndGivesTheChipsBack()
        {
            using (Harness h = new Harness())
            {
                StartHand(h, Deck());
                h.Do("click " + T + "/_leaveBtn");
                // Leaving while a hand is in play asks for confirmation first.
                h.WaitFor(T + "/_modalContainer", "Are you sure you want to leave this Battle?");
                h.Do("click " + T + "/_modalContainer/modalObj/yesBTN");
                h.WaitFor("Tables/tablesPanel", "tablePref", shown: false);
                Assert.Contains("myArenasTxt \"0\"", Host.Commands.Show("Lobby/MyArenas"));
                // The 50.00 taken at sit-down comes back, so the balance returns to 1,500.00.
                h.WaitFor("Lobby/Header", "balanceTxt \"1,500.00\"");
                // Seat 0 is emptied on the server.
                Assert.Null(h.Server.Dealer.Tables[0].Seats[0]);
            }
        }

        [Fact]
        public void QuickPlayOpensATableOfEachLevel()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                foreach (string level in new[] { "low", "medium", "high" })
                {
                    h.Do("click Lobby/QuickPlay/quickplayBtn");
                    h.Do("click Lobby/QuickPlay/quickplayContainer/" + level + "Btn");
                    // Capitalizes the level, so "low" waits for "Low Arena".
                    h.WaitFor("Tables", "_tableNameTxt \"" + char.ToUpper(level[0]) + level.Substring(1) + " Arena");
                    Assert.Contains(level, Host.Commands.Show(T + "/_tableNameTxt").ToLower());
                    // Goes back to the lobby so the next level opens its own table.
                    h.Do("click " + T + "/_lobbyBtn");
                }
            }
        }
    }
}
