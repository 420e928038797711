/*
 * Follows the client's connection to the server. The client shows Connecting until it connects,
 * then the login form. It goes back to Connecting when the server stops, and shows the form again
 * once a new Server listens on the same port.
 */
extern alias server;
using server::GameServer;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void ConnectsThenShowsTheLoginFormAndFollowsTheConnection()
        {
            using (Harness h = new Harness())
            {
                Assert.Contains("ConnectingTxt \"Connecting...\"", Host.Commands.Show("Main"));
                string form = h.WaitFor("Main", "Connecting", shown: false);
                Assert.Contains("usernameInput [input \"\"]", form);
                Assert.Contains("passwordInput", form);
                Assert.Contains("loginBtn [button]", form);
                Assert.Contains("signupBtn [button]", form);
                Assert.Contains("loginFBButton [button]", form);
                Assert.Contains("versionTxt \"version 1.0\"", form);

                int port = h.Server.TcpPort;
                h.Server.Stop();
                h.WaitFor("Main", "Connecting...");
                Server again = new Server();
                again.Start(port, 0);
                try
                {
                    Assert.Contains("loginBtn", h.WaitFor("Main", "Connecting", 15f, false));
                }
                finally
                {
                    // Stops the server started here even when the wait fails.
                    again.Stop();
                }
            }
        }
    }
}
