/*
 * Drives the against-the-clock modes through the menu. Each test first shows the mode leads to the
 * purchase screen in trial, then runs with trial off. The one-player test counts pots, respots a
 * pocketed white and shows the score when time runs out. The two-player test checks each player
 * gets a fresh rack and clock, and that equal scores end in a draw.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace galreLin.Tests {
    public class ClockTests {
        [Fact]
        public void OnePlayerAgainstTheClockCountsPotsRespotsAnInOffAndEndsOnTimeUp() {
            using (var trial = new Play()) {
                // Entry 2 is the one-player clock game, as ClockGame picks players + 1.
                Menu.Pick(trial, 2);
                Assert.Equal(Play.Const("UPSELL"), trial.State);
            }
            Menu.FullVersion(() => {
                using (var play = new Play()) {
                    Menu.ClockGame(play, 1);
                    Assert.Equal("Pot as many balls as you can", play.Get<string>("popupmsgString"));
                    int clock = play.Get<int>("clock");
                    play.Frames(60);
                    // The clock counts frames: 60 frames take exactly 60 off it.
                    Assert.Equal(clock - 60, play.Get<int>("clock"));

                    // A shot that pots two balls and the white.
                    play.Balls[3].pocketed = true;
                    play.Balls[7].pocketed = true;
                    play.Set("whitePocketed", true);
                    // Forcing the balls-in-motion state makes the next frame settle the shot: two
                    // pocketed balls give p1score 2, and the white goes back to x 60 for ball in
                    // hand.
                    play.Set("gamestate", Play.Const("TIMERP1BIM"));
                    play.Frames(1);
                    Assert.Equal(2, play.Get<int>("p1score"));
                    Assert.Equal("White ball pocketed", play.Get<string>("popupmsgString"));
                    Assert.Equal(60f, play.Balls[0].position.X);
                    Assert.Equal(Play.Const("TIMERP1SETWHITE"), play.State);

                    // With 2 left, time runs out within the next two frames.
                    play.Set("clock", 2);
                    play.Frames(2);
                    Assert.Equal("Time up", play.Get<string>("popupmsgString"));
                    play.Until(() => play.State == Play.Const("TIMERGAMEOVER"), 220, "the score is shown");
                    Assert.Equal("you scored 2", play.Get<string>("popupmsgString"));
                    play.Until(() => play.State == Play.Const("MAINMENU"), 220, "back to the menu");
                }
            });
        }

        [Fact]
        public void TwoPlayersAgainstTheClockEachGetAFreshRackAndClockAndTieInADraw() {
            using (var trial = new Play()) {
                Menu.Pick(trial, 3);
                Assert.Equal(Play.Const("UPSELL"), trial.State);
            }
            Menu.FullVersion(() => {
                using (var play = new Play()) {
                    Menu.ClockGame(play, 2);
                    // Index 0 is the cue ball, hence Skip(1); player 1's rack is all yellow.
                    Assert.All(play.Balls.Skip(1), ball => Assert.Equal(Play.Const("YELLOW"), ball.colour));
                    play.Set("clock", 2);
                    play.Until(() => play.State == Play.Const("TIMERP2SETWHITE2"), 500, "player 2's turn");
                    Assert.Equal(2, play.Get<int>("currentPlayer"));
                    Assert.All(play.Balls.Skip(1), ball => Assert.Equal(Play.Const("RED"), ball.colour));
                    // Player 2's clock is fresh, far above the 2 left on player 1's; the range
                    // allows for frames already run.
                    Assert.InRange(play.Get<int>("clock"), 11500, 12000);

                    play.Set("clock", 2);
                    // No shot is played in either turn, so the scores stay equal.
                    play.Until(() => play.State == Play.Const("TWOPTIMERGAMEOVER"), 300, "the game is over");
                    Assert.Equal("Draw", play.Get<string>("popupmsgString"));
                    play.Until(() => play.State == Play.Const("MAINMENU"), 220, "back to the menu");
                }
            });
        }
    }
}
