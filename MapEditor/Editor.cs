/*
 * Turns user input into map edits each frame. update advances the map, reads mouse and keyboard
 * and then the gamepad to turn and move the camera and to place or remove blocks, and then casts a
 * ray along the view direction to pick a block. draw3d outlines the picked cell and the empty cell
 * in front of it, then draws the map. Clicks and key presses act on release, so the previous
 * frame's states are kept in lastLeft, lastRight and lastKey. blockPrevious and blockSelected
 * carry each pick into the next frame's input and into drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;
using TechCraftEngine;

namespace MapEditor
{
    public class Editor
    {
        public int height, width;
        public MapData data;
        public BasicEffect basicEffect;
        private ButtonState lastLeft, lastRight;
        private KeyboardState lastKey;

        public Vec3i next = new Vec3i();
        public Vec3i prev = new Vec3i();

        private float speed = 16.0f;

        public Scalarf fieldOfView = new Scalarf(60.0f);
        public Scalarf aspect = new Scalarf();
        public int limit = 1024;
        bool blockFound = false;
        public Vec3i blockSelected = new Vec3i();
        public Vec3i blockPrevious = new Vec3i();
        GraphicsDevice device = null;

        /// <summary>
        /// Keeps the viewport size for recentring the mouse and builds the outline effect. Its
        /// orthographic projection spans the viewport in pixels with y pointing down, because top
        /// is 0 and bottom is the height.
        /// </summary>
        public Editor(GraphicsDevice gr, Camera3 camera3)
        {
            device = gr;
            width = gr.Viewport.Width;
            height = gr.Viewport.Height;

            data = new MapData(AvatarMayhemEditorGame.getInstance());

            basicEffect = new BasicEffect(gr);
            basicEffect.World = AvatarMayhemEditorGame.worldMatrix;
            basicEffect.VertexColorEnabled = true;
            basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0,
                gr.Viewport.Width, gr.Viewport.Height,
                0, 0, 1);
        }

        /// <summary>
        /// Mouse position at the end of the last update; the look rotation is the difference from
        /// it.
        /// </summary>
        private Vector2 lastPosition = new Vector2();
        public void draw3d(GameTime gameTime, GraphicsDevice gr, Camera3 camera3, Matrix view)
        {
            basicEffect.View = view;

            // The picked cube's box grows by 0.05 on each side so it shows around the cube. The
            // empty cell's box shrinks by 0.05 so it sits inside that cell. One Bound3f is reused
            // for both.
            if (blockFound)
            {
                Bound3f bnd = new Bound3f();
                bnd.Set(blockSelected.x, blockSelected.y, blockSelected.x + 1, blockSelected.y + 1, blockSelected.z, blockSelected.z + 1);
                bnd.expand(0.05f, 0.05f, 0.05f);
                GraphicsHelper.drawBound(gr, bnd, basicEffect, Color.White);

                bnd.Set(blockPrevious.x, blockPrevious.y, blockPrevious.x + 1, blockPrevious.y + 1, blockPrevious.z, blockPrevious.z + 1);
                bnd.expand(-0.05f, -0.05f, -0.05f);
                GraphicsHelper.drawBound(gr, bnd, basicEffect, Color.White);
            }
            data.draw(gameTime, gr, view, AvatarMayhemEditorGame.projectionMatrix);
        }

        public void update(GameTime gameTime, Camera3 camera3, GraphicsDevice gr)
        {
            data.Update(gameTime);
            // The mouse path runs first: the pad path also records the mouse state it compares with.
            updateCameraMouseKey(gameTime.ElapsedGameTime.Milliseconds * 0.001f, camera3);
            updateCameraGamepad(gameTime.ElapsedGameTime.Milliseconds * 0.001f, camera3);
            updatePicker(camera3, gr.Viewport.Width, gr.Viewport.Width);
        }


        /// <summary>
        /// Keyboard-and-mouse control. update calls it beside the gamepad control.
        /// </summary>
        public void updateCameraMouseKey(float elapsed, Camera3 camera3)
        {
            // If the pointer leaves the central half of the viewport it is put back at the centre,
            // and that frame applies no rotation; with an 800-pixel width, any x outside 200 to
            // 600 recentres.
            if ((Mouse.GetState().X > (width * .75f)) || Mouse.GetState().X < (width * 0.25f) || Mouse.GetState().Y > (height * 0.75f) || Mouse.GetState().Y < (height * 0.25f))
            {
                Mouse.SetPosition(width / 2, height / 2);
            }
            else if (Mouse.GetState().LeftButton == ButtonState.Released)
            {
                // Turn rate grows with field of view: at 60 degrees mult is 0.006, so a 10-pixel
                // move to the left adds 0.06 to yaw.
                float mult = (fieldOfView.v * 0.0001f);
                camera3.yaw.Add((lastPosition.X - Mouse.GetState().X) * mult);
                camera3.pitch.Add((lastPosition.Y - Mouse.GetState().Y) * mult);
                camera3.validate();
            }


            // Step for this frame; at 16 units per second a 16 ms frame moves 0.256 units.
            float speed = elapsed * this.speed;

            Vec3f position = camera3.position;
                
            // Acts on the frame a button is let go. A left release places at the empty cell in
            // front of the pick. A right release removes the picked block. If both are released
            // together, only the place happens.
            if (Mouse.GetState().LeftButton == ButtonState.Released && lastLeft == ButtonState.Pressed)
            {
                data.placeBlock(blockPrevious.ToVector3());
            }
            else if (Mouse.GetState().RightButton == ButtonState.Released && lastRight == ButtonState.Pressed)
            {
                data.removeBlock(blockSelected.ToVector3());
            }
            lastLeft = Mouse.GetState().LeftButton;
            lastRight = Mouse.GetState().RightButton;

            // W and S add the step along camera3.direction to the position taken from camera3. A
            // and D add it along right, and the Up and Down arrows along up.
            if (Keyboard.GetState().IsKeyDown(Keys.W))
            {
                position.Add(camera3.direction, speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.S))
            {
                position.Add(camera3.direction, -speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.A))
            {
                position.Add(camera3.right, -speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.D))
            {
                position.Add(camera3.right, speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                position.Add(camera3.up, -speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                position.Add(camera3.up, speed);
            }
            // F1 and F2 change the chosen cube on key release. lastKey has to be stored after
            // these checks, or no release would ever be seen.
            if (Keyboard.GetState().IsKeyUp(Keys.F1) && lastKey.IsKeyDown(Keys.F1))
            {
                CubeSelector.Next();
            }
            if (Keyboard.GetState().IsKeyUp(Keys.F2) && lastKey.IsKeyDown(Keys.F2))
            {
                CubeSelector.Previous();
            }
            lastKey = Keyboard.GetState();

            // On every frame that Z is held, the world's blocks are copied into editLevel and the
            // level XML file is written again.
            if (Keyboard.GetState().IsKeyDown(Keys.Z))
            {
                data.setSavableBlocks(); 
                SerializationHelper.SerializeToXML(data.editLevel);
            }

            lastPosition.X = Mouse.GetState().X;
            lastPosition.Y = Mouse.GetState().Y;
        }

        public void updateCameraGamepad(float elapsed, Camera3 camera3)
        {
            // The left thumbstick turns the camera at three times the mouse rate, with yaw
            // inverted. Turning is skipped while the left mouse button is down.
            if (Mouse.GetState().LeftButton == ButtonState.Released)
            {
                float mult = (fieldOfView.v * 0.0003f);
                camera3.yaw.Add(-GamePad.GetState(InputManager.controllingPlayer).ThumbSticks.Left.X * mult);
                camera3.pitch.Add(GamePad.GetState(InputManager.controllingPlayer).ThumbSticks.Left.Y * mult);
                camera3.validate();
            }

            float speed = elapsed * this.speed;

            Vec3f position = camera3.position;

            // A places and B removes, on the same cells the mouse uses.
            if (InputManager.IsGamePadATriggered())
            {
                data.placeBlock(blockPrevious.ToVector3());
            }
            else if (InputManager.IsGamePadBTriggered())
            {
                data.removeBlock(blockSelected.ToVector3());
            }

            lastLeft = Mouse.GetState().LeftButton;
            lastRight = Mouse.GetState().RightButton;

            // The right stick moves only past a 0.1 dead zone in each direction.
            if (InputManager.CurrentGamePadState.ThumbSticks.Right.Y > .1f)
            {
                position.Add(camera3.direction, speed);
            }

            if (InputManager.CurrentGamePadState.ThumbSticks.Right.Y < -.1f)
            {
                position.Add(camera3.direction, -speed);
            }

            if (InputManager.CurrentGamePadState.ThumbSticks.Right.X < -.1f)
            {
                position.Add(camera3.right, -speed);
            }

            if (InputManager.CurrentGamePadState.ThumbSticks.Right.X > .1f)
            {
                position.Add(camera3.right, speed);
            }

            // Up and Down are also read in the mouse path, so each adds its step in both paths on
            // the same frame.
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                position.Add(camera3.up, -speed);
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                position.Add(camera3.up, speed);
            }

            lastPosition.X = Mouse.GetState().X;
            lastPosition.Y = Mouse.GetState().Y;
        }


        /// <summary>
        /// Walks up to 150 cells from the camera along its view direction. blockPrevious gets the
        /// last empty cell before the hit, blockSelected gets the hit, and blockFound turns the
        /// outlines on or off.
        /// </summary>
        public void updatePicker(Camera3 camera3, int width, int height)
        {
            blockFound = data.getNonAirBlock(camera3.position, camera3.direction, 150, blockPrevious, blockSelected);
        }
    }
}
