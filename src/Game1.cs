using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _galreLin {
    /// <summary>
    /// The game: a 1280x720 back buffer (the HUD's coordinates), the four cameras that
    /// ModelManager moves between, and the ModelManager component that runs and draws the table.
    /// </summary>
    public class Game1 : Game {
        GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public Random rnd = new Random();
        /// <summary>
        /// One step of the power meter, drawn tinted.
        /// </summary>
        public Texture2D powerbar;
        /// <summary>
        /// camera is the aim camera; viewcam is the one drawn, eased toward camera or
        /// cameraFullTable by ModelManager.
        /// </summary>
        public Camera camera, viewcam, cameraFullTable, cameraFullTable2;

        public Game1() {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// The cameras are made before base.Initialize, which initializes ModelManager.
        /// </summary>
        protected override void Initialize() {
            float aspect = 1280f / 720f;
            camera = new Camera(1.2f, 1.57f, 100f, new Vector3(66.3f, 0f, -1.2f), aspect);
            viewcam = new Camera(1.2f, 1.57f, 100f, new Vector3(66.3f, 0f, -1.2f), aspect);
            cameraFullTable = new Camera(0f, 0f, 0f, Vector3.Zero, aspect);
            cameraFullTable.view_top();
            cameraFullTable2 = new Camera(0f, 0f, 0f, Vector3.Zero, aspect);
            cameraFullTable2.view_top();
            Components.Add(new ModelManager(this));
            base.Initialize();
        }

        protected override void LoadContent() {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            powerbar = Content.Load<Texture2D>("powerbar");
        }

        protected override void Update(GameTime gameTime) {
            base.Update(gameTime);
            camera.Update();
            viewcam.Update();
            cameraFullTable.Update();
            cameraFullTable2.Update();
        }

        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
