/*
 * Sets up a fire particle effect whose semi-transparent particles grow as they age, rise under
 * upward gravity and add their colour to what lies behind them.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using TechCraftEngine;
using TechCraftEngine.Particles;

namespace mayhem
{
    public class MoltovFlame : ParticleSystem
    {
        public MoltovFlame(TechCraftGame game, ContentManager content)
            : base(game, content)
        {


        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";

            // At most 600 particles are live in this system at once.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0.01f;
            settings.MaxHorizontalVelocity = 0.03f;

            settings.MinVerticalVelocity = -0.01f;
            settings.MaxVerticalVelocity = -0.04f;

            // Positive Y gravity accelerates particles upward, so the flames rise.
            settings.Gravity = new Vector3(0, 1, 0);

            settings.MinColor = new Color(255, 255, 255, 64);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinStartSize = 0.1f;
            settings.MaxStartSize = 0.3f;

            // Against start sizes of 0.1 to 0.3, these end sizes make each particle swell several
            // times over its life.
            settings.MinEndSize = 1.1f;
            settings.MaxEndSize = 2.0f;

            // Additive blending brightens areas where flames overlap, and the 64 to 128 alpha of
            // the colours scales each particle's contribution.
            settings.BlendState = BlendState.Additive;
        }        
    }
}
