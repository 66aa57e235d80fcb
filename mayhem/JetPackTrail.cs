/*
 * Particle settings for a smoke trail. They match Dust apart from a cap of 1000 particles and a
 * blue-grey minimum tint, so the trail reads cooler than plain dust.
 */
using System;
using TechCraftEngine;
using TechCraftEngine.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    public class JetPackTrail : ParticleSystem
    {
        public JetPackTrail(TechCraftGame game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // The cap on live particles. Extra emissions are not shown while the system is full.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            // Particle tints fall between this opaque blue-grey and half-transparent white.
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Particles swell over their lifetime, from 0.4–1.5 units at start to 2–7 units at the
            // end.
            settings.MinStartSize = .4f;
            settings.MaxStartSize = 1.5f;
            settings.MinEndSize = 2.0f;
            settings.MaxEndSize = 7.0f;
        }
    }
}
