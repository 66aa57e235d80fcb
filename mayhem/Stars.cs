/*
 * Particle settings for a star-sprite effect, capped at 400 live particles and applied through the
 * base system's settings hook.
 */
using System;
using TechCraftEngine;
using TechCraftEngine.Particles;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    public class Stars : ParticleSystem
        {
            public Stars(TechCraftGame game, ContentManager content)
            : base(game, content)
            { }

            protected override void InitializeSettings(ParticleSettings settings)
            {
                settings.TextureName = "star";
                settings.MaxParticles = 400;

                // Each particle lives up to 0.9 s, shortened per particle by DurationRandomness.
                settings.Duration = TimeSpan.FromSeconds(0.9f);
                settings.DurationRandomness = 1;
                settings.MinHorizontalVelocity = 0.3f;
                settings.MaxHorizontalVelocity = 0.48f;
                settings.MinVerticalVelocity = -0.15f;
                settings.MaxVerticalVelocity = -0.31f;
                settings.MinRotateSpeed = -0.8f;
                settings.MaxRotateSpeed = 0.9f;
                // Gravity points along positive Y with strength 0.3.
                settings.Gravity = new Vector3(0, 0.3f, 0);
                // Alpha ranges from 64 to 128 out of 255, so stars are between about a quarter and
                // a half opaque.
                settings.MinColor = new Color(255, 255, 255, 64);
                settings.MaxColor = new Color(255, 255, 255, 128);

                // Start sizes span 0.02 to 0.9 while end sizes span 0.1 to 0.2, so large stars
                // shrink and small ones grow toward a similar final size.
                settings.MinStartSize = 0.02f;
                settings.MaxStartSize = 0.9f;

                settings.MinEndSize = 0.1f;
                settings.MaxEndSize = 0.2f;
            }           
        }
}
