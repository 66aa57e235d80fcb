/*
 * Owns every live projectile. Each frame it updates them, retires any that leave the world bounds
 * or finish, and draws the rest. Projectiles added locally are also queued for the network when
 * online play is on. Retired projectiles are reset and returned to the game's per-type pool,
 * chosen by Id, unless they opt out through IgnorePool.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe;

namespace mayhem
{
    public class ProjectileManager
    {
        /// <summary>
        /// Holds locally created projectiles for the network side. Projectiles added through the
        /// two-argument overload skip this queue.
        /// </summary>
        List<Projectile> netProjectileQueue = new List<Projectile>();
        
        List<Projectile> projectileList = new List<Projectile>();
        List<Projectile> projectileToRemoveList = new List<Projectile>();       

        public ProjectileManager()
        {
        }

        public void Add(Projectile p)
        {
            // The two-argument overload only adds to the live list, so a projectile from the
            // network is never queued again for sending.
            Add(p, false);
            if (AvatarMayhemGame.getInstance().onlinePlay)
            {
                netProjectileQueue.Add(p);
            }
        }
        public void Add(Projectile p, bool fromNetwork)
        {
            projectileList.Add(p);
        }

        public void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {
            projectileToRemoveList.Clear();
            int i = 0;
            for (i = 0; i < projectileList.Count; i++)
            {
                projectileList[i].Update(gameTime, view, projection, blockWorld);
                // The bounds check runs after the projectile moves and before player collision, so
                // a projectile that leaves the world this frame is marked completed in the same
                // frame.
                checkOutOfScope(projectileList[i]);
                projectileList[i].CollidingWithPlayers(gameTime);
                //check for completed explosion
                if (projectileList[i].IsCompleted)
                {
                    projectileToRemoveList.Add(projectileList[i]);
                }
            }

            i = 0;
            // Retirement happens after the update loop, so that the list being indexed above is
            // never changed while it is walked.
            for (i = 0; i < projectileToRemoveList.Count; i++)
            {
                projectileToRemoveList[i].Reset();
                if (!projectileToRemoveList[i].IgnorePool)
                {
                    // The Id selects the pool. A RockProjectile sets Id = 1, so it returns to
                    // ProjectilePool[1].
                    AvatarMayhemGame.getInstance().ProjectilePool[projectileToRemoveList[i].Id].free(projectileToRemoveList[i]);
                }
                projectileList.Remove(projectileToRemoveList[i]);
            }
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            foreach (Projectile projectile in projectileList)
            {
                projectile.Draw(gameTime, view, projection);                
            }
        }

        public static void checkOutOfScope(Projectile p)
        {
            if (!p.IsCompleted)
            {
                // Y is bounded by zero and WORLD_MAX_Y, while X and Z share the PROJ_MIN_XZ to
                // PROJ_MAX_XZ range.
                if (p.Position.Y < 0 || p.Position.Y > Constants.WORLD_MAX_Y || p.Position.Z < Constants.PROJ_MIN_XZ ||
                    p.Position.X < Constants.PROJ_MIN_XZ || p.Position.Z > Constants.PROJ_MAX_XZ || p.Position.X > Constants.PROJ_MAX_XZ)
                {
                    p.IsCompleted = true;
                }
            }
        }

    }
}
