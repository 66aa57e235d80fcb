/*
 * Implements a thrown rock. Init places it at the player's energy bone and aims it along the
 * avatar's yaw. Each Update moves it, leaves a trail particle, and on hitting a solid block, the
 * ground or a player, destroys blocks at that point, sprays debris, plays a sound and marks itself
 * completed so ProjectileManager retires it. In City Defense games it also checks for ship and
 * alien hits on every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe;

namespace mayhem
{
    public class RockProjectile : Projectile
    {
        public Tween arcTween = new Tween(0.05f, -0.003f, 1.5f);
        public float gravity = 0.0001f; //1 unit = 1 meter
        public static Random random = new Random();

        /// <summary>
        /// One third of a world unit per update; the gravity field's comment takes one unit as one
        /// metre.
        /// </summary>
        public const float speed = 0.33333333333333333f;        

        public override void Init(GameTime gameTime, Player player)
        {
            // Id 1 tells ProjectileManager which projectile pool this instance returns to.
            Id = 1;
            Matrix boneWorld = player.bonesWorldSpace[(int)player.energy.BoneBinding];
            // Transforming the origin by the bone's world matrix gives the bone's world position,
            // so the rock starts at the player's hand or whichever bone the energy is bound to.
            Position = Vector3.Transform(Vector3.Zero, boneWorld);
            
            Velocity = Vector3.Zero;
            // Yaw 0 gives a velocity of (0, 0, -1/3), along negative Z. Yaw π/2 gives X = -1/3
            // with Z about 0.
            Velocity.X = (float)(-Math.Sin(player.AvatarYaw)) * speed;
            Velocity.Z = (float)(-Math.Cos(player.AvatarYaw)) * speed;            
        }

        public override void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {            
            this.Position += Velocity;
            // Adds the fixed 0.0001 to Y after each velocity step.
            Position.Y += gravity;

            ParticleSystemManager.particleSystems[ParticleSystemType.Trail].AddParticle(Position, Vector3.Zero);
         
            UpdateBounds();

            // The impact test covers three cases: a solid block at the rock's position, reaching
            // or passing Y = 0, or a player collision flagged elsewhere.
            if (blockWorld.SolidAtPoint(Position) || Position.Y <= 0 || collidedWithPlayer)
            {   
                // Passing forControllingPlayer lets the block manager credit the destruction to
                // the player who threw the rock.
                AvatarMayhemGame.getInstance().blockManager.Destruct(Position, blockWorld, forControllingPlayer);
                IsCompleted = true;
                
                // Next's upper bound is exclusive, so each impact spawns between 10 and 49 debris
                // particles.
                int count = random.Next(10, 50);
                for (int i = 0; i < count; i++)
                {
                    ParticleSystemManager.particleSystems[ParticleSystemType.BuildingFragments].AddParticle(Position, Vector3.Zero);
                }
                AudioManager.Play(AvatarMayhemAudio.Rock, AvatarMayhemAudio.Player);
            }

            if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense)
            {
                CollidingWithShips();
                CollidingWithAliens();
            }
        }

        public override void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            // Every rock is drawn with the controlling player's rock model and scale.
            Rock rock = AvatarMayhemGame.controllingPlayer.rock;

            Matrix world = Matrix.CreateScale(rock.Scale) * Matrix.CreateTranslation(Position);

            // Render the body            
            foreach (ModelMesh mesh in rock.model.Meshes)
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
    }
}
