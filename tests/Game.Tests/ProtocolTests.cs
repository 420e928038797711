/*
 * Checks the text protocol between client and server. GameMdl parses a comma-separated table line.
 * A SendCommand's string is split back into keyed parts by the server's Parse. A ResponseCommand
 * splits a semicolon-separated server line into its models.
 */
extern alias server;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void GameModelLineFillsTheModel()
        {
            GameMdl gm = new GameMdl();
            // The server's amounts read the same on a device whose culture writes a decimal comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally block restores the culture so later code does not run under de-DE.
            try
            {
                // Players in pl-dtls are separated by a backtick and their fields by bars. The
                // second player is "Me", with worth 300.5 and avatar 3 in the last field.
                gm.processData("id=12,name=Arena One,ante=2.5,mx-pls=3,mn-pls=2,ts=1,grid=4,tp=1,"
                    + "pl-dtls=0|500|0|Bot A|0|1||2`1|300.5|10|Me|0|0||3,n-mv=1|pick|0,pots=main|30.5'side|5,accPot=120|Bot A");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(12, gm.tableId);
            Assert.Equal("Arena One", gm.gameInfo.tableName);
            Assert.Equal(2.5, gm.gameInfo.ante);
            Assert.Equal(300.5, gm.MyPlayerInstance.worth);
            // Two player entries against mx-pls=3 give "2/3".
            Assert.Equal("2/3", gm.gridRowPlayers);
            Assert.True(gm.tableStatusPlaying);
            Assert.False(gm.watcher);
            Assert.Equal("Me", gm.MyPlayerInstance.playerName);
            Assert.Equal(3, gm.players[1].avatarId);
            // n-mv=1|pick|0 gives move position 1, move type 2 and the action "PICK CARD".
            Assert.Equal(2, gm.nextMoveType);
            Assert.Equal("PICK CARD", gm.nextMoveAction);
            Assert.Equal(1, gm.nextMovePos);
            // 30.5 in the main pot plus 5 in the side pot makes 35.5.
            Assert.Equal(35.5, gm.gamePots["main"] + gm.gamePots["side"]);
            Assert.Equal("Bot A", gm.hitter);
        }

        [Fact]
        public void CommandLineReachesTheServerPartByPart()
        {
            SendCommand cmd = new SendCommand { commandProperty = 7, csidProperty = "s1", tableId = 12, tableGrid = 4, movePos = 1, moveId = 10, moveAmt = 2.5, message = "aGk7IHRoZXJl" };
            // Parse must return each property under its own key: commandProperty as cmd, tableId
            // as tid, movePos as mpos, moveId as mid, moveAmt as mamt and message as msg.
            Dictionary<string, string> parts = server::GameServer.Server.Parse(cmd.ToString());
            Assert.Equal("7", parts["cmd"]);
            Assert.Equal("s1", parts["csid"]);
            Assert.Equal("12", parts["tid"]);
            Assert.Equal("4", parts["grid"]);
            Assert.Equal("1", parts["mpos"]);
            Assert.Equal("10", parts["mid"]);
            Assert.Equal("2.5", parts["mamt"]);
            Assert.Equal("aGk7IHRoZXJl", parts["msg"]);
        }

        [Fact]
        public void ServerLineKeepsEachModelInItsOwnPart()
        {
            // The gm, msg and games parts contain their own commas and equals signs, and games
            // lists two tables split by a tilde, so the line must split into parts only at
            // semicolons.
            ResponseCommand resp = new ResponseCommand("cmd=6;rst=1;csid=s9;gm=id=3,name=T3,ante=5;msg=type=chat,id=3,player=Bo,message=aGk=;"
                + "mjp=1|50,0|1234.5;mjw=3|T3|Bo|900|1;games=id=1,name=A,ante=1~id=2,name=B,ante=2");
            Assert.Equal(6, resp.commandProperty);
            Assert.Equal(1, resp.commandRst);
            Assert.Equal("s9", resp.csidProperty);
            Assert.Equal(3, resp.gameMdlProperty.tableId);
            Assert.Equal("chat", resp.gameMdlMessage.type);
            // The chat text arrives encoded, and the model holds the decoded text.
            Assert.Equal("hi", resp.gameMdlMessage.message);
            Assert.Equal(1234.5, resp.megajackpotMdlProperty.mjp_amt);
            Assert.Equal("Bo", resp.megajackpotWinnerProperty.winner);
            Assert.Equal(2, resp.gridGamesCountProperty);
            Assert.Equal("B", resp.gridGamesProperty[1].gameInfo.tableName);

            // A line holding only cmd=-1 maps to the reconnect-failed command, and the models it
            // lacks stay null.
            ResponseCommand bare = new ResponseCommand("cmd=-1");
            Assert.Equal(ConstantUtils.CMD_RECONNECT_FAILED, bare.commandProperty);
            Assert.Null(bare.gameMdlProperty);
            Assert.Null(bare.gameMdlMessage);
        }
    }
}
