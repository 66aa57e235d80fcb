/*
 * Fires a small fireball from a player's mouth bone and resolves its impact. Init places the ball
 * and gives it a jittered heading along the avatar's yaw. Update moves it on a rising-then-falling
 * arc while trailing flame particles. When it reaches a solid block, the ground plane or a player,
 * it knocks out blocks, bursts into explosion particles and marks itself completed. Init must run
 * before Update, because it resets the arc tween and the gravity total that Update builds on.
 */
using System;
using com.dreamwagon.axe.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class FireBreathProjectile : Projectile
    {
        public static Random random = new Random();
        /// <summary>
        /// Added to the bone's world position so the ball starts a little below the bound bone.
        /// </summary>
        public static Vector3 mouthOffset = new Vector3(0, -0.05f, 0);
        public const float speed = 0.2f;

        public com.dreamwagon.axe.Tween arcTween = new com.dreamwagon.axe.Tween(0.01f, -0.002f, 1);
        /// <summary>
        /// Running sum of the negative tween values once the arc turns downward; Init zeroes it so
        /// a reused projectile starts a fresh arc.
        /// </summary>
        public float gravity = 0;

        private float ballScale = 0.001f;

        /// <summary>
        /// Scratch arrays reused by destruct, one slot per offset in Constants.boundingGrid, so an
        /// impact allocates nothing.
        /// </summary>
        private Vector3[] destructPoints = new Vector3[Constants.BOUNDING_BLOCK_COUNT];
        private bool[] destructFlags = new bool[Constants.BOUNDING_BLOCK_COUNT];

        //
        // Summary:
        //     Initializes the projectile.
        public override void Init(GameTime gameTime, Player player)
        {
            arcTween.Reset();
            gravity = 0f;
            Id = 0;
            playerRef = player;
            // Transforming the origin by the bone's world matrix gives the bone's position in the
            // world.
            Matrix boneWorld = player.bonesWorldSpace[(int)player.energy.BoneBinding];
            Vector3 worldPos = Vector3.Transform(Vector3.Zero, boneWorld);
            Position = worldPos + mouthOffset;

            Velocity = Vector3.Zero;
            // X and Z draw separate jitters, so each axis moves 0.15 to 0.25 per update and the
            // heading wobbles slightly; with yaw 0, X is 0 and Z is about -0.2.
            Velocity.X = -(float)Math.Sin(player.AvatarYaw) * (speed + RandomExtensions.NextFloat(random, -0.05f, 0.05f));
            Velocity.Z = -(float)Math.Cos(player.AvatarYaw) * (speed + RandomExtensions.NextFloat(random, -0.05f, 0.05f));
        }

        //
        // Summary:
        //     Update logic for the projectile
        public override void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {
            arcTween.Update(gameTime);
            Position += Velocity;

            // While the tween is non-negative it lifts the ball directly. Once it turns negative
            // its values pile into gravity, so the fall speeds up: tween values -0.001 then -0.002
            // lower Y by 0.001 and then 0.003.
            if (arcTween.Value < 0) 
            {
                gravity += arcTween.Value;//subtracting a negative so it increases
                Position.Y += gravity;
            }
            else
            {
                Position.Y += arcTween.Value;
            }

            ParticleSystemManager.particleSystems[ParticleSystemType.FlameBreath].AddParticle(Position, Vector3.Zero);

            UpdateBounds();

            if (blockWorld.SolidAtPoint(Position) || Position.Y <= 0 || collidedWithPlayer)
            {
                // Below the ground plane no blocks are destroyed; only the explosion particles
                // appear.
                if(Position.Y >= 0)
                    destruct(blockWorld);

                IsCompleted = true;
                // Next excludes its upper bound, so the burst has 16 to 35 particles.
                int particleCount = random.Next(16, 36);
                for (int i = 0; i < particleCount; i++)
                {
                    ParticleSystemManager.particleSystems[ParticleSystemType.Explosion].AddParticle(Position, Vector3.Zero);
                }
            }
        }

        //
        // Summary:
        //     Draw projectile
        public override void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            Energy energy = AvatarMayhemGame.controllingPlayer.energy;

            // Draws the controlling player's energy model rather than the shooter's, scaled to one
            // thousandth and placed at the ball.
            Matrix world = Matrix.CreateScale(ballScale) * Matrix.CreateTranslation(Position);

            foreach (ModelMesh mesh in energy.model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
        }

        private void destruct(World blockWorld)
        {
            int num = random.Next(6, 21);

            for (int i = 0; i < destructFlags.Length; i++)
            {
                // Each surrounding offset is chosen independently with even odds.
                destructFlags[i] = random.Next(2) == 0;
            }

            // The impact point itself is destroyed on every call.
            AvatarMayhemGame.getInstance().blockManager.Destruct(Position, blockWorld,forControllingPlayer);

            // When the ball's height truncates to 0, the first nine grid offsets are skipped.
            int j = (int)Position.Y == 0 ? 9 : 0;
            for (; j < Constants.BOUNDING_BLOCK_COUNT; j++)
            {
                if (destructFlags[j])
                {
                    destructPoints[j] = Position + Constants.boundingGrid[j];
                    AvatarMayhemGame.getInstance().blockManager.Destruct(destructPoints[j], blockWorld, forControllingPlayer);
                }
            }
        }
    }
}
