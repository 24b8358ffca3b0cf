/*
 * Tests the computer opponent's shot search. Thinking lays out the cue ball and the given reds,
 * sets both players' required colours and starts the aim sweep at a chosen angle with no input
 * delay. The tests then follow the states: a pot is found and played; with no pot a safety is
 * searched for; with no red left the computer's colour changes.
 */
using System.Collections.Generic;
using _galreLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace galreLin.Tests {
    /// <summary>
    /// The computer (player 2, on red) sweeping its aim on a table that holds only the given balls.
    /// </summary>
    public class ComputerTests {
        static Play Thinking(float fromAngle, params Vector3[] reds) {
            var play = new Play();
            // Demo mode is switched off so the sweep runs as a real turn rather than behind the
            // start screen.
            play.Set("demomode", false);
            play.Set("demogamestate", 0);
            var balls = new List<SpinningEnemy> { new SpinningEnemy(play.Get<Model>("whiteball"), new Vector3(-60f, -16f, -1.2f), Vector3.Zero, 0f, 0f, 0f, 1.1f) };
            foreach (var position in reds) {
                balls.Add(new SpinningEnemy(play.Get<Model>("redball"), position, Vector3.Zero, 0f, 0f, 0f, 1.1f) { colour = 2 });
            }
            play.Set("balls", balls);
            play.Set("p1reqcolour1", 3);
            play.Set("p1reqcolour2", 3);
            play.Set("p2reqcolour1", 2);
            play.Set("p2reqcolour2", 2);
            // The sweep starts from tangle, so each test chooses where in the search it begins.
            play.Set("tangle", fromAngle);
            play.Set("inputdelay", 0);
            play.Set("gamestate", Play.Const("CPUAIM2"));
            return play;
        }

        [Fact]
        public void TheComputerFindsAPotAndPlaysIt() {
            // A red on the line from the cue ball to the bottom-left corner pocket.
            using (var play = Thinking(0.6f, new Vector3(-100f, -56f, -1.2f), new Vector3(100f, 40f, -1.2f))) {
                play.Until(() => play.State == Play.Const("CPUSHOOT"), 400, "the computer finds a pot");
                var red = play.Balls[1];
                // Finding the pot must leave the target red where it was.
                Assert.Equal(new Vector3(-100f, -56f, -1.2f), red.position);
                play.Until(() => play.State == 4, 60, "the computer shoots");
                // The red lies below and left of the cue ball (-100,-56 from -60,-16), so both
                // velocity parts are negative.
                Assert.True(play.Balls[0].xvel < 0f && play.Balls[0].yvel < 0f, "the cue ball leaves toward the red");
                play.Until(() => red.pocketed, 60, "the red is potted");
                // Potting its own colour keeps the turn with the computer, and p2potted counts the
                // one red.
                play.Until(() => play.State == Play.Const("CPUAIM2"), 800, "the computer plays on");
                Assert.Equal(1, play.Get<int>("p2potted"));
            }
        }

        [Fact]
        public void WithNoPotTheComputerPlaysSafeAndWithNoRedLeftItIsOnTheBlack() {
            // From 3.05, with one red and no pot, the sweep gives up within 10 frames and turns to
            // a safety.
            using (var play = Thinking(3.05f, new Vector3(0f, 40f, -1.2f))) {
                play.Until(() => play.State == Play.Const("CPUAIMSAFETY"), 10, "no pot is found");
                play.Until(() => play.State == Play.Const("CPUSHOOT"), 700, "a safe shot is found");
            }
            using (var play = Thinking(0f, new Vector3(0f, 40f, -1.2f))) {
                // Pocketing the only red leaves the computer none, so one frame later its required
                // colour changes.
                play.Balls[1].pocketed = true;
                play.Frames(1);
                Assert.Equal(1, play.Get<int>("p2reqcolour1"));
            }
        }
    }
}
