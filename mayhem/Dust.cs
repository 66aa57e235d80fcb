/*
 * Particle settings for drifting dust built on the engine's ParticleSystem. Up to 800
 * smoke-textured particles live about three seconds, with varied lifetimes. They drift slowly in
 * any vertical direction, spin either way, grow several times larger and range from opaque to
 * half-transparent white.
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
    public class Dust : ParticleSystem
    {
        public Dust(TechCraftGame game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // The cap on live particles. Extra emissions are not shown while the system is full.
            settings.MaxParticles = 800;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            // Only a tenth of the emitter's velocity carries over, so dust mostly stays near where
            // it was emitted.
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            // A vertical speed from -1 to 1 lets particles sink as well as rise.
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            settings.MinColor = new Color(255, 255, 255, 255);
            // Alpha spans 255 down to 128, so some particles are fully opaque and others half
            // transparent.
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Start sizes of 0.4 to 1.5 grow to end sizes of 2 to 7, so each puff expands as it
            // ages.
            settings.MinStartSize = .4f;
            settings.MaxStartSize = 1.5f;
            settings.MinEndSize = 2.0f;
            settings.MaxEndSize = 7.0f;
        }
    }
}
