/*
 * Sets up a particle system for explosion puffs. The particles are gray, spin, drift slowly
 * sideways and up or down, and swell from a small point into a wide cloud.
 */
using System;
using TechCraftEngine.Particles;
using TechCraftEngine;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    public class Explosion : ParticleSystem
    {
        public Explosion(TechCraftGame game, ContentManager content)
            : base(game, content)
        {

        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 1;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -5;
            settings.MaxRotateSpeed = 5;
            
            // Every particle starts at size 0.1 and ends between 2 and 5, so each grows 20 to 50
            // times over its life.
            settings.MinStartSize = .1f;
            settings.MaxStartSize = .1f;

            settings.MinEndSize = 2;
            settings.MaxEndSize = 5;
            // Additive blending brightens the spots where puffs overlap.
            settings.BlendState = BlendState.Additive;
        }
    }
}
