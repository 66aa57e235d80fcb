using System.Collections.Generic;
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
        /// Static and filled by the constructor with Add, which throws on a key already present, so
        /// only one manager can be built per run.
        /// </summary>
        public static Dictionary<ParticleSystemType, ParticleSystem> particleSystems = new Dictionary<ParticleSystemType,ParticleSystem>();

        public ParticleSystemManager()
        {
            // The AssetLibrary systems must be created before this. A null is accepted here and
            // fails on the first Update.
            particleSystems.Add(ParticleSystemType.EnergyBlast, AssetLibrary.energyBlast);
            particleSystems.Add(ParticleSystemType.EnergyBlastThrow, AssetLibrary.energyBlastThrow);
            particleSystems.Add(ParticleSystemType.Explosion, AssetLibrary.explosion);
            particleSystems.Add(ParticleSystemType.Fragments, AssetLibrary.fragments);
            particleSystems.Add(ParticleSystemType.Jetpack, AssetLibrary.jetpackTrail);
            particleSystems.Add(ParticleSystemType.MoltovFlame, AssetLibrary.moltovFlame);
            particleSystems.Add(ParticleSystemType.Spark, AssetLibrary.spark);
            particleSystems.Add(ParticleSystemType.Stars, AssetLibrary.stars);
            particleSystems.Add(ParticleSystemType.Dust, AssetLibrary.dust);
            particleSystems.Add(ParticleSystemType.ShipPortal, AssetLibrary.shipPortal);
            particleSystems.Add(ParticleSystemType.ShipThruster, AssetLibrary.shipThruster);
            // ShipTeleport reuses the shipPortal system, so both keys feed the same particles.
            particleSystems.Add(ParticleSystemType.ShipTeleport, AssetLibrary.shipPortal);
           
        }

        public void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld)
        {
            foreach (ParticleSystem particleSystem in particleSystems.Values)
            {
                // The camera is set here and not in Draw, so Update must run before Draw each
                // frame.
                particleSystem.SetCamera(view, projection);
                particleSystem.Update(gameTime);
            }
        }//update

        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            foreach (ParticleSystem particleSystem in particleSystems.Values)
            {
                particleSystem.Draw(gameTime);
            }
        }//draw
    }
}
