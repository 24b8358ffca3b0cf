/*
 * Checks that the game opens a 1280 by 720 back buffer on the start screen and that Z moves to the
 * main menu with its music playing.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace galreLin.Tests {
    public class StartTests {
        [Fact]
        public void StartScreenOpensTheMainMenuAndItsMusicOnZ() {
            using (var play = new Play()) {
                // Thirty frames let the game start up before its screen size and state are read.
                play.Frames(30);
                Assert.Equal(1280, play.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, play.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Equal(Play.Const("START"), play.State);
                play.Press(Keys.Z);
                Assert.Equal(Play.Const("MAINMENU"), play.State);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal("igPoolmenu2", MediaPlayer.Queue.ActiveSong.Name);
            }
        }
    }
}
