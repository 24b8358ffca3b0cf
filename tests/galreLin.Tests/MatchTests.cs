/*
 * Plays matches through the real menus and keys. The one-player test chooses the frame count,
 * places the cue ball, checks the aim guide and charges and releases a shot. It waits for the
 * computer's turn, then forces a won match to see the result and the return to the menu. The
 * two-player test shows the mode is sold in trial, has player 2 join with Z, and checks that a
 * soft miss passes the turn. Seed 2 makes player 1 break.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace galreLin.Tests {
    public class MatchTests {
        /// <summary>
        /// Ball in hand: the arrows bring the cue ball to the middle line, 0.5 a frame, and Q
        /// places it.
        /// </summary>
        static void PlaceOnTheMiddleLine(Play play) {
            float y = play.Balls[0].position.Y;
            // Left lowers y and Right raises it, 0.5 a frame, so round(|y|*2) frames land within
            // half a unit of 0. For example, y 7.3 takes 15 frames of Left and ends at -0.2.
            play.Press(y > 0 ? Keys.Left : Keys.Right, (int)Math.Round(Math.Abs(y) * 2));
            Assert.InRange(play.Balls[0].position.Y, -0.5f, 0.5f);
            play.Press(Keys.Q);
        }

        [Fact]
        public void OnePlayerMatchAgainstTheComputerPlaysFromTheBreakToTheMatchWinner() {
            // With seed 2, player 1 breaks.
            using (var play = new Play(seed: 2)) {
                Menu.Pick(play, 0);
                play.Tap(Keys.Up);
                play.Tap(Keys.Up);
                // Up and Down step the frame count: two Ups reach 5 and one Down comes back to 3.
                Assert.Equal(5, play.Get<int>("frames"));
                play.Tap(Keys.Down);
                Assert.Equal(3, play.Get<int>("frames"));
                play.Tap(Keys.Q);
                Assert.Equal("Game 1", play.Get<string>("popupmsgString"));
                // With one player, the opponent is the computer, shown by its own name.
                Assert.Equal("xbox 360", play.Get<string>("p2name"));

                // Waiting for inputdelay 0 as well, since a key pressed during the delay would be
                // ignored.
                play.Until(() => play.State == Play.Const("P1SETWHITE2") && play.Get<int>("inputdelay") == 0, 400, "player 1 has the cue ball in hand");
                Assert.Equal("player 1 to break", play.Get<string>("popupmsgString"));
                Assert.Equal("1/3", play.Get<string>("framesind"));
                PlaceOnTheMiddleLine(play);
                Assert.Equal(Play.Const("P1AIM"), play.State);
                play.Frames(50);

                // The aim guide runs from the cue ball toward the rack.
                play.Press(Keys.Left);
                var guide = play.Get<System.Collections.Generic.List<_galreLin.SpinningEnemy>>("target");
                Assert.NotEmpty(guide);
                Assert.True(guide.Last().position.X < play.Balls[0].position.X - 20);
                play.Press(Keys.Right);

                // Hold Q to charge, let go to shoot.
                play.Hold(Keys.Q);
                play.Frames(40);
                // 40 frames of charging give power about 4, so power rises about 0.1 a frame.
                Assert.InRange(play.Get<float>("power"), 3.9f, 4.1f);
                play.Release(Keys.Q);
                play.Frames(1);
                Assert.Equal(Play.Const("P1BIM"), play.State);
                // The cue ball leaves toward the rack, faster than 3.5 a frame.
                Assert.True(play.Balls[0].xvel < -3.5f);

                play.Until(() => play.State != Play.Const("P1BIM"), 1500, "the break comes to rest");
                // 4 is the value PhysicsTests.Shot gives firstballhit before a shot; here the
                // break must have left a different value.
                Assert.NotEqual(4, play.Get<int>("firstballhit"));

                // The computer's turn: it thinks, then shoots.
                play.Until(() => play.State == Play.Const("CPUAIM2"), 5, "the computer thinks");
                play.Until(() => play.State == 4, 1400, "the computer shoots");
                Assert.Equal(2, play.Get<int>("currentPlayer"));

                // Player 1 wins two games of three: the match is over and the menu returns.
                play.Set("p1score", 2);
                play.Set("gamestate", Play.Const("NEXTFRAME"));
                play.Set("popupmsgTimeout", 0);
                play.Set("inputdelay", 0);
                play.Frames(1);
                Assert.Equal("player 1 wins the match", play.Get<string>("popupmsgString"));
                play.Until(() => play.State == Play.Const("MAINMENU"), 220, "back to the menu");
            }
        }

        [Fact]
        public void TwoPlayerMatchIsForSaleInTrialAndPlayer2JoinsAndTakesTheNextTurn() {
            using (var trial = new Play()) {
                Menu.Pick(trial, 1);
                Assert.Equal(Play.Const("UPSELL"), trial.State);
            }
            Menu.FullVersion(() => {
                using (var play = new Play(seed: 2)) {
                    Menu.Pick(play, 1);
                    // The two-player match waits for player 2's Z before the frame choice.
                    Assert.Equal("player 2 press start", play.Get<string>("popupmsgString"));
                    Assert.Equal(Play.Const("SELECTFRAMESA"), play.State);
                    play.Press(Keys.Z);
                    Assert.Equal(Play.Const("SELECTFRAMES2"), play.State);
                    play.Tap(Keys.Q);
                    play.Until(() => play.State == Play.Const("P1SETWHITE2") && play.Get<int>("inputdelay") == 0, 400, "player 1 has the cue ball in hand");
                    PlaceOnTheMiddleLine(play);
                    play.Frames(50);

                    // A soft shot that stops short of the rack: a miss, and player 2's turn.
                    play.Press(Keys.Q, 5);
                    play.Until(() => play.State == Play.Const("P2AIM2"), 700, "player 2 aims");
                    Assert.Equal("Miss", play.Get<string>("popupmsgString"));
                    Assert.Equal(2, play.Get<int>("currentPlayer"));
                    // The opponent now carries the human player's name instead of the computer's.
                    Assert.Equal("player 2", play.Get<string>("p2name"));
                }
            });
        }
    }
}
