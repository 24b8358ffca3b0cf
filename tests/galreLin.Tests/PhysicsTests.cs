/*
 * Checks the table physics on hand-built layouts. Shot turns off the demo, gives player 1 red,
 * installs the given balls and resets the first-ball-hit record. It then holds input off and
 * starts player 1's balls-in-motion state. Ball builds a ball at table height with a set velocity.
 * The tests cover a head-on hit, side and end cushions, and pockets.
 */
using System.Collections.Generic;
using _galreLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace galreLin.Tests {
    /// <summary>
    /// Player 1's shot in flight on a table that holds only the given balls.
    /// </summary>
    public class PhysicsTests {
        static Play Shot(params SpinningEnemy[] balls) {
            var play = new Play();
            play.Set("demomode", false);
            play.Set("demogamestate", 0);
            play.Set("p1reqcolour1", 2);
            play.Set("p1reqcolour2", 2);
            foreach (var ball in balls) {
                // Ball gives each ball a null model, so one is chosen by colour here before the
                // first frame draws it.
                ball.model = play.Get<Model>(ball.colour == 2 ? "redball" : "whiteball");
            }
            play.Set("balls", new List<SpinningEnemy>(balls));
            play.Set("firstballhit", 4);
            play.Set("inputdelay", 100);
            play.Set("gamestate", Play.Const("P1BIM"));
            return play;
        }

        static SpinningEnemy Ball(float x, float y, float xvel, float yvel, int colour = 0) {
            var ball = new SpinningEnemy(null, new Vector3(x, y, -1.2f), Vector3.Zero, 0f, 0f, 0f, 1.1f);
            ball.xvel = xvel;
            ball.yvel = yvel;
            ball.colour = colour;
            return ball;
        }

        [Fact]
        public void TheCueBallHandsItsSpeedToTheBallItHitsHeadOnAndTheyComeToRest() {
            var cue = Ball(0f, 0f, -2f, 0.001f);
            var red = Ball(-20f, 0f, 0f, 0f, 2);
            using (var play = Shot(cue, red)) {
                play.Until(() => red.xvel != 0, 20, "the cue ball reaches the red");
                // The first ball hit is recorded as the red's colour, 2.
                Assert.Equal(2, play.Get<int>("firstballhit"));
                Assert.Equal(1, Play.SoundsPlaying);
                // A head-on hit passes almost all the speed: the cue ball's -2 drops to within
                // 0.05 of 0, and the red leaves between -2 and -1.7.
                Assert.InRange(cue.xvel, -0.05f, 0.05f);
                Assert.InRange(red.xvel, -2f, -1.7f);
                play.Until(() => play.State != Play.Const("P1BIM"), 600, "the balls stop");
                // Once the balls stop, velocity is exactly 0, not a small remainder.
                Assert.Equal(0f, red.xvel);
            }
        }

        [Fact]
        public void ABallBouncesOffTheCushionBackOntoTheTable() {
            // From y 78 moving +2 a frame, the ball meets the side cushion within three frames;
            // yvel turns negative while xvel keeps most of its 0.5.
            var cue = Ball(50f, 78f, 0.5f, 2f);
            using (var play = Shot(cue, Ball(-100f, 0f, 0f, 0f, 2))) {
                play.Frames(3);
                Assert.True(cue.yvel < 0);
                Assert.Equal(1, Play.SoundsPlaying);
                Assert.InRange(cue.position.Y, 70f, 81f);
                Assert.InRange(cue.xvel, 0.45f, 0.5f);
            }
        }

        [Fact]
        public void ABallRollingStraightDownTheTableBouncesOffTheEndCushion() {
            var red = Ball(-118f, 0f, -2f, 0f, 2);
            using (var play = Shot(Ball(60f, 0f, 0f, 0f), red)) {
                // From x -118 at -2 a frame, the red reaches the end cushion within a few frames
                // and comes back with positive xvel.
                play.Until(() => red.xvel > 0, 6, "the red comes back off the end cushion");
                Assert.Equal(1, Play.SoundsPlaying);
                Assert.InRange(red.position.X, -124.3f, -110f);
            }
        }

        [Theory]
        [InlineData(-1f, -78f, 0.3f, -2f)]
        [InlineData(-116f, -72f, -2f, -2f)]
        [InlineData(116f, 77f, 2f, 2f)]
        public void ABallInAPocketDropsAndIsScoredOnce(float x, float y, float xvel, float yvel) {
            var red = Ball(x, y, xvel, yvel, 2);
            using (var play = Shot(Ball(60f, 0f, 0f, 0f), red)) {
                play.Until(() => red.pocketed, 5, "the red reaches the pocket");
                Assert.True(play.Get<bool>("redPocketed"));
                // A pocketed ball sinks below z -1000 within 60 frames.
                play.Until(() => red.position.Z < -1000, 60, "the red drops below the table");
                Assert.Equal(1, Play.SoundsPlaying);
                Assert.Equal(1, play.Get<int>("p1potted"));
                play.Frames(5);
                // Five more frames leave p1potted at 1: a ball already pocketed is not counted
                // again.
                Assert.Equal(1, play.Get<int>("p1potted"));
            }
        }
    }
}
