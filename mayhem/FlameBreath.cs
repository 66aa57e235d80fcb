/*
 * Sets up a fire particle effect. It holds up to 800 "fire"-textured particles that live about 1.4
 * seconds with a full random spread on lifetime. They drift slowly and grow from size 1–3 to
 * 2.1–4.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;
using TechCraftEngine.Particles;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class FlameBreath : ParticleSystem
    {
        public FlameBreath(TechCraftGame game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            settings.MaxParticles = 800;
            settings.Duration = TimeSpan.FromSeconds(1.4f);
            settings.DurationRandomness = 1.0f;
            settings.MinHorizontalVelocity = .01f;
            settings.MaxHorizontalVelocity = .03f;
            settings.MinVerticalVelocity = -.01f;
            settings.MaxVerticalVelocity = -.04f;
            // Gravity points up, so the particles rise as they age.
            settings.Gravity = Vector3.Up;
            settings.MinColor = new Color(255, 255, 255, 64);
            settings.MaxColor = new Color(255, 255, 255, 128);
            settings.MinStartSize = 1f;
            settings.MaxStartSize = 3f;
            settings.MinEndSize = 2.1f;
            settings.MaxEndSize = 4f;
            // Additive blending lets the half-transparent particles (alpha 64 to 128) brighten
            // wherever they overlap.
            settings.BlendState = BlendState.Additive;
        }
    }
}
