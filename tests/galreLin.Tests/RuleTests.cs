/*
 * Checks the rules the game applies when a shot ends. Each test builds a match through Play, which
 * reads and writes the game's fields by name. It then puts the game in a shot state, sets the
 * flags that shot would leave, runs frames and checks the resulting state, popup text and foul
 * flags. Match must come first because EndOfShot only stages flags on a table that is already set
 * up; most tests then step frames or press keys to follow the game further.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace galreLin.Tests {
    /// <summary>
    /// The rules at the end of each shot, set up by placing the flags a shot leaves behind: the
    /// first ball the cue ball hit and the colours potted.
    /// </summary>
    public class RuleTests {
        /// <summary>
        /// A 1 player match table with the required colours: open, p1red (player 2 yellow),
        /// p2red (player 1 yellow), p1black or p2black.
        /// </summary>
        static Play Match(string table, int players = 1) {
            // Match settings are written before setupTable is called and the required colours
            // after it, so the colours below replace whatever the table setup left in those
            // fields.
            var play = new Play();
            play.Set("demomode", false);
            play.Set("demogamestate", 0);
            play.Set("players", players);
            play.Set("player2loggedin", true);
            play.Call("setupTable");
            // The default is the open table, where each player may take either colour. Going by
            // the p1red and p1black layouts, 2 is red, 3 is yellow and 1 is black, and two equal
            // entries commit a player to one ball. The order is player 1's two entries, then
            // player 2's. An unrecognised table name keeps the open layout.
            int[] colours = { 2, 3, 2, 3 };
            switch (table) {
                case "p1red": colours = new[] { 2, 2, 3, 3 }; break;
                case "p2red": colours = new[] { 3, 3, 2, 2 }; break;
                case "p1black": colours = new[] { 1, 1, 3, 3 }; break;
                case "p2black": colours = new[] { 2, 2, 1, 1 }; break;
            }
            play.Set("p1reqcolour1", colours[0]);
            play.Set("p1reqcolour2", colours[1]);
            play.Set("p2reqcolour1", colours[2]);
            play.Set("p2reqcolour2", colours[3]);
            return play;
        }

        /// <summary>
        /// The balls have stopped in the given shot state; one frame runs the rules. The input delay
        /// holds the next state where the rules put it.
        /// </summary>
        static void EndOfShot(Play play, string state, string firstHit, string potted) {
            // Play.Const maps a state or ball name to the game's value. The nonzero input delay
            // keeps the frame from moving on past the state the rules choose, so the test can read
            // that state; PottingBothColours clears it to continue.
            play.Set("gamestate", Play.Const(state));
            play.Set("inputdelay", 5);
            play.Set("firstballhit", Play.Const(firstHit));
            // potted is a comma list of lowercase ball names, so "white,black" sets whitePocketed
            // and blackPocketed; an empty list sets no flag because empty entries are dropped.
            foreach (var colour in potted.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) {
                play.Set(colour + "Pocketed", true);
            }
            play.Frames(1);
        }

        /// <summary>
        /// Each row gives the table, first ball hit, balls potted, expected next state, popup and
        /// p1foul. For example, white and black together on an open table hands P2WIN with no foul
        /// flag, while potting red and yellow on an open table leads to P1SELECTCOLOUR without a
        /// foul.
        /// </summary>
        [Theory]
        [InlineData("open", "NONE", "", "P2AIM", "Miss", true)]
        [InlineData("open", "BLACK", "", "P2AIM", "FOUL. Black hit first", true)]
        [InlineData("p1red", "YELLOW", "", "P2AIM", "FOUL. Wrong ball hit", true)]
        [InlineData("p1red", "RED", "", "P2AIM", "", false)]
        [InlineData("open", "RED", "white", "P2SETWHITE", "FOUL. White ball pocketed", true)]
        [InlineData("open", "RED", "white,black", "P2WIN", "Black pocketed!", false)]
        [InlineData("p1red", "RED", "black", "P2WIN", "Black pocketed!", false)]
        [InlineData("p1black", "BLACK", "black,red", "P2WIN", "Foul on black!", false)]
        [InlineData("p1black", "BLACK", "black", "P1WIN", "", false)]
        [InlineData("open", "RED", "red,yellow", "P1SELECTCOLOUR", "", false)]
        [InlineData("p1red", "RED", "red,yellow", "P2AIM", "FOUL. Wrong ball pocketed", true)]
        [InlineData("p1red", "RED", "yellow", "P2AIM", "FOUL. Wrong ball pocketed", true)]
        [InlineData("p1red", "RED", "red", "P1AIM", "", false)]
        public void Player1sShotEnds(string table, string firstHit, string potted, string next, string popup, bool foul) {
            using (var play = Match(table)) {
                EndOfShot(play, "P1BIM", firstHit, potted);
                Assert.Equal(Play.Const(next), play.State);
                Assert.Equal(popup, play.Get<string>("popupmsgString"));
                Assert.Equal(foul, play.Get<bool>("p1foul"));
            }
        }

        /// <summary>
        /// Mirror of player 1's rows, with player 2 shooting from P2BIM, the p2red and p2black
        /// tables, and p2foul checked; each outcome names the other player where player 1's rows
        /// did.
        /// </summary>
        [Theory]
        [InlineData("open", "NONE", "", "P1AIM", "Miss", true)]
        [InlineData("open", "BLACK", "", "P1AIM", "FOUL. Black hit first", true)]
        [InlineData("p2red", "YELLOW", "", "P1AIM", "FOUL. Wrong ball hit", true)]
        [InlineData("open", "RED", "white", "P1SETWHITE", "FOUL. White ball pocketed", true)]
        [InlineData("open", "RED", "white,black", "P1WIN", "Black pocketed!", false)]
        [InlineData("p2red", "RED", "black", "P1WIN", "Black pocketed!", false)]
        [InlineData("p2black", "BLACK", "black,yellow", "P1WIN", "Foul on black!", false)]
        [InlineData("p2black", "BLACK", "black", "P2WIN", "", false)]
        [InlineData("open", "RED", "red,yellow", "P2SELECTCOLOUR", "", false)]
        [InlineData("p2red", "RED", "red,yellow", "P1AIM", "FOUL. Wrong ball pocketed", true)]
        [InlineData("p2red", "RED", "yellow", "P1AIM", "FOUL. Wrong ball pocketed", true)]
        [InlineData("p2red", "RED", "red", "P2AIM", "", false)]
        public void Player2sShotEnds(string table, string firstHit, string potted, string next, string popup, bool foul) {
            using (var play = Match(table)) {
                EndOfShot(play, "P2BIM", firstHit, potted);
                Assert.Equal(Play.Const(next), play.State);
                Assert.Equal(popup, play.Get<string>("popupmsgString"));
                Assert.Equal(foul, play.Get<bool>("p2foul"));
            }
        }

        /// <summary>
        /// When the opponent fouled last, a clean shot that pots nothing keeps the turn: the state
        /// returns to the shooter's own aim and the opponent's foul flag is cleared. This is
        /// checked from both sides.
        /// </summary>
        [Fact]
        public void AFoulGivesTheOtherPlayerTwoVisits() {
            using (var play = Match("p1red")) {
                play.Set("p2foul", true);
                EndOfShot(play, "P1BIM", "RED", "");
                Assert.Equal(Play.Const("P1AIM"), play.State);
                Assert.False(play.Get<bool>("p2foul"));
            }
            using (var play = Match("p1red")) {
                play.Set("p1foul", true);
                EndOfShot(play, "P2BIM", "YELLOW", "");
                Assert.Equal(Play.Const("P2AIM"), play.State);
                Assert.False(play.Get<bool>("p1foul"));
            }
        }

        /// <summary>
        /// Potting one colour on an open table commits the shooter to it and the opponent to the
        /// other. Player 1 potting yellow gives player 1 {3,3} and player 2 {2,2}; player 2 potting
        /// red gives the same array from the other side, so both cases assert identical values.
        /// </summary>
        [Fact]
        public void OnAnOpenTableTheFirstColourPottedIsThePlayersAndTheOtherTheirOpponents() {
            using (var play = Match("open")) {
                EndOfShot(play, "P1BIM", "RED", "yellow");
                Assert.Equal(new[] { 3, 3, 2, 2 }, new[] { play.Get<int>("p1reqcolour1"), play.Get<int>("p1reqcolour2"), play.Get<int>("p2reqcolour1"), play.Get<int>("p2reqcolour2") });
            }
            using (var play = Match("open")) {
                EndOfShot(play, "P2BIM", "RED", "red");
                Assert.Equal(new[] { 3, 3, 2, 2 }, new[] { play.Get<int>("p1reqcolour1"), play.Get<int>("p1reqcolour2"), play.Get<int>("p2reqcolour1"), play.Get<int>("p2reqcolour2") });
            }
        }

        /// <summary>
        /// With both colours potted, clearing the delay and running a frame moves P1SELECTCOLOUR on
        /// to P1SELECTCOLOUR2 with the "Choose ball" popup. Right then Q takes yellow for player 1,
        /// leaving red for player 2, and returns to P1AIM.
        /// </summary>
        [Fact]
        public void PottingBothColoursOnAnOpenTableLetsPlayer1ChooseWithTheArrows() {
            using (var play = Match("open")) {
                EndOfShot(play, "P1BIM", "RED", "red,yellow");
                play.Set("inputdelay", 0);
                play.Frames(1);
                Assert.Equal("Choose ball", play.Get<string>("popupmsgString"));
                Assert.Equal(Play.Const("P1SELECTCOLOUR2"), play.State);
                play.Press(Keys.Right);
                play.Press(Keys.Q);
                Assert.Equal(Play.Const("P1AIM"), play.State);
                Assert.Equal(3, play.Get<int>("p1reqcolour1"));
                Assert.Equal(2, play.Get<int>("p2reqcolour1"));
            }
        }

        [Fact]
        public void APlayerWithNoBallOfTheirColourLeftIsOnTheBlack() {
            // Two players here. A frame in P1AIM leaves player 1 on red while reds remain. Marking
            // every red pocketed directly on Balls, then one frame, moves both of player 1's
            // entries to black. The same then happens for player 2 in P2AIM2 once all yellows are
            // pocketed; the |= leaves already pocketed balls pocketed.
            using (var play = Match("p1red", players: 2)) {
                play.Set("gamestate", Play.Const("P1AIM"));
                play.Set("inputdelay", 0);
                play.Frames(1);
                Assert.Equal(2, play.Get<int>("p1reqcolour1"));
                foreach (var ball in play.Balls) {
                    ball.pocketed |= ball.colour == Play.Const("RED");
                }
                play.Frames(1);
                Assert.Equal(1, play.Get<int>("p1reqcolour1"));
                Assert.Equal(1, play.Get<int>("p1reqcolour2"));

                play.Set("gamestate", Play.Const("P2AIM2"));
                foreach (var ball in play.Balls) {
                    ball.pocketed |= ball.colour == Play.Const("YELLOW");
                }
                play.Frames(1);
                Assert.Equal(1, play.Get<int>("p2reqcolour1"));
            }
        }

        [Fact]
        public void AWonGameCountsAndTheNextGameIsBrokenByTheOtherPlayer() {
            // With three frames set and player 1 to break, potting the black legally scores one
            // for player 1 straight away. The game then reaches NEXTFRAME with the win message,
            // and the next game starts at P2BREAK with "Game 2" and every ball back on the table.
            using (var play = Match("p1black")) {
                play.Set("frames", 3);
                play.Set("playerbreak", 1);
                EndOfShot(play, "P1BIM", "BLACK", "black");
                Assert.Equal(1, play.Get<int>("p1score"));
                play.Until(() => play.State == Play.Const("NEXTFRAME"), 10, "the game is over");
                Assert.Equal("player 1 wins the game", play.Get<string>("popupmsgString"));
                play.Until(() => play.State != Play.Const("NEXTFRAME"), 220, "the next game starts");
                Assert.Equal(Play.Const("P2BREAK"), play.State);
                Assert.Equal("Game 2", play.Get<string>("popupmsgString"));
                Assert.All(play.Balls, ball => Assert.False(ball.pocketed));
            }
        }
    }
}
