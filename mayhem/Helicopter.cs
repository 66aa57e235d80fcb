/*
 * Keeps a fixed pool of helicopters and cycles them through play. The static Init fills the pool
 * and must run before Update. On each update the manager advances the active helicopters and
 * removes any that deactivated or left the health range. After a timer runs out it takes the next
 * free pool entry and places it at a random point at hover height. A helicopter moves by picking a
 * random drift at random intervals, stays above a floor height and is destroyed on hitting
 * terrain.
 */
using System;
using System.Collections.Generic;
using com.dreamwagon.axe;
using com.dreamwagon.axe.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
   public class HelicopterManager
   {
       /// <summary>
       /// Static and shared by every manager instance; entries stay in the pool for life, and
       /// isActive marks which ones are in play.
       /// </summary>
       public static Helicopter[] chopperPool = new Helicopter[Constants.MAX_CHOPPERS];
       public static List<Helicopter> choppers = new List<Helicopter>();
       /// <summary>
       /// Removals are gathered here and applied after the loop, because removing inside the index
       /// loop would skip the next helicopter.
       /// </summary>
       public static List<Helicopter> choppersToRemove = new List<Helicopter>();

       private static float nextDropCounter = 0;
       private static float nextDrop = Constants.CHOPPER_DROP_DEFAULT;
       private static Random random = new Random();

       public static void Init()
       {
           for (int i = 0; i < Constants.MAX_CHOPPERS; i++)
           {
               Helicopter chopper = new Helicopter(i);
               chopper.isActive = false;
               chopper.Init();

               chopperPool[i] = chopper;
           }

           choppers.Clear();
       }

       public void Reset()
       {
           for (int i = 0; i < choppers.Count; i++)
           {
               choppers[i].isActive = false;
               choppers[i].Reset();
           }
           choppers.Clear();
           choppersToRemove.Clear();
       }

       public void Drop()
       {

       }

       public void Update(GameTime gameTime)
       {
           // Only helicopters still active are updated; the Update call can deactivate one through
           // a collision.
           for (int i = 0; i < choppers.Count; i++)
           {
               if (choppers[i].isActive)
               {
                   choppers[i].Update(gameTime);

                   // A helicopter is dropped from play when it has collided, or when health runs
                   // out or rises above the maximum.
                   if (!choppers[i].isActive || choppers[i].Health <= 0 || choppers[i].Health > Helicopter.MAX_HEALTH)
                   {
                       choppers[i].isActive = false;
                       int num3 = random.Next(12, 21);
                       choppersToRemove.Add(choppers[i]);
                   }
               }
           }

           for (int i = 0; i < choppersToRemove.Count; i++)
           {
               choppers.Remove(choppersToRemove[i]);
           }
           choppersToRemove.Clear();

           // The elapsed time's Milliseconds component is added each frame until the total passes
           // nextDrop. The counter resets even when no pool entry is free, so that spawn is
           // skipped and not retried.
           nextDropCounter += gameTime.ElapsedGameTime.Milliseconds;

           if (nextDropCounter > nextDrop)
           {
               nextDropCounter = 0;
               Helicopter chop = GetNext();
               if (chop != null)
               {
                   float x = RandomExtensions.NextFloat(random, Helicopter.HOVER_MIN_XZ, Helicopter.HOVER_MAX_XZ);
                   float z = RandomExtensions.NextFloat(random, Helicopter.HOVER_MIN_XZ, Helicopter.HOVER_MAX_XZ);
                   // Spawns at exactly HOVER_MAX_Y, so the helicopter starts its random movement
                   // at once instead of descending.
                   chop.Position = new Vector3(x, Helicopter.HOVER_MAX_Y, z);

                   choppers.Add(chop);

               }
           }
       }

       public void Draw(GameTime gameTime, Matrix view, Matrix projection)
       {
           for (int i = 0; i < choppers.Count; i++)
           {
               if (choppers[i].isActive)
                   choppers[i].Draw(gameTime, view, projection);
           }


       }

       /// <summary>
       /// Returns the first inactive pool entry with full health and marked active, or null when
       /// every entry is active.
       /// </summary>
       public Helicopter GetNext()
       {
           for (int i = 0; i < chopperPool.Length; i++)
           {
               if (!chopperPool[i].isActive)
               {
                   chopperPool[i].Reset();
                   chopperPool[i].isActive = true;

                   return chopperPool[i];
               }
           }

           return null;
       }
   }

    public class Helicopter
    {
        private static Random rnd = new Random();
        public float YawSpeed;

        public float Yaw;

        public static float SPEED = 0.03f;

        public static byte MAX_HEALTH = 20;

        private int id;

        /// <summary>
        /// Offsets relative to the helicopter; UpdateBounds adds the current position to these to
        /// fill collisionBox.
        /// </summary>
        public com.dreamwagon.axe.Bound3f collisionBoxRef = new com.dreamwagon.axe.Bound3f(
            -2, +3,
            +2, -3,
            -2, +2);
        public com.dreamwagon.axe.Bound3f collisionBox = new com.dreamwagon.axe.Bound3f();

        public Vector3 Velocity = new Vector3();

        public float BladeYaw;

        public float Scale = 0.75f;

        public Vector3 Position = new Vector3();

        public Vector3 beginLimit;

        public Vector3 endLimit;

        public static float HOVER_MAX_Y = 37;
        public static float HOVER_MIN_Y = 17;
        public static float HOVER_MAX_XZ = 255;
        public static float HOVER_MIN_XZ = 0;
        public static float HOVER_START_Y = 100;

        public static float VELOCITY_CHANGE_MIN = 0.8f;
        public static float VELOCITY_CHANGE_MAX = 2.8f;

        public int Health;

        public bool isActive = false;

        /// <summary>
        /// When this tween completes, a new random velocity and yaw speed are chosen and the tween
        /// restarts with a random duration.
        /// </summary>
        private Tween velocityChangeTween = new Tween(0, 1, 1.2f);

        public Helicopter(int id)
        {
            this.id = id;

            Health = MAX_HEALTH;
        }

        public void Reset()
        {
            Health = MAX_HEALTH;
        }

        public void Init()
        {

        }

        public void collided()
        {
            // Shows 0 to 10 pairs of explosion and smoke particles, then deactivates; the rest of
            // this Update still runs for the frame.
            int particleCount = rnd.Next(0, 11);
            for (int i = 0; i < particleCount; i++)
            {
                ParticleSystemManager.particleSystems[ParticleSystemType.Explosion].AddParticle(Position, Vector3.Zero);
                ParticleSystemManager.particleSystems[ParticleSystemType.ExplosionSmoke].AddParticle(Position, Vector3.Zero);
            }
            isActive = false;
        }

        public void Update(GameTime gameTime)
        {
            // Falling below height 10 or entering a solid block of the sandbox world counts as a
            // crash.
            if (Position.Y < 10 ||  AvatarMayhemGame.getInstance().sandbox.data.blockWorld.SolidAtPoint(Position))
            {
                collided();
            }

            //new random movement logic

            if (Position.Y > HOVER_MAX_Y)
            {
                // Above the hover ceiling the helicopter sinks 0.1 per update until it is back in
                // the hover band.
                Position.Y -= 0.1f;
            }
            else
            {
                velocityChangeTween.Update(gameTime);
                if (velocityChangeTween.IsComplete())
                {
                    velocityChangeTween.Duration = RandomExtensions.NextFloat(rnd, VELOCITY_CHANGE_MIN, VELOCITY_CHANGE_MAX);
                    velocityChangeTween.Reset();
                    Velocity.X = RandomExtensions.NextFloat(rnd, -0.02f, 0.02f);
                    // The Y range leans downward, from -0.033 to 0.02, so helicopters tend to sink
                    // until the floor check holds them.
                    Velocity.Y = RandomExtensions.NextFloat(rnd, -0.033f, 0.02f);
                    Velocity.Z = RandomExtensions.NextFloat(rnd, -0.02f, 0.02f);

                    YawSpeed = RandomExtensions.NextFloat(rnd, -0.01f, 0.01f);
                }
            }

            UpdateBounds();

            Position.X += Velocity.X;

            // Below HOVER_MIN_Y downward motion is ignored, but upward drift and horizontal
            // movement still apply.
            if (Velocity.Y < 0 && Position.Y < HOVER_MIN_Y)
            {
                //dont take down velocity
            }
            else
            {
                Position.Y += Velocity.Y;
            }

            Position.Z += Velocity.Z;


            Yaw += YawSpeed;
        }

        protected void UpdateBounds()
        {
            // l and r follow X, n and f follow Z, and t and b follow Y. The box is set before this
            // update's move, so it holds the previous position.
            collisionBox.l = collisionBoxRef.l + Position.X;
            collisionBox.r = collisionBoxRef.r + Position.X;
            collisionBox.n = collisionBoxRef.n + Position.Z;
            collisionBox.f = collisionBoxRef.f + Position.Z;
            collisionBox.t = collisionBoxRef.t + Position.Y;
            collisionBox.b = collisionBoxRef.b + Position.Y;
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            Matrix world = Matrix.CreateScale(Scale) * Matrix.CreateRotationY(Yaw) * Matrix.CreateTranslation(Position);
            // The blades spin 0.33 radians per draw on top of the body's yaw, so their turning
            // speed depends on how often Draw is called.
            BladeYaw += 0.33f;

            Matrix mat = Matrix.CreateScale(Scale) * Matrix.CreateRotationY(Yaw + BladeYaw) * Matrix.CreateTranslation(Position);

            foreach (ModelMesh mesh in AssetLibrary.blade.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.TextureEnabled = true;
                    effect.World = mat;
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
            foreach (ModelMesh mesh in AssetLibrary.helicopter.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.TextureEnabled = true;
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
        }
    }
}
