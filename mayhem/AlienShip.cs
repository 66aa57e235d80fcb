/*
 * Moves one alien ship back and forth along one edge of the play area, chosen by side 0 to 3, at
 * SPEED per update along X or Z. When a ship passes the area's outer bounds it reverses its
 * velocity and plays a half-turn tween on its yaw. Update first refreshes the collision box from
 * the current position, then rotates the thruster offset, checks for reversal, advances the turn
 * tween, and only then moves. Because of this order, the collision box trails the drawn position
 * by one step. Draw emits portal and thruster particles each frame and renders the shared
 * Destroyer model with this ship's own transform.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics.PackedVector;

using com.dreamwagon.axe;

namespace mayhem
{
    public class AlienShip
    {
        public static float SPEED = .03f;

        /// <summary>
        /// Added to Position to place the portal below the hull; AlienManager also uses it as the
        /// spawn point for dropped aliens.
        /// </summary>
        public static Vector3 PORTAL_OFFSET = new Vector3(0, -3.5f, -.5f);
        public static Vector3 THRUSTER_OFFSET = new Vector3(0, -.3f, -16.5f);
        
        public float Yaw;

        public Vector3 beginLimit, endLimit;

        public int side;

        /// <summary>
        /// Box relative to the ship's origin; UpdateBounds shifts it by Position into collisionBox.
        /// </summary>
        public Bound3f collisionBoxRef = new Bound3f(-14, 3, 14, -3, -14, 14);
        public Bound3f collisionBox = new Bound3f();
        public AlienShipDirection CurrentDirection = AlienShipDirection.In;

        public Vector3 thrusterRotation= new Vector3();
        public Vector3 Velocity = new Vector3();
        public float Scale = 3f;
                
        public Vector3 Position = new Vector3();

        public bool isActive = false;
        public bool isFlipped = false;

        public float YawFlip = 0f;
        /// <summary>
        /// Turns from 0 to Pi when the ship reverses toward lower coordinates; flipBackTween turns
        /// it back.
        /// </summary>
        public Tween flipTween = new Tween(0, MathHelper.Pi, 2.5f);
        public Tween flipBackTween = new Tween(MathHelper.Pi, 0, 2.5f);

        public AlienShip(int side)
        {
            this.side = side;

            Init();
        }

        public void Init()
        {
            // Sides 1 and 3 travel along X and get a quarter-turn Yaw so the model faces that
            // axis; sides 0 and 2 travel along Z. Any other side keeps zero limits and zero
            // velocity.
            switch (side)
            {
                case 0:
                    beginLimit = new Vector3(-50, 0, -50);
                    endLimit = new Vector3(-50, 0, 225);
                    Velocity = new Vector3(0, 0, SPEED);
                    break;
                case 1:
                    Yaw = MathHelper.PiOver2;
                    beginLimit = new Vector3(-50, 0, -70);
                    endLimit = new Vector3(196, 0, -70);
                    Velocity = new Vector3(SPEED, 0, 0);
                    break;
                case 2:
                    beginLimit = new Vector3(196, 0, -70);
                    endLimit = new Vector3(196, 0, 205);
                    Velocity = new Vector3(0, 0, SPEED);
                    break;
                case 3:
                    Yaw = MathHelper.PiOver2;
                    beginLimit = new Vector3(-50, 0, 225);
                    endLimit = new Vector3(196, 0, 225);
                    Velocity = new Vector3(SPEED, 0, 0);
                    break;
                default:
                    break;
            }

            // Both tweens start finished, so no turn animation plays before the first reversal.
            flipTween.MakeComplete();
            flipBackTween.MakeComplete();

            // Only X and Z come from beginLimit; every ship flies at height 15.
            Position = new Vector3(beginLimit.X, 15, beginLimit.Z);
        }

        public void Flip(int sign)
        {
            // A negative sign means moving toward lower coordinates, shown by the ship turned half
            // around.
            if (sign < 0)
            {
                isFlipped = true;
                flipTween.Reset();
            }
            else
            {
                isFlipped = false;
                flipBackTween.Reset();
            }

            // Only the component along the ship's travel axis is changed, so a Z-moving ship never
            // gains X speed.
            switch (side)
            {
                case 0:
                    Velocity.Z = sign * SPEED;
                    break;
                case 1:
                    Velocity.X = sign * SPEED;
                    break;
                case 2:
                    Velocity.Z = sign * SPEED;
                    break;
                case 3:
                    Velocity.X = sign * SPEED;
                    break;
            }

        }

        public void Update(GameTime gameTime)
        {
            UpdateBounds();

            

            // The thruster offset is rotated by the same yaw as the model, so its particles stay
            // fixed relative to the hull as it turns.
            thrusterRotation = Vector3.Transform(THRUSTER_OFFSET, Matrix.CreateRotationY(Yaw + YawFlip));

            // These are the outermost limits of all four sides together, not this ship's own
            // limits. The strict comparisons let ships that sit exactly on a limit coordinate keep
            // going, such as side 1 at Z = -70 or side 3 at Z = 225. For example, side 0 starts at
            // Z = -50, moving +0.03 per update. Once past 225 it gets Flip(-1) and heads back, and
            // it reverses again only below -70.
            if (Position.X > 196 || Position.Z > 225)
            {
                Flip(-1);
            }
            else if (Position.X < -50 || Position.Z < -70)
            {
                Flip(1);
            }

            // Exactly one tween drives YawFlip at a time, depending on the current direction.
            if (isFlipped)
            {
                flipTween.Update(gameTime);
                YawFlip = flipTween.Value;
            }
            else
            {
                flipBackTween.Update(gameTime);
                YawFlip = flipBackTween.Value;
            }
            
            // Velocity is added per update, not scaled by elapsed time.
            Position += Velocity;
        }

        protected void UpdateBounds()
        {
            // The left and right faces follow X, near and far follow Z, and top and bottom follow
            // Y; Scale is not applied.
            collisionBox.l = collisionBoxRef.l + Position.X;
            collisionBox.r = collisionBoxRef.r + Position.X;
            collisionBox.n = collisionBoxRef.n + Position.Z;
            collisionBox.f = collisionBoxRef.f + Position.Z;
            collisionBox.t = collisionBoxRef.t + Position.Y;
            collisionBox.b = collisionBoxRef.b + Position.Y;
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            ParticleSystemManager.particleSystems[ParticleSystemType.ShipPortal].AddParticle(Position + PORTAL_OFFSET, Vector3.Zero);
            
            ParticleSystemManager.particleSystems[ParticleSystemType.ShipThruster].AddParticle(Position + thrusterRotation, Vector3.Zero);

            // XNA multiplies row vectors, so the model is scaled first, then rotated by its base
            // yaw plus the turn, then moved to Position.
            Matrix world = Matrix.CreateScale(Scale) * Matrix.CreateRotationY(Yaw + YawFlip) * Matrix.CreateTranslation(Position);

            // The Destroyer model is shared by all ships, so its effects are overwritten with this
            // ship's matrices right before each mesh is drawn.
            foreach (ModelMesh mesh in AssetLibrary.Destroyer.Meshes)
            {
                foreach (BasicEffect be in mesh.Effects)
                {
                    be.EnableDefaultLighting();
                    be.TextureEnabled = true;

                    be.World = world;
                    be.View = view;
                    be.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
