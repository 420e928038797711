/*
 * Exercises the lobby's battle list and the tables a player watches or sits at. Names reads each
 * grid row's arena text in display order, and the sorting fact compares it after header clicks.
 * Other facts cover the empty list, the limit of four watched arenas, watching again after a
 * logout, buying in from the balance, and the missing seat offer when the balance is below the
 * ante.
 */
extern alias server;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TableTests
    {
        static string T { get { return Harness.TABLE; } }
        const string GRID = "Lobby/Battles/gridPanel";

        static string[] Names()
        {
            // The rows are the grid's children, and each holds an arenaTxtObj text.
            return Host.Commands.Find(GRID).transform.Cast<UnityEngine.Transform>().Select(r => r.Find("arenaTxtObj").GetComponent<UnityEngine.UI.Text>().text).ToArray();
        }

        [Fact]
        public void BattleListSortsByEachColumnAndRefreshes()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                // Waits until the sixth row exists so that sorting sees every table.
                h.WaitFor(GRID, "gameRowPref#5");
                Assert.Equal("Low Arena 1", Names()[0]);
                h.Do("click Lobby/Battles/gamesHdr/anteBtn");
                Assert.StartsWith("High", Names()[0]);
                h.Do("click Lobby/Battles/gamesHdr/arenaBtn");
                Assert.Equal("High Arena 5", Names()[0]);
                // A second click on the same header reverses the order.
                h.Do("click Lobby/Battles/gamesHdr/arenaBtn");
                Assert.Equal("Medium Arena 4", Names()[0]);
                h.Do("click Lobby/Battles/gamesHdr/playersBtn");
                h.Do("click Lobby/Battles/gamesHdr/minJoinBtn");
                // Sorting by players and by minimum join keeps all six rows.
                Assert.Equal(6, Names().Length);

                // A table added on the server appears only after the battle list is refreshed.
                h.Server.Dealer.AddTable("low");
                h.Do("click Lobby/Battles/gameBtn");
                h.WaitFor(GRID, "Low Arena 7");
            }
        }

        [Fact]
        public void AnEmptyBattleListSaysSo()
        {
            // With 0 given to the harness, the lobby receives no battles.
            using (Harness h = new Harness(0))
            {
                h.Login("ann");
                h.WaitFor("Lobby/Battles", "No Battle available at this moment.");
            }
        }

        [Fact]
        public void WatchedTablesGetArenaBoxesUpToFour()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                string table = h.Watch(0);
                // A watched table offers a join only at the top seat.
                Assert.Contains("JoinTop [button]", table);
                Assert.DoesNotContain("JoinLeft", table);
                Assert.Contains("Tables [canvas 3]", Host.Commands.Show("Tables"));
                Assert.Contains("myArenasTxt \"1\"", Host.Commands.Show("Lobby/MyArenas"));

                h.Do("click " + T + "/_lobbyBtn");
                // Going to the lobby keeps the table watched, and its box in My Arenas opens it
                // again.
                Assert.Contains("Tables [canvas -1]", Host.Commands.Show("Tables"));
                h.Do("click Lobby/MyArenas/myArenasBtn");
                h.Do("click Lobby/MyArenas/arenaContainerBox/arenaPanel/arenaInfoBoxPref");
                Assert.Contains("Tables [canvas 3]", Host.Commands.Show("Tables"));
                Assert.DoesNotContain("arenaContainerBox", Host.Commands.Show("Lobby/MyArenas"));

                // Rows 1 to 3 bring the watched count to four.
                for (int row = 1; row < 4; row++)
                {
                    h.Do("click " + T + "/_lobbyBtn");
                    h.Watch(row);
                    h.WaitFor("Lobby/MyArenas", "myArenasTxt \"" + (row + 1) + "\"");
                }
                h.Do("click " + T + "/_lobbyBtn");
                h.WaitFor("Lobby/Battles", "Loading", shown: false);
                // A fifth table is refused with the limit message.
                h.Do("click " + GRID + "/gameRowPref#4");
                h.WaitFor("Lobby/modalContainer", "Sorry, the maximun arenas you can access is 4 only");
            }
        }

        [Fact]
        public void ATableWatchedBeforeALogoutOpensAgainAfterLogin()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                h.Watch(0);
                h.Do("click Lobby/logoutBtn");
                h.WaitFor("Main", "loginBtn");
                h.Login("ann");
                // The same table opens by name after logging in again.
                Assert.Contains("_tableNameTxt \"Low Arena 1\"", h.Watch(0));
            }
        }

        [Fact]
        public void TakingASeatBuysInFromTheBalance()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                h.Watch(0);
                h.Do("click " + T + "/JoinContainer/JoinTop");
                // The slider counts hands, from 1 to 10.
                Assert.Contains("[slider 1 (1..10)]", Host.Commands.Show(T + "/loadChipsContainer"));
                // Four hands at 10.00 cost 40.00, so 1,500.00 drops to 1,460.00.
                h.Do("slide " + T + "/loadChipsContainer/handsSlider 4");
                string buyIn = Host.Commands.Show(T + "/loadChipsContainer");
                Assert.Contains("finalBalanceTxt \"1,460.00\"", buyIn);
                Assert.Contains("currentBattlesTxt \"4\"", buyIn);

                h.Do("click " + T + "/loadChipsContainer/okBtn");
                h.WaitFor("Lobby/Header", "balanceTxt \"1,460.00\"");
                Assert.Contains("playerBalanceTxt \"40.00\"", h.WaitFor(T + "/playersContainer/playerTop", "ann"));

                h.Do("click " + T + "/_lobbyBtn");
                h.Watch(1);
                h.Do("click " + T + "/JoinContainer/JoinTop");
                // Setting the account to 20 on the server makes the 40.00 buy-in fail, and the
                // header then shows the server's 20.00.
                h.Server.Accounts.ByName("ann").Balance = 20;
                h.Do("slide " + T + "/loadChipsContainer/handsSlider 4");
                h.Do("click " + T + "/loadChipsContainer/okBtn");
                h.WaitFor(T + "/_modalContainer", "Looks like you don't have enough credits");
                h.WaitFor("Lobby/Header", "balanceTxt \"20.00\"");
            }
        }

        [Fact]
        public void ABalanceBelowTheAnteOffersNoSeat()
        {
            using (Harness h = new Harness())
            {
                server::GameServer.Account bo = h.Server.Accounts.Add("bo", "bo@example.com", "secret");
                // A balance of 5 is below the ante, so the dialog shows the low-balance text and
                // no OK button.
                bo.Balance = 5;
                bo.BonusDay = System.DateTime.Today;
                h.Login("bo");
                h.Watch(0);
                h.Do("click " + T + "/JoinContainer/JoinTop");
                string buyIn = Host.Commands.Show(T + "/loadChipsContainer");
                Assert.Contains("noCreditsTxt \"Your balance is too low for this table.\"", buyIn);
                Assert.DoesNotContain("okBtn", buyIn);
            }
        }
    }
}
