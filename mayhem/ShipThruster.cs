/*
 * Configures a particle system for ship thruster exhaust. Its spark particles are colored in
 * shades near magenta, drawn additively, drift sideways and down, and swell several times over as
 * they fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

using TechCraftEngine;
using TechCraftEngine.Particles;

namespace mayhem
{
    public class ShipThruster : ParticleSystem
    {
        public ShipThruster(TechCraftGame game, ContentManager content)
            : base(game, content) { }

        protected override void InitializeSettings(ParticleSettings settings)
        {

            settings.TextureName = "spark";
            // Caps how many thruster particles can be live at once.
            settings.MaxParticles = 500;
            settings.Duration = TimeSpan.FromSeconds(2);
            // With a randomness of 1, lifetimes vary around the two-second duration instead of all
            // ending together.
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = -0.5f;
            settings.MaxHorizontalVelocity = -1.2f;

            settings.MinVerticalVelocity = -.05f;
            settings.MaxVerticalVelocity = -.09f;

            settings.MinRotateSpeed = -0.8f;
            settings.MaxRotateSpeed = .9f;

            // Pulls particles toward negative X and slightly downward over their life.
            settings.Gravity = new Vector3(-2f, -.3f, 0f);

            settings.MinColor = new Color(255, 0, 255, 64);
            // Alpha of 64 to 128 keeps each particle faint, so overlapping particles build up
            // brightness gradually under additive blending.
            settings.MaxColor = new Color(220, 10, 220, 128);

            settings.MinStartSize = 2.5f;
            settings.MaxStartSize = 3.9f;

            // Particles grow from about 2.5–3.9 to 11–15 in size, so the trail widens as it ages.
            settings.MinEndSize = 11f;
            settings.MaxEndSize = 15f;
            settings.BlendState = BlendState.Additive;

        }

    }
}
