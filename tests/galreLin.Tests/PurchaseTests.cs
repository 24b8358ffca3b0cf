/*
 * Checks the purchase screen. Exiting reads the platform's private exit flag that Game.Exit sets.
 * In trial, Exit from the menu shows the purchase screen, where pad button A quits; in the full
 * version Exit quits at once. Unlock goes through the purchase screen to the marketplace and back
 * to the menu, still in trial.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace galreLin.Tests {
    public class PurchaseTests {
        /// <summary>
        /// Game.Exit asks the platform to end its run loop.
        /// </summary>
        static bool Exiting(Play play) {
            const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
            object platform = typeof(Game).GetField("Platform", Instance).GetValue(play.Game);
            // The flag is read as an int; any value above 0 means an exit was requested.
            return (int)platform.GetType().GetField("_isExiting", Instance).GetValue(platform) > 0;
        }

        [Fact]
        public void ExitShowsThePurchaseScreenInTrialWhereAQuitsAndQuitsAtOnceInTheFullVersion() {
            // A virtual pad is attached so the purchase screen can be answered with button A.
            using (var play = new Play(pad: true)) {
                Menu.Pick(play, 4);
                Assert.Equal(Play.Const("UPSELLEXIT"), play.State);
                Assert.False(Exiting(play));
                play.Until(() => play.Get<int>("inputdelay") == 0, 60, "the purchase screen takes input");
                play.PressPad(Play.PadA);
                Assert.True(Exiting(play));
            }
            Menu.FullVersion(() => {
                using (var play = new Play()) {
                    Menu.Pick(play, 4);
                    Assert.True(Exiting(play));
                }
            });
        }

        [Fact]
        public void UnlockFullVersionGoesThroughThePurchaseScreenToTheMarketplaceAndStaysInTrial() {
            using (var play = new Play(pad: true)) {
                Menu.Pick(play, 5);
                Assert.Equal(Play.Const("UPSELL"), play.State);
                play.Until(() => play.Get<int>("inputdelay") == 0, 60, "the purchase screen takes input");
                play.PressPad(Play.PadA);
                Assert.Equal(Play.Const("MAINMENU"), play.State);
                // The marketplace completes no purchase, so the game stays in trial.
                Assert.True(Guide.IsTrialMode);
            }
        }
    }
}
