/*
 * Walks the trial main menu. Down and Up move the highlight, which stops at the sixth entry and at
 * the top, and one move plays one sound. Q on the first entry starts a one-player match at the
 * frame choice, with its music queued.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace galreLin.Tests {
    public class MenuTests {
        [Fact]
        public void UpAndDownMoveTheHighlightOverTheTrialMenuAndQPicksOnePlayerMatch() {
            using (var play = new Play()) {
                play.Press(Keys.Z);
                play.Until(() => play.Get<int>("inputdelay") == 0, 100, "the menu takes input");
                // Nothing plays until the highlight moves, and that move starts exactly one sound.
                Assert.Equal(0, Play.SoundsPlaying);
                play.Hold(Keys.Down);
                play.Frames(1);
                play.Release(Keys.Down);
                Assert.Equal(1, Play.SoundsPlaying);
                // Seven Downs in all would reach 7, but the highlight stops at the last entry, 5.
                for (int i = 0; i < 6; i++) {
                    play.Tap(Keys.Down);
                }
                // In trial the menu has a sixth entry, "unlock full version".
                Assert.Equal(5, play.Get<int>("mainmenupos"));
                for (int i = 0; i < 6; i++) {
                    play.Tap(Keys.Up);
                }
                Assert.Equal(0, play.Get<int>("mainmenupos"));
                play.Tap(Keys.Q);
                Assert.Equal(Play.Const("SELECTFRAMES2"), play.State);
                Assert.Equal(1, play.Get<int>("players"));
                Assert.Equal("galreLinIntro2", MediaPlayer.Queue.ActiveSong.Name);
            }
        }
    }
}
