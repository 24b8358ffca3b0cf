/*
 * Checks the demo behind the start screen. The computer shoots and the balls settle while the
 * start screen stays. Once every coloured ball is pocketed, the next frame builds a fresh rack of
 * 16 unpocketed ball objects.
 */
using System.Linq;
using Xunit;

namespace galreLin.Tests {
    public class DemoTests {
        [Fact]
        public void TheComputerPlaysTheRackBehindTheStartScreenAndReRacks() {
            using (var play = new Play()) {
                play.Until(() => play.Get<int>("demogamestate") == 2 && play.Balls[0].xvel != 0, 1500, "the demo shoots");
                play.Until(() => play.Get<int>("demogamestate") == 1, 1500, "the demo's balls come to rest");
                Assert.Equal(Play.Const("START"), play.State);

                // With no ball of its colour left, the demo racks again.
                foreach (var ball in play.Balls.Skip(1)) {
                    ball.pocketed = true;
                }
                var first = play.Balls[1];
                play.Frames(1);
                // NotSame shows the balls were replaced by new objects, not reset.
                Assert.NotSame(first, play.Balls[1]);
                Assert.Equal(16, play.Balls.Count);
                Assert.All(play.Balls, ball => Assert.False(ball.pocketed));
            }
        }
    }
}
