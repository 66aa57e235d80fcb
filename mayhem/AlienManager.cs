/*
 * Manages the alien side of play: a fixed pool of aliens, the list of aliens currently alive, and
 * the four patrolling ships that release them. Init must run before Update, Draw or GetNext,
 * because until then the ship and pool arrays hold only nulls. Each Update moves the active ships
 * and updates the live aliens. It then removes dead aliens with a burst of blood and portal
 * particles. Finally, on a millisecond timer, it takes a free alien from the pool and places it
 * under the next ship's portal. Entries in aliens are references into alienPool, so the isActive
 * flag decides whether GetNext may hand an alien out again.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


using com.dreamwagon.axe;

namespace mayhem
{
    public class AlienManager
    {
        /// <summary>
        /// Fixed by index; Update cycles drops through indices 0 to 3.
        /// </summary>
        public static AlienShip[] ships = new AlienShip[Constants.MAX_SHIPS];
        public static Alien[] alienPool = new Alien[Constants.MAX_ENEMIES];
        public static List<Alien> aliens = new List<Alien>();
        /// <summary>
        /// Dead aliens are gathered here during the update loop and removed afterwards.
        /// </summary>
        public static List<Alien> aliensToRemove = new List<Alien>();

        /// <summary>
        /// Milliseconds accumulated since the last drop; compared against nextDrop.
        /// </summary>
        private static float nextDropCounter = 0f;
        private static float nextDrop = Constants.ALIEN_DROP_DEFAULT;
        private static Random random = new Random();

        public int nextDropShip = 0;

        public static void Init()
        {
            for (int i = 0; i < Constants.MAX_SHIPS; i++)
            {
                ships[i] = new AlienShip(i);
            }

            for (int i = 0; i < Constants.MAX_SHIPS; i++)
            {
                ships[i].Init();
                ships[i].isActive = true;
            }

            // Every alien that will ever appear is created here once; later spawns reuse these
            // objects.
            for (int i = 0; i < Constants.MAX_ENEMIES; i++)
            {
                alienPool[i] = new Alien(i);
            }

            aliens.Clear();
        }

        public void Reset()
        {        
            for (int i = 0; i < aliens.Count; i++)
            {
                // Clearing isActive returns the alien to the pool so GetNext can hand it out
                // again.
                aliens[i].isActive = false;
                aliens[i].Reset();

            }

            aliens.Clear();
            aliensToRemove.Clear();
        }

        public void Drop()
        {     

        }

        public void Update(GameTime gameTime)
        {

            for (int i = 0; i < Constants.MAX_SHIPS; i++)
            {
                if (ships[i].isActive)
                {
                    ships[i].Update(gameTime);
                }
            }

            for (int i = 0; i < aliens.Count; i++)
            {
                aliens[i].Update(gameTime);

                // A health above ALIEN_MAX_HEALTH is treated as death too, just like zero or
                // below.
                if (aliens[i].Health <= 0 || aliens[i].Health > Alien.ALIEN_MAX_HEALTH)
                {
                    aliens[i].isActive = false;
                    
                    // Next's upper bound is exclusive, so each death emits 12 to 20 particle
                    // pairs.
                    int particles = random.Next(12,21);                   
                    int offsetLength = Constants.Offsets.Length;

                    for (int p = 0; p < particles; p++)
                    {
                        ParticleSystemManager.particleSystems[ParticleSystemType.BLOOD].AddParticle(aliens[i].HeadPosition, Constants.Offsets[random.Next(offsetLength)]);
                        ParticleSystemManager.particleSystems[ParticleSystemType.ShipPortal].AddParticle(aliens[i].HeadPosition, Vector3.Zero);
                    }
                    
                    // Removal is deferred, because removing from aliens inside this indexed loop
                    // would shift later entries and skip one.
                    aliensToRemove.Add(aliens[i]);               
                }
            }
            
            for (int i = 0; i < aliensToRemove.Count;i++)
            {
                aliens.Remove(aliensToRemove[i]);
            }
 
            aliensToRemove.Clear();

            // ElapsedGameTime.Milliseconds is the whole-millisecond component of the frame time.
            nextDropCounter += gameTime.ElapsedGameTime.Milliseconds;

            if (nextDropCounter > nextDrop)
            {
                // The index is advanced before use, so drops come from ships 1, 2, 3, 0, 1 and so
                // on.
                nextDropShip++;

                nextDropShip = (nextDropShip > 3) ? 0 : nextDropShip;
                
                // Resetting to zero rather than subtracting nextDrop discards any overshoot past
                // the interval.
                nextDropCounter = 0f;

                Alien a = GetNext();

                // A full pool makes GetNext return null, so this drop is skipped, but the ship
                // index has still moved on.
                if (a != null)
                {
                    a.Position = ships[nextDropShip].Position + AlienShip.PORTAL_OFFSET;
                    aliens.Add(a);
                }
            }
        }
        
        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            for (int i = 0; i < Constants.MAX_SHIPS; i++)
            {
                if (ships[i].isActive)
                {
                    ships[i].Draw(gameTime, view, projection);
                }
            }

            //draw aliens
            for (int i = 0; i < aliens.Count; i++)
            {
                aliens[i].Draw(view, projection);
            }
        }

        public Alien GetNext()
        {
            // Linear scan; the first inactive slot wins, so low indices are reused first.
            for (int i = 0; i < alienPool.Length; i++)
            {
                if (!alienPool[i].isActive)
                {
                    alienPool[i].Reset();
                    alienPool[i].isActive = true;

                    return alienPool[i];
                }
            }

            // All MAX_ENEMIES aliens are in use.
            return null;
        }
    }
}
