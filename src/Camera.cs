using System;
using Microsoft.Xna.Framework;

namespace _galreLin {
    /// <summary>
    /// Orbits targetPosition with z up: horizontalAngle is measured from straight above,
    /// verticalAngle turns around the target, and zoom is the distance.
    /// </summary>
    public class Camera {
        public float horizontalAngle;
        public float verticalAngle;
        public float zoom;
        public Vector3 position;
        public Vector3 targetPosition;
        public Matrix projection;

        public Camera(float horizontalAngle, float verticalAngle, float zoom, Vector3 targetPosition, float aspectRatio) {
            this.horizontalAngle = horizontalAngle;
            this.verticalAngle = verticalAngle;
            this.zoom = zoom;
            this.targetPosition = targetPosition;
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1f, 20000f);
            Update();
        }

        /// <summary>
        /// Setting either property moves position at once, so it can be read in the same frame.
        /// </summary>
        public float HorizontalAngle {
            get { return horizontalAngle; }
            set { horizontalAngle = value; Update(); }
        }

        public float VerticalAngle {
            get { return verticalAngle; }
            set { verticalAngle = value; Update(); }
        }

        public Matrix view {
            get { return Matrix.CreateLookAt(position, targetPosition, Vector3.UnitZ); }
        }

        public void Update() {
            float sinh = (float)Math.Sin(horizontalAngle);
            position = targetPosition + zoom * new Vector3(sinh * (float)Math.Sin(verticalAngle), sinh * (float)Math.Cos(verticalAngle), (float)Math.Cos(horizontalAngle));
        }

        /// <summary>
        /// Looks down on the whole table from above its middle.
        /// </summary>
        public void view_top() {
            horizontalAngle = 0.3f;
            verticalAngle = 1.57f;
            zoom = 420f;
            targetPosition = new Vector3(0f, 0f, -1.2f);
            Update();
        }
    }
}
