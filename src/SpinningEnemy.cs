/*
 * Places a model in the world and moves it. Each Update call adds the in-plane velocity (xvel,
 * yvel) plus direction scaled by speed to position. GetWorld turns scale, yaw-pitch-roll and
 * position into the matrix that BasicModel.Draw uses. The public colour and pocket flags are state
 * that other code reads and sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _galreLin {
    /// <summary>
    /// A ball, the table or an aim-guide sphere: a model placed at position, moved each Update by
    /// its velocity (xvel, yvel) and by direction * speed.
    /// </summary>
    public class SpinningEnemy : BasicModel {
        public Vector3 position;
        Vector3 direction;
        /// <summary>
        /// Starts at 0, so direction has no effect until setSpeed is called.
        /// </summary>
        float speed;
        float yaw, pitch, roll, scale;

        public float xvel, yvel;
        public int colour;
        public bool pocketed, tpocketed, offtable;

        public SpinningEnemy(Model model, Vector3 position, Vector3 direction, float yaw, float pitch, float roll, float scale)
            : base(model) {
            this.position = position;
            this.direction = direction;
            this.yaw = yaw;
            this.pitch = pitch;
            this.roll = roll;
            this.scale = scale;
        }

        public Vector3 getPosition() {
            return position;
        }

        public void setPosition(Vector3 position) {
            this.position = position;
        }

        public Vector3 getDirection() {
            return direction;
        }

        public void setDirection(Vector3 direction) {
            this.direction = direction;
        }

        public void setSpeed(float speed) {
            this.speed = speed;
        }

        public override void Update() {
            // Velocity is per call, not per second, and xvel and yvel never touch Z. For example,
            // xvel 2 with speed 0 moves X by exactly 2 each call.
            position += new Vector3(xvel, yvel, 0f) + direction * speed;
        }

        public override Matrix GetWorld() {
            // Scale, then rotate, then translate: the model sizes and turns about its own origin
            // before it moves to position.
            return Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(yaw, pitch, roll) * Matrix.CreateTranslation(position);
        }
    }
}
