/*
 * Runs the map editor as a single shared game instance: the private constructor asks for a
 * 1280x720 back buffer, Initialize sets up input and two cameras, and LoadContent loads skyboxes,
 * cube assets, the projection, the font and the Editor, then places camera3. Each Update passes
 * input to the editor, then rebuilds the view from camera3's pitch and yaw and copies it into the
 * base class's ArcBallCamera. Draw renders two skyboxes with culling off, resets render state for
 * the editor's 3D pass, then overlays a text HUD and a crosshair. The projection, world matrices,
 * font and Random are public statics.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Threading;
using com.dreamwagon.axe;
using TechCraftEngine;
using TechCraftEngine.Cameras;

namespace MapEditor
{
    public class AvatarMayhemEditorGame : TechCraftGame
    {
        /// <summary>
        /// Null until LoadContent runs.
        /// </summary>
        public static SpriteFont font;
        SpriteBatch spriteBatch;

        Editor editor;
        Camera3 camera3;

        Vector2 center = new Vector2();

        /// <summary>
        /// HUD text anchors, 30 pixels apart down the left edge.
        /// </summary>
        Vector2 camtxtPos = new Vector2(10, 10),
                selecttxtPos = new Vector2(10, 40),
                verttxtPos = new Vector2(10, 70),
                regPos = new Vector2(10, 100),
                totalPos = new Vector2(10, 130);

        public static Matrix projectionMatrix;
        Matrix viewMatrix;
        
        public static Matrix worldMatrix = Matrix.Identity;
        /// <summary>
        /// Places the ground 0.0001 units below y = 0.
        /// </summary>
        public static Matrix groundWorldMatrix = Matrix.CreateWorld(new Vector3(0, -0.0001f, 0), Vector3.Forward, Vector3.Up);
        
        Skybox skybox, skylinebox;

        public static Vector3 balloonPos = new Vector3(0, 10, 0);

        private static AvatarMayhemEditorGame game;

        /// <summary>
        /// The constructor is private, so this lazy getter is the only way to create the game.
        /// </summary>
        public static AvatarMayhemEditorGame getInstance()
        {
            if (game == null)
            {
                game = new AvatarMayhemEditorGame();
            }
            return game;
        }

        private AvatarMayhemEditorGame()
        {
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
        }

        protected override void Initialize()
        {
            InputManager.Initialize();

            camera3 = new Camera3();
            camera3.init();
            // Its View, Projection and position are overwritten from camera3 on every
            // UpdateViewMatrix call.
            Camera = new ArcBallCamera(this);
            
            base.Initialize();
        }

        protected override void LoadContent()
        {
            skybox = new Skybox("Skyboxes/BlueSky", Content);
            skylinebox = new Skybox("Skyboxes/CitySky",Content);
            skylinebox.size = 40;
            CubeLibrary.LoadCubeAssets(Content, GraphicsDevice);

            Viewport port = Graphics.GraphicsDevice.Viewport;
            float aspectRatio = (float)port.Width / port.Height;
            // Uses a 45-degree vertical field of view with near plane 1 and far plane 1000. At
            // 1280x720 the aspect ratio is 1280/720 ≈ 1.78.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1, 1000);

            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Update calls editor.update, so the editor must exist before the first Update.
            editor = new Editor(GraphicsDevice, camera3);

            camera3.position.Set(0.5f, 25.0f, 0.5f);
            // Yaw is in radians, because UpdateViewMatrix feeds it to CreateRotationY.
            camera3.yaw.Set(0.72f);
            camera3.validate();

            font = Content.Load<SpriteFont>("SpriteFont");
            // Integer division gives (640, 360) at 1280x720, which is the top-left corner of the
            // "+" crosshair.
            center.X = GraphicsDevice.Viewport.Width / 2;
            center.Y = GraphicsDevice.Viewport.Height / 2;
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Aborts each thread in Threads before exiting.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                foreach (Thread thread in Threads)
                    thread.Abort();
                Exit();
            }

            InputManager.Update(gameTime);

            // Runs before the view is rebuilt, so any change the editor makes to camera3 shows up
            // in this frame's view.
            editor.update(gameTime, camera3, GraphicsDevice);

            UpdateViewMatrix(gameTime);

            base.Update(gameTime);
        }

        private void UpdateViewMatrix(GameTime gameTime)
        {
            // With XNA's row vectors, pitch about X is applied first and then yaw about Y. For
            // example, yaw π/2 with pitch 0 turns forward (0,0,-1) into (-1,0,0).
            Matrix cameraRotation = Matrix.CreateRotationX(camera3.pitch.v) * Matrix.CreateRotationY(camera3.yaw.v);

            Vector3 cameraOriginalTarget = new Vector3(0, 0, -1);
            Vector3 cameraRotatedTarget = Vector3.Transform(cameraOriginalTarget, cameraRotation);
            Vector3 cameraFinalTarget = camera3.position.ToVector3() + cameraRotatedTarget;

            Vector3 cameraOriginalUpVector = Vector3.Up;
            Vector3 cameraRotatedUpVector = Vector3.Transform(cameraOriginalUpVector, cameraRotation);

            Vector3 cameraOriginalRightVector = Vector3.Right;
            Vector3 cameraRotatedRightVector = Vector3.Transform(cameraOriginalRightVector, cameraRotation);

            // Stores the rotated basis back on camera3 for code that reads its direction, up and
            // right vectors.
            camera3.direction.Set(cameraRotatedTarget.X, cameraRotatedTarget.Y, cameraRotatedTarget.Z);
            camera3.up.Set(cameraRotatedUpVector.X, cameraRotatedUpVector.Y, cameraRotatedUpVector.Z);
            camera3.right.Set(cameraRotatedRightVector.X, cameraRotatedRightVector.Y, cameraRotatedRightVector.Z);

            // The look-at target is always one unit ahead of the camera position.
            viewMatrix = Matrix.CreateLookAt(camera3.position.ToVector3(), cameraFinalTarget, camera3.up.ToVector3());
            Camera.View = viewMatrix;
            Camera.Projection = projectionMatrix;
            Camera.SetPosition = camera3.position.ToVector3();
        }
        
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Saves the current rasterizer state, then disables culling so the skybox faces draw
            // regardless of winding.
            RasterizerState state = Graphics.GraphicsDevice.RasterizerState;
            Graphics.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            
            skybox.Draw(viewMatrix, projectionMatrix, camera3.position.ToVector3());
            skylinebox.Draw(viewMatrix, projectionMatrix, camera3.position.ToVector3());

            // SpriteBatch.Begin from the previous frame leaves alpha blending, no depth and
            // clamped sampling in place, so opaque, depth-tested, wrapped state is set here for
            // the editor's pass.
            GraphicsDevice.RasterizerState = state;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            // The editor's effect uses the same matrices, with an identity world.
            editor.basicEffect.World = worldMatrix;
            editor.basicEffect.View = viewMatrix;
            editor.basicEffect.Projection = projectionMatrix;

            editor.draw3d(gameTime, GraphicsDevice, camera3, viewMatrix);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "Camera Position X" + camera3.position.x + " Y: " + camera3.position.y + " Z: " + camera3.position.z, camtxtPos, Color.Black);
            spriteBatch.DrawString(font, "Selected X: " + editor.blockSelected.x + " Y: " + editor.blockSelected.y + " Z: " + editor.blockSelected.z, selecttxtPos, Color.Black);
            // The total block count is drawn at y = 100 and the region count at y = 130.
            spriteBatch.DrawString(font, "Total Blocks: " + editor.data.blockWorld.getTotalBlocks(), regPos, Color.Black);
            spriteBatch.DrawString(font, "Regions Drawn: " + editor.data.blockWorld.RegionsDrawn, totalPos, Color.Black);
            spriteBatch.DrawString(font, "+", center, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// One shared generator, created once with the class.
        /// </summary>
        public static Random r = new Random();
    }
}
