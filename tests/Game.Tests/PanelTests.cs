extern alias server;
using Xunit;

namespace Game.Tests
{
    public class PanelTests
    {
        [Fact]
        public void TopPlayersShowTheHighestRankedLevelAndSwitch()
        {
            using (Harness h = new Harness())
            {
                string[] names = { "mia", "max", "moe" };
                // The wins at level medium are 100, 200 and 300 in list order, so the third
                // account ranks first with 300.00 and the first ranks third.
                for (int i = 0; i < names.Length; i++) h.Server.Accounts.Add(names[i], names[i] + "@example.com", "pw").Won["medium"] = 100 * (i + 1);
                h.Login("ann");
                h.Do("click Lobby/topPlayersBtn");
                // The panel must open on Medium, the level these scores are on; the low level has
                // none, so it shows the empty-level message.
                string podium = h.WaitFor("Lobby/TopPlayers", "Level Medium");
                string first = Host.Commands.Show("Lobby/TopPlayers/topPlayer1stGmObj");
                Assert.Contains("playerName \"moe\"", first);
                Assert.Contains("playerScore \"300.00\"", first);
                Assert.Contains("playerName \"mia\"", Host.Commands.Show("Lobby/TopPlayers/topPlayer3rdGmObj"));
                h.Do("click Lobby/TopPlayers/lowBtn");
                Assert.Contains("Be the first to rank on this level", Host.Commands.Show("Lobby/TopPlayers"));
            }
        }

        [Fact]
        public void HallOfFameListsEveryPlayerWithTheOwnCardAndPictures()
        {
            using (Harness h = new Harness())
            {
                h.Server.Accounts.Add("rich", "rich@example.com", "pw").Balance = 9000;
                h.Server.Accounts.Add("pic", "pic@example.com", "pw").Picture = "http://127.0.0.1:" + h.Server.HttpPort + "/pictures/pic.png";
                h.Login("ann");
                h.Do("click Lobby/hallOfFameBtn");
                // A row suffix #n counts earlier rows of the same name, so #2 means at least three
                // rows, one for each account here.
                string fame = h.WaitFor("Lobby/HallOfFame", "topPlayerRowPref#2");
                Assert.Contains("playerTxt \"rich\"", fame);
                Assert.Contains("valueTxt \"9,000.00\"", fame);
                // The player's own card under avatarContainer must show position 2 together with
                // the message for that place.
                Assert.Contains("positionTxt \"2\"", h.WaitFor("Lobby/HallOfFame/avatarContainer", "messageTxt \"Outstanding, so close!\""));
                h.WaitFor("Lobby/HallOfFame/gridPanel", "[image http://127.0.0.1:" + h.Server.HttpPort + "/pictures/pic.png]");
            }
        }

