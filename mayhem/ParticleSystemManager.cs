/*
 * Registry mapping each particle effect type to the particle system that renders it, held in a
 * static dictionary so any code can emit particles by type. The constructor fills the map from
 * shared assets and lets several effect types point at one system. Update sets the camera on each
 * distinct system and advances it, and Draw then renders each distinct system once.
 */
using System.Collections.Generic;
using System.Linq;
using TechCraftEngine.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class ParticleSystemManager
    {

        /// <summary>
        /// Static and filled with Add, which rejects a key already present, so only the first
        /// construction can succeed and a second one throws.
        /// </summary>
        public static Dictionary<ParticleSystemType, ParticleSystem> particleSystems = new Dictionary<ParticleSystemType,ParticleSystem>();

        public ParticleSystemManager()
        {
            particleSystems.Add(ParticleSystemType.EnergyBlast, AssetLibrary.energyBlast);
            particleSystems.Add(ParticleSystemType.EnergyThrow, AssetLibrary.energyBlastThrow);
            particleSystems.Add(ParticleSystemType.Explosion, AssetLibrary.explosion);
            particleSystems.Add(ParticleSystemType.BuildingFragments, AssetLibrary.fragments);
            particleSystems.Add(ParticleSystemType.JetpackTrail, AssetLibrary.jetpackTrail);
            particleSystems.Add(ParticleSystemType.MoltovFlame, AssetLibrary.moltovFlame);
            particleSystems.Add(ParticleSystemType.Spark, AssetLibrary.spark);
            particleSystems.Add(ParticleSystemType.Stars, AssetLibrary.stars);
            particleSystems.Add(ParticleSystemType.Dust, AssetLibrary.dust);
            particleSystems.Add(ParticleSystemType.ShipPortal, AssetLibrary.shipPortal);
            particleSystems.Add(ParticleSystemType.ShipThruster, AssetLibrary.shipThruster);
            // ShipTeleport reuses the shipPortal system, so both keys feed the same particles;
            // Update and Draw visit each system once.
            particleSystems.Add(ParticleSystemType.ShipTeleport, AssetLibrary.shipPortal);
            // Effects without a system of their own share the one with their texture and kind.
            particleSystems.Add(ParticleSystemType.Trail, AssetLibrary.dust);
            particleSystems.Add(ParticleSystemType.MoltovTrail, AssetLibrary.moltovFlame);
            particleSystems.Add(ParticleSystemType.Robosmoke, AssetLibrary.dust);
            particleSystems.Add(ParticleSystemType.DarkBeamIn, AssetLibrary.spark);
            particleSystems.Add(ParticleSystemType.BLOOD, AssetLibrary.fragments);
            particleSystems.Add(ParticleSystemType.WobbleSledge, AssetLibrary.stars);
           
        }

        public void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {
            // Eighteen keys resolve to at most eleven systems. Without Distinct, a shared system
            // such as dust, which has three keys, would be advanced three times per frame.
            foreach (ParticleSystem particleSystem in particleSystems.Values.Distinct())
            {
                // The camera is set here rather than in Draw, so Update must run before Draw for
                // particles to use the current view.
                particleSystem.SetCamera(view, projection);
                particleSystem.Update(gameTime);
            }
        }//update

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            foreach (ParticleSystem particleSystem in particleSystems.Values.Distinct())
            {
                // The view and projection arguments go unused; each system draws with the camera
                // from the last Update.
                particleSystem.Draw(gameTime);
            }
        }//draw
    }
}
