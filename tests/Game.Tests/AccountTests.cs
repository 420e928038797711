extern alias server;
using Xunit;

namespace Game.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Prefix of the login form; the sign-up and forgot-password panels are its children Signup
        /// and ForgotPassword.
        /// </summary>
        const string FORM = "Main/LoginForm";

        [Fact]
        public void SignUpCreatesTheAccountOnceAndShowsTheServiceMessage()
        {
            using (Harness h = new Harness())
            {
                h.WaitFor("Main", "Connecting", shown: false);
                h.Do("click " + FORM + "/signupBtn");
                h.Do("type " + FORM + "/Signup/usernameInput bea");
                h.Do("type " + FORM + "/Signup/emailInput bea@example.travel");
                h.Do("type " + FORM + "/Signup/passwordInput pw1");
                h.Do("type " + FORM + "/Signup/confirmPasswordInput pw1");
                h.Do("click " + FORM + "/Signup/signupBtn");
                // The store is read directly after the message, so the check proves the request
                // reached the service rather than only that the text appeared.
                h.WaitFor(FORM + "/Signup", "Account created, Please confirm the email.");
                Assert.Equal("bea@example.travel", h.Server.Accounts.ByName("bea").Email);

                // The username input is not typed again, so it still holds the taken name and only
                // the email differs, which leaves the name as the only possible reason for the
                // rejection.
                h.Do("type " + FORM + "/Signup/emailInput other@example.com");
                h.Do("type " + FORM + "/Signup/passwordInput pw1");
                h.Do("type " + FORM + "/Signup/confirmPasswordInput pw1");
                h.Do("click " + FORM + "/Signup/signupBtn");
                h.WaitFor(FORM + "/Signup", "Username already taken");
            }
        }

        [Fact]
        public void FormsCheckTheirInputsBeforeCallingTheService()
        {
            using (Harness h = new Harness())
            {
                h.WaitFor("Main", "Connecting", shown: false);
                // Both inputs are still untouched here, so this checks the empty-input message.
                h.Do("click " + FORM + "/loginBtn");
                h.WaitFor(FORM, "Username/Password empty :(");

                h.Do("click " + FORM + "/signupBtn");
                // Two bad cases follow: a malformed email with matching passwords, then a valid
                // email with passwords that differ. Both must give the same message, and the store
                // must then hold no such account.
                h.Do("type " + FORM + "/Signup/usernameInput cy");
                h.Do("type " + FORM + "/Signup/emailInput not-an-email");
                h.Do("type " + FORM + "/Signup/passwordInput a");
                h.Do("type " + FORM + "/Signup/confirmPasswordInput a");
                h.Do("click " + FORM + "/Signup/signupBtn");
                h.WaitFor(FORM + "/Signup", "Invalid Sing up Data provided :(");
                h.Do("type " + FORM + "/Signup/emailInput cy@example.com");
                h.Do("type " + FORM + "/Signup/passwordInput a");
                h.Do("type " + FORM + "/Signup/confirmPasswordInput b");
                h.Do("click " + FORM + "/Signup/signupBtn");
                h.WaitFor(FORM + "/Signup", "Invalid Sing up Data provided :(");
                Assert.Null(h.Server.Accounts.ByName("cy"));
                h.Do("click " + FORM + "/Signup/signupCloseBtn");

                h.Do("click " + FORM + "/forgotPasswordBtn");
                // Each row is password, email, confirm password and the expected response; in
                // order they cover an empty password, an empty email, an email with nothing after
                // the @, and a mismatch, with every field typed again each round.
                string[][] rules =
                {
                    new[] { "", "x@example.com", "", "No Password." },
                    new[] { "p", "", "p", "No Email." },
                    new[] { "p", "x@", "p", "Invalid Email Address." },
                    new[] { "p", "x@example.com", "q", "Password does not match confirm password." },
                };
                foreach (string[] rule in rules)
                {
                    h.Do("type " + FORM + "/ForgotPassword/passwordInput " + rule[0]);
                    h.Do("type " + FORM + "/ForgotPassword/emailInput " + rule[1]);
                    h.Do("type " + FORM + "/ForgotPassword/confirmPasswordInput " + rule[2]);
                    h.Do("click " + FORM + "/ForgotPassword/confirmBtn");
                    // Quoting the text after responseTxt matches that field's whole contents
                    // rather than a fragment of some other text on the panel.
                    h.WaitFor(FORM + "/ForgotPassword", "responseTxt \"" + rule[3] + "\"");
                }
            }
        }

        [Fact]
        public void ForgotPasswordSetsANewPasswordForAKnownEmailOnly()
        {
            using (Harness h = new Harness())
            {
                // The account is put straight into the server store, so the reset has a known
                // email to match.
                h.Server.Accounts.Add("dan", "dan@example.com", "old");
                h.WaitFor("Main", "Connecting", shown: false);
                h.Do("click " + FORM + "/forgotPasswordBtn");
                // The unknown email goes first and must give "Email not found"; the known one then
                // succeeds, and the closing Login with the new password shows the stored password
                // really changed.
                foreach (string email in new[] { "nobody@example.com", "dan@example.com" })
                {
                    h.Do("type " + FORM + "/ForgotPassword/emailInput " + email);
                    h.Do("type " + FORM + "/ForgotPassword/passwordInput new");
                    h.Do("type " + FORM + "/ForgotPassword/confirmPasswordInput new");
                    h.Do("click " + FORM + "/ForgotPassword/confirmBtn");
                    h.WaitFor(FORM + "/ForgotPassword", email.StartsWith("nobody") ? "Email not found" : "Success, action completed.");
                }
                h.Do("click " + FORM + "/ForgotPassword/closeBtn");
                h.Login("dan", "new");
            }
        }

        [Fact]
        public void LoginShowsTheLobbyHeaderAndTheDailyBonusOnce()
        {
            using (Harness h = new Harness())
            {
                h.Server.Accounts.Add("eve", "eve@example.com", "pw");
                h.WaitFor("Main", "Connecting", shown: false);
                h.Do("type " + FORM + "/usernameInput eve");
                h.Do("type " + FORM + "/passwordInput bad");
                h.Do("click " + FORM + "/loginBtn");
                h.WaitFor(FORM, "Login process failed");
                // After the failed attempt the password input must be cleared; the username input
                // is not checked.
                Assert.Contains("passwordInput [input \"\"]", Host.Commands.Show(FORM));

                // The avatar number set on the server must reach both AccountProfile and the
                // header image, whose sprite name is built from it: 4 gives avatars/avatar4_1.
                h.Server.Accounts.ByName("eve").Avatar = 4;
                h.Login("eve", "pw");
                Assert.Equal(4, Singleton<AccountProfile>.Instance.avatar);
                Assert.Equal("avatars/avatar4_1", UnityEngine.GameObject.Find("Header").GetComponent<profile>().profileImg.sprite.name);
                // The balance and bonus are checked as formatted text, with a thousands separator
                // and two decimals.
                string lobby = h.WaitFor("Lobby", "balanceTxt \"1,500.00\"");
                Assert.Contains("dailyBonusTxt \"500.00\"", lobby);
                Assert.Contains("WelcomeContainer", lobby);
                // The hints button swaps in the info container, and clicking that container brings
                // the hints button back.
                h.Do("click Lobby/Welcome/WelcomeContainer/optionsContainer/hintsBtn");
                Assert.Contains("lobbyInfoContainer", Host.Commands.Show("Lobby/Welcome"));
                h.Do("click Lobby/Welcome/WelcomeContainer/lobbyInfoContainer");
                Assert.Contains("hintsBtn", Host.Commands.Show("Lobby/Welcome"));
                h.Do("click Lobby/Welcome/WelcomeContainer/closeBtn");
                h.Do("click Lobby/DailyBonus/dailyBonusContainer/closeBtn");
                Assert.DoesNotContain("WelcomeContainer", Host.Commands.Show("Lobby"));
                Assert.DoesNotContain("dailyBonus", Host.Commands.Show("Lobby/DailyBonus"));

                // A second login in the same server run must show neither the daily bonus nor the
                // welcome panel.
                h.Do("click Lobby/logoutBtn");
                h.WaitFor("Main", "loginBtn");
                h.Login("eve", "pw");
                string again = Host.Commands.Show("Lobby");
                Assert.DoesNotContain("dailyBonusContainer", again);
                Assert.DoesNotContain("WelcomeContainer", again);
            }
        }

        [Fact]
        public void RememberMeKeepsTheInputsAcrossARestart()
        {
            using (Harness h = new Harness())
            {
                h.Server.Accounts.Add("fay", "fay@example.com", "pass-fay");
                h.WaitFor("Main", "Connecting", shown: false);
                // Remember-me is switched on before the first login; after a restart on the same
                // prefs file the username and the toggle come back, the password input is empty,
                // and the prefs file text must not contain the password.
                h.Do("toggle " + FORM + "/toogleRemember");
                h.Login("fay", "pass-fay");
                h.Restart();
                string form = h.WaitFor("Main", "Connecting", shown: false);
                Assert.Contains("usernameInput [input \"fay\"]", form);
                Assert.Contains("passwordInput [input \"\"]", form);
                Assert.Contains("toogleRemember [toggle on]", form);
                Assert.DoesNotContain("pass-fay", System.IO.File.ReadAllText(UnityEngine.PlayerPrefs.FilePath));

                // Turning the toggle off before the next login must leave the username input empty
                // after the following restart.
                h.Do("toggle " + FORM + "/toogleRemember");
                h.Do("type " + FORM + "/passwordInput pass-fay");
                h.Do("click " + FORM + "/loginBtn");
                h.WaitFor("Lobby/Header", "fay");
                h.Restart();
                form = h.WaitFor("Main", "Connecting", shown: false);
                Assert.Contains("usernameInput [input \"\"]", form);
            }
        }

        [Fact]
        public void FacebookLoginReachesTheLobbyUnderTheServiceName()
        {
            using (Harness h = new Harness())
            {
                h.WaitFor("Main", "Connecting", shown: false);
                h.Do("click " + FORM + "/loginFBButton");
                // The loginFBButton path needs no account in the store; the header must show the
                // name the service gives, fb_guest.
                h.WaitFor("Lobby/Header", "usernameTxt \"fb_guest\"");
            }
        }
    }
}
