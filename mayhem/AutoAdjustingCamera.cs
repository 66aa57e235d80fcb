/*
 * Places a third-person camera around the controlling player each frame and builds its view and
 * projection matrices. Update reads the static zOffset and yOffset and the instance yaw. It
 * rotates that offset about the vertical axis, adds it to the player's head position and aims back
 * at the head. While the camera point sits in a non-air block and the left trigger is released, it
 * raises zOffset a step per frame. zoomIn, zoomOut, adjustHeight and adjustYaw change this state
 * between frames, and adjustYaw restarts the yaw tween that Update then plays out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework.Input;

namespace mayhem
{
    public class AutoAdjustingCamera
    {
        /// <summary>
        /// Bounds for zOffset, checked before each step by zoomIn and zoomOut, so the value can
        /// pass a bound by one step.
        /// </summary>
        public static float Z_OFFSET_MIN = -12.0f;
        public static float Z_OFFSET_MAX = -1.3f;
        /// <summary>
        /// Static, so every camera instance shares these offsets; Update copies them into
        /// ThirdPersonOffset each frame, replacing that vector's initial Y and Z.
        /// </summary>
        public static float zOffset = -3.0f;
        public static float yOffset = 0.0f;

        public Vector3 OffsetLeft = new Vector3(1, 0, 0);
        public Vector3 OffsetRight = new Vector3(-1, 0, 0);

        public static Tween zCameraZoomTween = new Tween(0, 0, 0.4f);
        public static Tween yCameraZoomTween = new Tween(0, 0, 0.4f);

        // The XNA framework Matrix struct.
        public Matrix View;
        public Matrix Projection;

        // Position and Direction
        public Vector3 Position;
        public Vector3 Direction;

        // Camera settings
        private static float viewAngle = MathHelper.ToRadians(45);
        private static float nearClip = 0.1f;
        private static float farClip = 1000.0f;


        public float cameraPitch = 0.0f;
        public float cameraYaw = 0.0f;
        public const float yawSpeed = 0.025f;
        /// <summary>
        /// About 0.0111 radians, 0.444... of yawSpeed.
        /// </summary>
        public const float pitchSpeed = yawSpeed * 0.444444444f;
        private float yawTweenRate = 0.1f;
        private Tween yawTween = new Tween(0, 0, 0.3f, new Function(Function.Linear));
        private float camPitchLimit = MathHelper.ToRadians(10);

        /*
         *  The default third person camera offset...
         */
        public const float zoomOutDelay = 1800.0f;
        public float zoomDelayCounter = 0.0f;
        public const float Y_OFFSET_MIN = -1.2f;
        public const float Y_OFFSET_MAX = 30.0f;
        public Vector3 ThirdPersonOffset = new Vector3(0f, 3.0f, zOffset);
        public float cameraYawChangeTime = 3300.0f;
        public float cameraYawChangeCount = 0.0f;
        public float autoYaw = 0.8f;
        private static Vector3 UP = new Vector3(0, 1, 0);

        private Vector3 betweenPosition = Vector3.Zero;
        private Vector3 directionNorm = new Vector3();

        private int MAX_CHECKS = 100;
        private int checkCounter = 0;

        public void Update(GameTime gameTime, TechCraftEngine.WorldEngine.World blockWorld)
        {
            Player player = AvatarMayhemGame.controllingPlayer;
            Viewport viewPort = AvatarMayhemGame.getInstance().screenManager.GraphicsDevice.Viewport;
            float aspectRatio = (float)viewPort.Width / viewPort.Height;
            //increase camera yaw change till camera yaw is updated
            cameraYawChangeCount += gameTime.ElapsedGameTime.Milliseconds;
            // Each time more than 3300 ms of game time has built up, the counter restarts and
            // autoYaw flips sign between 0.8 and -0.8.
            if (cameraYawChangeCount > cameraYawChangeTime)
            {
                cameraYawChangeCount = 0.0f;
                if (autoYaw < 0.0f)
                {
                    autoYaw = 0.8f;
                }
                else
                {
                    autoYaw = -0.8f;
                }
            }
            // After adjustYaw, cameraYaw follows the tween's value each frame until the tween
            // reports it is complete.
            if (!yawTween.IsComplete())
            {
                yawTween.Update(gameTime);
                cameraYaw = yawTween.Value;
            }
            Matrix cameraRotation = Matrix.CreateRotationY(cameraYaw);

            ThirdPersonOffset.Z = zOffset;
            ThirdPersonOffset.Y = yOffset;

            // yOffset divided by -30; with yOffset kept in [-1.2, 30] by adjustHeight this gives
            // about -1 to 0.04, e.g. yOffset 15 gives -0.5.
            cameraPitch = ThirdPersonOffset.Y / -AutoAdjustingCamera.Y_OFFSET_MAX;

            // Rotates the offset about Y by cameraYaw; with yaw π/2, (0, 0, -3) becomes (-3, 0,
            // 0), so Position is head + (-3, 0, 0).
            Direction = Vector3.Transform(ThirdPersonOffset, cameraRotation);
            Position = Direction + player.HeadPosition;

            // Construct the view matrix.
            View = Matrix.CreateLookAt(this.Position, player.HeadPosition, UP);

            // Constuct projection matrix.
            Projection = Matrix.CreatePerspectiveFieldOfView(viewAngle, aspectRatio, nearClip, farClip);

            if (player.avatarRenderer != null)
            {
                player.avatarRenderer.Projection = Projection;
            }

            // For each frame the camera point stays in a solid block with the left trigger at or
            // below 0.1, zOffset rises by 0.05 × 1.25 = 0.0625 until it reaches Z_OFFSET_MAX.
            if (blockWorld.BlockAtPoint(Position) != BlockType.Air)
            {
                GamePadState gamePadState = GamePad.GetState(InputManager.controllingPlayer);
                if (gamePadState.Triggers.Left <= 0.1f)
                {
                    zoomOut(1.25f);
                    
                }
            }
        }
        /// <summary>
        /// Returns true when the camera point itself is solid. Otherwise it steps from the camera
        /// toward the player in unit steps. The first sample is two units from the camera, and
        /// there are at most 100 samples, all short of the player.
        /// </summary>
        public bool blockBetween(Vector3 playerPosition, Vector3 cameraPosition,World blockWorld)
        {
            if (blockWorld.BlockAtPoint(cameraPosition) != BlockType.Air)
            {
                return true;
            }
            // checkCounter and betweenPosition are instance fields, overwritten on every call. For
            // a distance of 5, samples land 2, 3 and 4 units from the camera; under 2 units none
            // are taken and the result is false.
            checkCounter = 0;
            betweenPosition = cameraPosition;
            directionNorm = playerPosition - cameraPosition;
            float distance = directionNorm.Length();
            directionNorm.Normalize();
            betweenPosition += directionNorm;
            while (checkCounter < MAX_CHECKS && checkCounter + 2 < distance)
            {
                checkCounter++;
                betweenPosition += directionNorm;
                if (blockWorld.BlockAtPoint(betweenPosition) != BlockType.Air)
                {
                    return true;
                }
            }
            return false;
        }
        public void zoomIn(float delta)
        {
            if (zOffset > Z_OFFSET_MIN)
            {
                // zOffset is negative, so this moves the camera farther from the head along Z;
                // zoomOut moves it nearer.
                zOffset -= 0.05f * delta;
            }
        }
        public void zoomOut(float delta)
        {
            if (zOffset < Z_OFFSET_MAX)
            {
                // E.g. from -1.31 one 0.0625 step gives -1.2475, past the bound, and later calls
                // then do nothing.
                zOffset += 0.05f * delta;
            }
        }
        public void adjustHeight(float delta)
        {
            float lastYOffset = yOffset;
            // A step that would leave [-1.2, 30] is discarded whole instead of clamped, e.g. at
            // 29.95 a +0.1 step leaves yOffset at 29.95.
            yOffset += 0.1f * delta * AvatarMayhemGame.yControl;
            if ((yOffset < Y_OFFSET_MIN) || (yOffset > Y_OFFSET_MAX))
            {
                yOffset = lastYOffset;
            }
        }
        public void adjustYaw(float delta)
        {
            // The immediate change scales with xzControl, but the tween's end is cameraYaw + delta
            // × 0.1 without it; Update then moves cameraYaw from the new value toward that end.
            cameraYaw +=  yawSpeed * delta * AvatarMayhemGame.xzControl;
            yawTween.Reset();
            yawTween.Start = cameraYaw; 
            yawTween.End = cameraYaw + delta * yawTweenRate;           
        }        
    }
}
