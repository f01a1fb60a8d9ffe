/*
 * Plays online duels in which the rival is driven by host commands. "rival ..." delivers a message
 * from the rival's side, "invite" and "rivalleaves" raise match events, and every message the game
 * sends appears as a "[to rival]" line in the captured output. Messages are pipe-separated strings
 * such as "Multiplayer|confirmStartToken|<token>". The helpers enter the match maker and settle
 * who moves first through the start-token exchange; the tests then check moves, chat and scoring.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace CubeGame.Tests
{
    public class MultiPlayerTests : HostTest
    {
        /// <summary>
        /// Prefix of a move message. The text after it names the player, the 1-based layer, row and
        /// column, and a bonity value, and ends in ". ".
        /// </summary>
        const string move = "Multiplayer|receiveDataFromOppositePlayer|";

        /// <summary>Multi Player, unpaid, then Match Maker until the rival is connected.</summary>
        void connectRival()
        {
            // Cancel turns down the buy window shown to the unpaid player. Match Maker and Start
            // Duel only appear after a while, hence the waits.
            Do("click Multi Player", "click Cancel");
            WaitFor("Match Maker");
            Do("click Match Maker");
            WaitFor("Start Duel");
        }

        /// <summary>We press Start Duel and the rival confirms our token: we move first.</summary>
        void startAsFirstMover()
        {
            connectRival();
            Do("click Start Duel");
            // Our own token is read from the first receiveStartToken the game sent. Echoing it
            // back in confirmStartToken makes us the first mover.
            string token = Regex.Match(Printed.ToString(), @"receiveStartToken\|(\d+)").Groups[1].Value;
            Do("rival Multiplayer|confirmStartToken|" + token);
            WaitFor("Turn: Tester");
            Do("wait 3");
        }

        void rivalPlays(int layer, int row, int col)
        {
            // Example: rivalPlays(1, 2, 2) sends "Multiplayer|receiveDataFromOppositePlayer|Player
            // A, layer: 1, row: 2, col: 2, bonity: 0. " and then waits half a second for the stone
            // to be drawn.
            Do(string.Format("rival {0}Player A, layer: {1}, row: {2}, col: {3}, bonity: 0. ", move, layer, row, col), "wait 0.5");
        }

        [Fact]
        public void TheStartTokenTieBreakDecidesWhoMovesFirst()
        {
            Do("click Multi Player", "click Cancel");
            WaitFor("Match Maker");
            // An invitation arriving in the multiplayer menu raises the count on the Show
            // Invitations button to 1.
            Assert.Contains("button \"Show Invitations ..1\"", Do("invite"));
            Do("click Match Maker");
            WaitFor("Start Duel");
            Do("click Start Duel");
            // Start Duel sends our name to the rival as well as a start token.
            Assert.Contains("[to rival] Multiplayer|setForeignPlayerName|Tester", Printed.ToString());
            int token = int.Parse(Regex.Match(Printed.ToString(), @"receiveStartToken\|(\d+)").Groups[1].Value);
            // A smaller token from the rival loses; only the echo of ours starts the duel with us first.
            Do("rival Multiplayer|receiveStartToken|" + (token - 1), "rival Multiplayer|confirmStartToken|" + (token + 1), "wait 1");
            // The game sends no confirmStartToken of its own for either message, and no turn line
            // appears.
            Assert.DoesNotContain("confirmStartToken", Printed.ToString());
            Assert.DoesNotContain("Turn:", Screen);
            Do("rival Multiplayer|confirmStartToken|" + token);
            WaitFor("Turn: Tester");

            // An invitation during the duel shows a "New invitation received" button, and clicking
            // it hides that notice.
            Do("invite");
            Do("click New invitation received");
            Assert.DoesNotContain("New invitation received", Screen);
            // When the rival leaves, the duel ends with a message, and Back returns to MainMenu.
            Do("rivalleaves");
            Assert.Contains("Rival disconnected", Screen);
            Assert.Contains("== MainMenu", Do("click Back"));

            // The rival's larger token arrives first: we confirm it and wait for its first move.
            connectRival();
            // Bob's name arrives before his token, so the turn line reads "Turn: Bob".
            Do("rival Multiplayer|setForeignPlayerName|Bob", "rival Multiplayer|receiveStartToken|64001");
            Assert.Contains("[to rival] Multiplayer|confirmStartToken|64001", Printed.ToString());
            WaitFor("Turn: Bob");
            Do("wait 3");
            Assert.Contains("Rival: Bob", Screen);
            // A tap during Bob's turn sends no move message.
            Do("tap 1 3 3");
            Assert.DoesNotContain(move, Printed.ToString());
            rivalPlays(1, 3, 3);
            // The rival's newest stone is drawn as <b>, and the turn then passes to us.
            Assert.Equal("<b>", Cell(1, 3, 3));
            Assert.Contains("Turn: Tester", Screen);
        }

        [Fact]
        public void BackBeforeTheRivalConfirmsTheStartLeavesTheDuel()
        {
            connectRival();
            Do("click Start Duel");
            Assert.Contains("== MainMenu", Do("click Back"));
            Assert.DoesNotContain("[exception]", Printed.ToString());
        }

        [Fact]
        public void MovesGoOutAndComeInAndAWonCubeCountsOnTheLeaderboard()
        {
            startAsFirstMover();
            Do("tap 1 3 3", "wait 0.5");
            // Our tap goes out in the same move format the rival uses, and our newest stone is
            // marked with parentheses as (a).
            Assert.Contains("[to rival] " + move + "Player A, layer: 1, row: 3, col: 3, bonity: 0. ", Printed.ToString());
            Assert.Equal("(a)", Cell(1, 3, 3));
            Assert.Contains("Turn: Rival", Screen);
            rivalPlays(1, 2, 2);
            Assert.Equal("<b>", Cell(1, 2, 2));
            // Once the rival has moved, our stone loses its parentheses; each side marks only its
            // latest stone, ours with () and the rival's with <>.
            Assert.Equal(" a ", Cell(1, 3, 3));

            // We fill columns 1, 2 and 4 of row 3 on face 1, while the rival answers in row 2.
            foreach (int col in new[] { 1, 2, 4 })
            {
                Do("tap 1 3 " + col, "wait 0.5");
                rivalPlays(1, 2, col == 1 ? 3 : col + 1);
            }
            // Column 5 completes row 3 of face 1 and wins. Winning stones turn to capitals, and
            // the last one keeps its parentheses.
            Do("tap 1 3 5");
            WaitFor("You won!");
            Assert.Contains("Win 1 : 0 Lost", Screen);
            Assert.Equal("(A)", Cell(1, 3, 5));
            Assert.Equal(" A ", Cell(1, 3, 1));
            Do("wait 0.2");
            // A short wait lets the leaderboard line with a numeric score appear in the log.
            Assert.Matches(@"\[leaderboard\] YOUR_LEADERBOARD_ID = \d+", Printed.ToString());
        }

        [Fact]
        public void ChatIsSentAndReceived()
        {
            startAsFirstMover();
            Do("click Chat");
            // Chat hides the _Game object through its GameHide component, and Back shows it again.
            Assert.True(GameObject.Find("_Game").GetComponent<GameHide>().isHidden);
            Do("text Hello", "click Send");
            // A sent line is made of the time, the sender's name in parentheses and the text, in
            // the same form as the rival's "10:00 (Bob): Hi" below.
            Assert.Matches(@"\[to rival\] Chat\|ObdrzZpravu\|\d+:\d\d \(Tester\): Hello", Printed.ToString());
            Assert.Contains("(Tester): Hello", Screen);
            Do("click Back");
            Assert.False(GameObject.Find("_Game").GetComponent<GameHide>().isHidden);

            Do("rival Chat|ObdrzZpravu|10:00 (Bob): Hi");
            // A message received while the chat is closed adds a count of 1 to the Chat button's
            // caption, which becomes the name to click.
            Assert.Contains("button \"Chat ..1\"", Screen);
            Do("click Chat ..1");
            Assert.Contains("(Bob): Hi", Screen);
        }
    }
}
