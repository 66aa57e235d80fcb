/*
 * Configures a particle system that draws the "energy" texture with up to 200 particles. Each
 * particle lives about two seconds with random variation, drifts slowly, spins, and grows from a
 * small start size to a larger end size. The particles are drawn with additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.Particles;
using TechCraftEngine;

namespace mayhem
{
    public class EnergyBlast : ParticleSystem
    {
		public EnergyBlast(TechCraftGame game, Microsoft.Xna.Framework.Content.ContentManager content) : base (game,content)				
        {
		}

		protected override void InitializeSettings(ParticleSettings settings)
        {
			settings.TextureName = "energy";
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1.5f;
            settings.EmitterVelocitySensitivity = 0.1f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .03f;
            settings.MinVerticalVelocity = -.03f;
            settings.MaxVerticalVelocity = .03f;
            // Both color bounds are white and differ only in alpha, 255 versus 128.
            settings.MinColor = new Color(255, 255, 255, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = .02f;
            settings.MaxStartSize = .5f;

            // End sizes of 1 to 2 are larger than any start size (at most .5), so every particle
            // grows over its life.
            settings.MinEndSize = 1;
            settings.MaxEndSize = 2;


            // Use additive blending.
            settings.BlendState = BlendState.Additive;
			
        }
    }
}
