/*
 * Plays the dojo tutorial from start to finish through the test harness. It logs in, opens the
 * tutorial table, and clicks through ante, picks, melds, dumps and the fight, waiting after each
 * click for the table's instruction text to change. Hand contents are read from the scene's hand
 * container and compared as sorted card ids. Two steps take a wrong action on purpose and check
 * that an admin message appears and the same step is offered again.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        static string T { get { return Harness.TABLE; } }
        const string ADMIN = "Lobby/AdminMessage/AdminMsgBox/AdminContainer";

        /// <summary>
        /// Collects the cardId of every child under myHand and sorts them, so comparisons ignore
        /// the order the cards are laid out in.
        /// </summary>
        static string[] HandCards()
        {
            return Host.Commands.Find(T + "/myHand").transform.Cast<UnityEngine.Transform>().Select(t => t.GetComponent<Card>().cardId).OrderBy(c => c).ToArray();
        }

        /// <summary>
        /// Clicks a button in the given action set, then blocks until MainContainer shows the next
        /// instruction; used only for steps that should advance the tutorial.
        /// </summary>
        static void Act(Harness h, string set, string button, string nextText)
        {
            h.Do("click " + T + "/actionContainer/" + set + "/" + button);
            h.WaitFor(T + "/MainContainer", nextText);
        }

        [Fact]
        public void TheDojoTutorialRunsEveryStepAndRepeatsAWrongOne()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                h.Do("click Lobby/dojoBtn");
                h.Do("click Lobby/Dojo/rulesBtn");
                Assert.Contains("RulesContainer", Host.Commands.Show("Lobby/Dojo"));
                h.Do("click Lobby/Dojo/tutorialBtn");
                string table = h.WaitFor("Tables", "_tableNameTxt \"Tutorial 101\"");
                Assert.Contains("Welcome to Battle Arena Tongits tutorial.", table);
                Assert.Contains("JoinLeft [button]", table);

                h.Do("click " + T + "/JoinContainer/JoinLeft");
                h.Do("click " + T + "/loadChipsContainer/okBtn");
                h.WaitFor(T + "/MainContainer", "Now press Ante to start.");
                Act(h, "anteActionSet", "anteBtn", "You can pick a card from the deck");
                h.WaitFor(T, "pickDeckBtn [button]");
                // Expected starting hand, sorted the same way as HandCards so the two sequences
                // line up.
                Assert.Equal("2S 3H 4C 5H 9H 9S AS JC KC KD QC TS".Split(' ').OrderBy(c => c), HandCards());
                Act(h, "pickActionSet", "pickDeckBtn", "Select J♣,Q♣ & K♣ then press Meld");
                // Waiting for the 7H image makes sure the picked card is in hand before cards are
                // selected.
                h.WaitFor(T + "/myHand", "[image 7H]");

                // Dumping 4C is the wrong move here; the test expects a reminder and for 4C to
                // stay in hand.
                h.Select("4C");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/dumpCardBtn");
                h.WaitFor(ADMIN, "Please meld J♣,Q♣ & K♣ and then select K♦ card to dump");
                h.WaitFor(T, "dumpCardBtn");
                Assert.Contains("4C", HandCards());

                h.Select("JC", "QC", "KC");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                h.Select("KD");
                Act(h, "meldDumpActionSet", "dumpCardBtn", "Press pick dump");
                h.WaitFor(T, "pickDumpBtn [button]");
                Act(h, "pickActionSet", "pickDumpBtn", "Meld 8♠,9♠ & 10♠ set and dump 9♥");
                h.WaitFor(T + "/myHand", "[image 8S]");
                h.Select("8S", "9S", "TS");
                h.Do("click " + T + "/actionContainer/meldDumpActionSet/meldBtn");
                h.Select("9H");
                Act(h, "meldDumpActionSet", "dumpCardBtn", "Press 7♥ card and then press the set to connect");
                h.WaitFor(T + "/rightHandSetContainer", "[image 8H]");
                h.Select("7H");
                // Clicking the meld in rightHandSetContainer connects the selected 7H to that set.
                h.Do("click " + T + "/rightHandSetContainer/handSets/meldsPanel/handPref");
                h.Select("5H");
                Act(h, "meldDumpActionSet", "dumpCardBtn", "Press Fight to continue");

                h.WaitFor(T, "foldBtn [button]");
                // Folding is the wrong choice; the tutorial should answer "Try Fight" and show
                // fightBtn again.
                h.Do("click " + T + "/actionContainer/fightActionSet/foldBtn");
                h.WaitFor(ADMIN, "Try Fight");
                h.WaitFor(T, "fightBtn [button]");
                Act(h, "fightActionSet", "fightBtn", "Congratulation completing this tutorial");
                // The result screen must list the player who logged in at the start.
                h.WaitFor(T + "/GameRstContainer", "playernameTxt \"ann\"");
            }
        }
    }
}
