using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using _galreLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace galreLin.Tests {
    /// <summary>
    /// Runs the real Game1 one frame at a time, presses keys through MonoGame's own keyboard
    /// state, and reads or sets ModelManager's private state. A frame in which ModelManager.Update
    /// threw (it swallows every exception) fails the test.
    /// </summary>
    sealed class Play : IDisposable {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public readonly Game1 Game;
        public readonly ModelManager Manager;
        readonly List<Keys> keys;
        readonly List<Exception> thrown = new List<Exception>();
        bool inFrame;

        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();
        /// <summary>
        /// SDL's game controller buttons in the order a virtual controller maps them.
        /// </summary>
        public const int PadA = 0, PadLeftShoulder = 9;
        int padIndex = -1;
        IntPtr pad;

        /// <summary>
        /// With pad set, SDL's virtual game controller stands in for pad 1; the game finds it
        /// while it starts, as it finds a real one.
        /// </summary>
        public Play(int seed = 1, bool pad = false) {
            Game = new Game1();
            if (pad) {
                padIndex = SDL_JoystickAttachVirtual(1, 6, 21, 0);
                this.pad = SDL_JoystickOpen(padIndex);
            }
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);
            AppDomain.CurrentDomain.FirstChanceException += Record;
            keys.Clear();
            Frames(1);
            Game.rnd = new Random(seed);
            Manager = Game.Components.OfType<ModelManager>().Single();
        }

        void Record(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e) {
            if (inFrame && new System.Diagnostics.StackTrace().ToString().Contains("_galreLin.ModelManager")) {
                thrown.Add(e.Exception);
            }
        }

        public static int Const(string name) {
            return (int)typeof(ModelManager).GetField(name, Any).GetValue(null);
        }

        public T Get<T>(string name) {
            return (T)typeof(ModelManager).GetField(name, Any).GetValue(Manager);
        }

        public void Set(string name, object value) {
            typeof(ModelManager).GetField(name, Any).SetValue(Manager, value);
        }

        /// <summary>
        /// Sound effects playing now, from MonoGame's own pool.
        /// </summary>
        public static int SoundsPlaying {
            get {
                var pool = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
                return ((System.Collections.IList)pool.GetField("_playingInstances", Any).GetValue(null)).Count;
            }
        }

        public void Call(string name, params object[] args) {
            typeof(ModelManager).GetMethod(name, Any).Invoke(Manager, args);
        }

        public int State {
            get { return Get<int>("gamestate"); }
        }

        public List<SpinningEnemy> Balls {
            get { return Get<List<SpinningEnemy>>("balls"); }
        }

        public void Frames(int n) {
            for (int i = 0; i < n; i++) {
                inFrame = true;
                Game.RunOneFrame();
                inFrame = false;
                Assert.True(thrown.Count == 0, "a frame threw: " + string.Join("; ", thrown));
            }
        }

        /// <summary>
        /// Holds the key for the given frames, then lets it go for one frame.
        /// </summary>
        public void Press(Keys key, int frames = 1) {
            keys.Add(key);
            Frames(frames);
            keys.Remove(key);
            Frames(1);
        }

        /// <summary>
        /// Holds the pad button for the given frames, then lets it go for one frame.
        /// </summary>
        public void PressPad(int button, int frames = 1) {
            SDL_JoystickSetVirtualButton(pad, button, 1);
            SDL_JoystickUpdate();
            Frames(frames);
            SDL_JoystickSetVirtualButton(pad, button, 0);
            SDL_JoystickUpdate();
            Frames(1);
        }

        /// <summary>
        /// Waits out the input delay that every state shares, then presses the key.
        /// </summary>
        public void Tap(Keys key) {
            Until(() => Get<int>("inputdelay") == 0, 500, "the input delay runs out");
            Press(key);
        }

        public void Hold(Keys key) {
            keys.Add(key);
        }

        public void Release(Keys key) {
            keys.Remove(key);
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after max frames.
        /// </summary>
        public void Until(Func<bool> condition, int max, string what) {
            for (int i = 0; i < max; i++) {
                if (condition()) {
                    return;
                }
                Frames(1);
            }
            Assert.True(condition(), what + " (gamestate " + State + ")");
        }

        public void Dispose() {
            AppDomain.CurrentDomain.FirstChanceException -= Record;
            keys.Clear();
            Game.Dispose();
            if (padIndex >= 0) {
                SDL_JoystickDetachVirtual(padIndex);
            }
        }
    }
}