        [Fact]
        public void JackpotTickerAndOperatorMessagesReachTheLobby()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                h.WaitFor("Lobby/WorldJackpot", "wjackpotTxt \"250,000.00\"");
                h.Server.Operator("jackpot Zed 5000");
                string popup = h.WaitFor("Lobby/JackpotWinner", "Winner \"Zed\"");
                Assert.Contains("JackpotAmount \"5,000.00\"", popup);
                h.Server.Operator("broadcast Server restarts at noon");
                h.WaitFor("Lobby/AdminMessage", "MsgTxt \"Server restarts at noon\"");
            }
        }

        [Fact]
        public void ContactSupportChecksTheFormAndReportsTheConnection()
        {
            using (Harness h = new Harness())
            {
                const string FORM = "Lobby/ContactSupport/ContactSupportForm";
                h.Login("ann");
                h.Do("click Lobby/contactSupportBtn");
                // The email bad@ fails the format check first; with a valid email the empty
                // content fails next, so each message shows one rule in turn.
                h.Do("type " + FORM + "/EmailInput bad@");
                h.Do("click " + FORM + "/ContactSupportButton");
                Assert.Contains("Invalid email format", Host.Commands.Show("Lobby/ContactSupport/PopupMessage"));
                h.Do("click Lobby/ContactSupport/PopupMessage/closeBtn");
                h.Do("type " + FORM + "/EmailInput ann@example.com");
                h.Do("click " + FORM + "/ContactSupportButton");
                Assert.Contains("Message is required", Host.Commands.Show("Lobby/ContactSupport/PopupMessage"));
                h.Do("type " + FORM + "/ContentInput The deck looks odd");
                h.Do("click " + FORM + "/ContactSupportButton");
                h.WaitFor("Lobby/ContactSupport/PopupMessage", "Message sent");
                // The first recorded report holds the content text, which shows the request
                // reached the web endpoint.
                Assert.Equal("The deck looks odd", h.Server.Web.Reports[0].Value);

                // Only the web endpoint is stopped. The wait is raised to 30 seconds because a
                // failing request may run up to the WWW stub's 20-second client timeout before the
                // error shows.
                h.Server.Web.Stop();
                h.Do("click Lobby/contactSupportBtn");
                h.Do("type " + FORM + "/ContentInput Again");
                h.Do("click " + FORM + "/ContactSupportButton");
                h.WaitFor("Lobby/ContactSupport/PopupMessage", "Connection error", 30);
            }
        }

        [Fact]
        public void ChangingThePasswordChecksEachRuleAndTheCurrentPassword()
        {
            using (Harness h = new Harness())
            {
                const string P = "Lobby/ResetPassword";
                h.Login("ann");
                h.Do("click Lobby/MyArenas/optionsBtn");
                h.Do("click Lobby/MyArenas/optionsContainerBox/resetPwdBtn");
                // Rows are current password, new, confirm and the expected response; the login
                // used secret, so only the last row succeeds and sets n1, right after a wrong
                // current password is rejected.
                string[][] tries =
                {
                    new[] { "", "n1", "n1", "No Password." },
                    new[] { "secret", "", "", "No New Password." },
                    new[] { "secret", "secret", "secret", "New Password can not be same as current password." },
                    new[] { "secret", "n1", "n2", "New Password does not match confirm password." },
                    new[] { "wrong", "n1", "n1", "Wrong current password" },
                    new[] { "secret", "n1", "n1", "Success, action completed." },
                };
                foreach (string[] t in tries)
                {
                    h.Do("type " + P + "/passwordInput " + t[0]);
                    h.Do("type " + P + "/newPasswordInput " + t[1]);
                    h.Do("type " + P + "/confirmPasswordInput " + t[2]);
                    h.Do("click " + P + "/confirmBtn");
                    h.WaitFor(P, "responseTxt \"" + t[3] + "\"");
                }
                // Restarting and logging in with n1 checks that the change was stored on the
                // server, not only shown.
                h.Restart();
                h.Login("ann", "n1");
            }
        }

        [Fact]
        public void SoundCompanionAndDebugButtonsAct()
        {
            using (Harness h = new Harness())
            {
                h.Login("ann");
                Assert.Contains("iconOn", Host.Commands.Show("Lobby/Sound"));
                h.Do("click Lobby/Sound/SndBtn");
                Assert.Contains("iconOff", Host.Commands.Show("Lobby/Sound"));
                // The icon change must match the sound manager's mute state, in both directions.
                Assert.True(Singleton<GameSoundManager>.Instance.isMute());
                h.Do("click Lobby/Sound/SndBtn");
                Assert.False(Singleton<GameSoundManager>.Instance.isMute());

                h.Do("click Lobby/Header/CompanionSelectBtn");
                // Choosing companion 3 moves the check icon away from companion 1 and sets the
                // header image to avatars/avatar3_1.
                h.Do("click Lobby/Companions/Companion3/CompanionButton");
                Assert.Contains("CheckIcon", Host.Commands.Show("Lobby/Companions/Companion3"));
                Assert.DoesNotContain("CheckIcon", Host.Commands.Show("Lobby/Companions/Companion1"));
                Assert.Contains("[image avatars/avatar3_1]", Host.Commands.Show("Lobby/Header/profileImg"));
                h.Watch(0);
                // A buy-in of one ante lowers the balance from 1,500.00 to 1,490.00, so one ante
                // is 10 here; the header must keep the chosen companion after the return to the
                // lobby.
                h.Sit(1);
                h.WaitFor("Lobby/Header", "balanceTxt \"1,490.00\"");
                h.Do("click " + Harness.TABLE + "/_lobbyBtn");
                Assert.Contains("[image avatars/avatar3_1]", Host.Commands.Show("Lobby/Header/profileImg"));

                // The logs button opens the grid, and its close button must remove it again.
                h.Do("click Lobby/DebugLogs/logsBtn");
                Assert.Contains("logsGridContainer", Host.Commands.Show("Lobby/DebugLogs"));
                h.Do("click Lobby/DebugLogs/logsGridContainer/closeBtn");
                Assert.DoesNotContain("logsGridContainer", Host.Commands.Show("Lobby/DebugLogs"));
            }
        }
    }
}
