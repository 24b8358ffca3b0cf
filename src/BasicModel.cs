/*
 * Draws an XNA model with default lighting. For each mesh, every effect gets the camera's view and
 * projection and a world matrix. That world matrix is the mesh's absolute bone transform times
 * GetWorld, which subclasses override to place the model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _galreLin {
    public class BasicModel {
        public Model model;

        public BasicModel(Model model) {
            this.model = model;
        }

        public virtual void Update() {
        }

        public virtual Matrix GetWorld() {
            return Matrix.Identity;
        }

        /// <summary>
        /// The HUD's sprite batch leaves the depth buffer off, so it is turned back on here.
        /// </summary>
        public void Draw(Camera camera) {
            // Absolute transforms fold each bone's parents in, so a mesh hung on a child bone
            // starts from the model root before GetWorld moves the whole model.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in model.Meshes) {
                foreach (BasicEffect be in mesh.Effects) {
                    be.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                    be.EnableDefaultLighting();
                    be.Projection = camera.projection;
                    be.View = camera.view;
                    be.World = transforms[mesh.ParentBone.Index] * GetWorld();
                }
                mesh.Draw();
            }
        }
    }
}
