using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        static readonly List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);

        public readonly Game1 Game;
        public readonly ModelManager Manager;
        readonly List<Exception> thrown = new List<Exception>();
        bool inFrame;

        public Play(int seed = 1) {
            Game = new Game1();
            Game.IsFixedTimeStep = false;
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
        }
    }
}
