using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace galreLin.Tests {
    /// <summary>
    /// Ways through the start screen and the main menu that several tests share.
    /// </summary>
    static class Menu {
        /// <summary>
        /// Z on the start screen, then Down to the entry and Q.
        /// </summary>
        public static void Pick(Play play, int entry) {
            play.Press(Keys.Z);
            for (int i = 0; i < entry; i++) {
                play.Tap(Keys.Down);
            }
            play.Tap(Keys.Q);
        }

        /// <summary>
        /// Runs the action with the full version, as after a purchase, and puts trial back.
        /// </summary>
        public static void FullVersion(Action action) {
            Guide.IsTrialMode = false;
            try {
                action();
            }
            finally {
                Guide.IsTrialMode = true;
            }
        }

        /// <summary>
        /// Starts a game against the clock (1 or 2 players, player 2 joining with Z) and places
        /// player 1's cue ball, ending at player 1's aim with the clock running.
        /// </summary>
        public static void ClockGame(Play play, int players) {
            Pick(play, players + 1);
            if (players == 2) {
                play.Press(Keys.Z);
            }
            play.Until(() => play.State == Play.Const("TIMERP1SETWHITE2") && play.Get<int>("inputdelay") == 0, 400, "player 1 places the cue ball");
            play.Press(Keys.Q);
            play.Until(() => play.State == Play.Const("TIMERP1AIM") && play.Get<int>("inputdelay") == 0, 60, "player 1 aims");
        }
    }
}
