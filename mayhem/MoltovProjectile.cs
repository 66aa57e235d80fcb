/*
 * Simulates a thrown bottle. Init places it at a player's bone and aims it along the avatar's yaw,
 * and each Update moves it along a tween-driven arc and leaves trail particles. When it hits a
 * solid block, the ground or a player, it explodes, destroys blocks around the impact, plays a
 * sound, triggers flashes and marks itself completed. Draw renders the controlling player's moltov
 * model at its position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using TechCraftEngine.WorldEngine;
using TechCraftEngine.Particles;
using TechCraftEngine;
using com.dreamwagon.axe;

namespace mayhem
{
    public class MoltovProjectile : Projectile
    {
        public const float bottleSpeed = .2f;
        public Tween arcTween = new Tween(.04f, -.002f, 1f);
        public float gravity = 0;
        public static Random random = new Random();        

        /// <summary>
        /// These scratch arrays are reused by every destruct call, which rewrites all flags and
        /// writes a point only where its flag is set.
        /// </summary>
        private Vector3[] destructPoints = new Vector3[Constants.BOUNDING_BLOCK_COUNT];
        private bool[] destructFlags = new bool[Constants.BOUNDING_BLOCK_COUNT];


        public override void Init(GameTime gameTime, Player player)
        {
            arcTween.Reset();
            gravity = 0;
            Id = 2;
            // The start point is the origin of the bone that player.energy is bound to,
            // transformed to world space.
            Matrix boneWorld = player.bonesWorldSpace[(int)player.energy.BoneBinding];

            Vector3 effectPosition = Vector3.Transform(Vector3.Zero, boneWorld);
            this.Position = effectPosition;
            this.Velocity = Vector3.Zero;

            // Only X and Z get speed, so the throw starts level; for example, yaw 0 gives a
            // velocity of (0, 0, -0.2), moving toward -Z.
            this.Velocity.X = -(float)Math.Sin(player.AvatarYaw) * bottleSpeed;
            this.Velocity.Z = -(float)Math.Cos(player.AvatarYaw) * bottleSpeed;

        }

        public override void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {
            arcTween.Update(gameTime);

            Position += Velocity;
            
            // While the tween value is non-negative it lifts Y directly; once it turns negative,
            // its values are summed into gravity, so each drop is larger, for example two values
            // of -0.01 lower Y by 0.01 and then 0.02.
            if (arcTween.Value < 0)            
            {
                gravity += arcTween.Value;
                Position.Y += gravity;
             
            }


            else
                Position.Y += arcTween.Value;

            ParticleSystemManager.particleSystems[ParticleSystemType.MoltovTrail].AddParticle(Position, Vector3.Zero);

            UpdateBounds();

            if (blockWorld.SolidAtPoint(Position) || Position.Y <= 0 || this.collidedWithPlayer)
            {
                // Blocks are destroyed only at or above height 0, so a bottle that steps below 0
                // still explodes but breaks nothing.
                if (Position.Y >= 0) 
                {
                    this.destruct(blockWorld);
                }

                this.IsCompleted = true;
                // Random.Next excludes its upper bound, so 24 to 63 explosion particles are added.
                int particleCount = random.Next(24,64);
                for (int i = 0; i < particleCount; i++)
                {
                    ParticleSystemManager.particleSystems[ParticleSystemType.Explosion].AddParticle(Position, Vector3.Zero);
                }

                AudioManager.Play(AvatarMayhemAudio.Moltov, AvatarMayhemAudio.Player);
                FlashPointCollidingWithPlayer(AvatarMayhemGame.controllingPlayer);
                                
                if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense){
                  FlashPointCollidingWithAliens();  
                }              
            }
            
            // These checks run on every frame in CityDefense, including the frame on which the
            // projectile completes.
            if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense)
            {
                CollidingWithShips();
                CollidingWithAliens();
            }
        }

        public override void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            Moltov moltov = AvatarMayhemGame.controllingPlayer.moltov;
            Matrix world = Matrix.CreateScale(moltov.Scale) * Matrix.CreateTranslation(Position);

            foreach (ModelMesh mesh in moltov.model.Meshes)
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
            int power = random.Next(6,21);

            
            for (int i = 0; i < destructFlags.Length; i++)
            {
                // Each neighbour offset has an even chance of being destroyed.
                destructFlags[i] = random.Next(2) == 0;
            }

            // The impact point itself is always destroyed.
            AvatarMayhemGame.getInstance().blockManager.Destruct(Position, blockWorld, forControllingPlayer);

            // When Y truncates to 0, the loop starts at index 9, so the first nine boundingGrid
            // offsets are skipped even if they are flagged.
            for (int i = (int)Position.Y == 0 ? 9 : 0; i < Constants.BOUNDING_BLOCK_COUNT; i++)
            {
                if (destructFlags[i])
                {
                    destructPoints[i] = Position + Constants.boundingGrid[i];
                    AvatarMayhemGame.getInstance().blockManager.Destruct(destructPoints[i], blockWorld, forControllingPlayer);
                }
            }            
        }
    }
}
