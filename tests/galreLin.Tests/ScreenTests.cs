/*
 * Checks the screens and pause that open over a game against the clock, and the pad shoulder that
 * switches music. Menu.FullVersion wraps each game test, and Menu.ClockGame starts player 1 aiming
 * against the clock in TIMERP1AIM. The clock field is read before and after frames to show it
 * stands still while a screen or pause is open and runs again on return.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace galreLin.Tests {
    public class ScreenTests {
        /// <summary>
        /// The key opens the screen over player 1's aim against the clock, the clock stands still
        /// there, and the same key goes back to the aim with the clock running again.
        /// </summary>
        static void ScreenOverTheClockGame(Keys key, string screen) {
            Menu.FullVersion(() => {
                using (var play = new Play()) {
                    Menu.ClockGame(play, 1);
                    play.Press(key);
                    Assert.Equal(Play.Const(screen), play.State);
                    int clock = play.Get<int>("clock");
                    // Fifty frames with the clock unchanged show it is frozen; after going back,
                    // ten frames must lower it, so it counts down while aiming.
                    play.Frames(50);
                    Assert.Equal(clock, play.Get<int>("clock"));
                    play.Press(key);
                    Assert.Equal(Play.Const("TIMERP1AIM"), play.State);
                    play.Frames(10);
                    Assert.True(play.Get<int>("clock") < clock);
                }
            });
        }

        [Fact]
        public void XShowsTheControlsOverAGameAndGoesBack() {
            ScreenOverTheClockGame(Keys.X, "SHOWCONTROLS");
        }

        [Fact]
        public void BShowsTheRulesOverAGameAndGoesBack() {
            ScreenOverTheClockGame(Keys.B, "SHOWINFO");
        }

        [Fact]
        public void HPausesAndContinuesAndGQuitsToTheMenu() {
            Menu.FullVersion(() => {
                using (var play = new Play()) {
                    Menu.ClockGame(play, 1);
                    play.Press(Keys.H);
                    Assert.Equal(Play.Const("PAUSED"), play.State);
                    Assert.Equal("[start] continue : [back] quit", play.Get<string>("popupmsgString"));
                    int clock = play.Get<int>("clock");
                    play.Frames(30);
                    Assert.Equal(clock, play.Get<int>("clock"));
                    // Continue uses Tap, then the test waits for the input delay to reach zero
                    // before pressing H again, since the key is not taken while the delay runs.
                    play.Tap(Keys.H);
                    Assert.Equal(Play.Const("TIMERP1AIM"), play.State);
                    play.Until(() => play.Get<int>("inputdelay") == 0, 60, "the pause key is taken again");
                    play.Press(Keys.H);
                    Assert.Equal(Play.Const("PAUSED"), play.State);
                    play.Tap(Keys.G);
                    Assert.Equal(Play.Const("MAINMENU"), play.State);
                }
            });
        }

        [Fact]
        public void PadOnesLeftShoulderStopsTheMusicAndStartsTheGameMusic() {
            // Z leaves the start screen with music playing. The first left shoulder stops it, and
            // after the input delay clears, a second press plays galreLinIntro2.
            using (var play = new Play(pad: true)) {
                play.Press(Keys.Z);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                play.PressPad(Play.PadLeftShoulder);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                play.Until(() => play.Get<int>("inputdelay") == 0, 120, "the shoulder is taken again");
                play.PressPad(Play.PadLeftShoulder);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal("galreLinIntro2", MediaPlayer.Queue.ActiveSong.Name);
            }
        }
    }
}
