// A plain stand-in for XNA's GamerServices (sign-in, trial and marketplace), which has no package:
// only the members the game calls. There is no guide, nobody is signed in, the game is in trial
// mode, and the marketplace never completes a purchase.
namespace Microsoft.Xna.Framework.GamerServices {
    public static class Guide {
        public static bool IsVisible {
            get { return false; }
        }

        /// <summary>
        /// Always true in the game; only a test's own call changes it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static void ShowSignIn(int paneCount, bool onlineOnly) {
        }

        public static void ShowMarketplace(PlayerIndex player) {
        }
    }

    public abstract class Gamer {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamer : Gamer {
    }

    public sealed class SignedInGamerCollection {
        public SignedInGamer this[PlayerIndex index] {
            get { return null; }
        }
    }
}
