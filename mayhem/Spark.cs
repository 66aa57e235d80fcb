/*
 * Configures soft sparks: up to 400 particles lasting about two seconds with DurationRandomness 1,
 * almost no launch velocity, positive-Y gravity of 0.3, spin between -0.8 and 0.9, and growth from
 * 0.1–0.3 to 0.4–0.7.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine;
using TechCraftEngine.Particles;
using com.dreamwagon.axe;

namespace mayhem
{
    public class Spark : ParticleSystem
    {
        public Spark(TechCraftGame game, ContentManager content)
            : base(game, content)
        {

        }


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "spark";

            settings.MaxParticles = 400;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;


            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = -0;
            settings.MaxVerticalVelocity = -.0001f;

            settings.MinRotateSpeed = -.8f;
            settings.MaxRotateSpeed = .9f;

            settings.Gravity = new Vector3(0, .3f, 0);

            // An alpha of 64 to 128 out of 255 gives roughly quarter to half opacity, and additive
            // blending brightens where sparks overlap.
            settings.MinColor = new Color(255, 255, 255, 64);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinStartSize = .1f;
            settings.MaxStartSize = .3f;
            settings.MinEndSize = .4f;
            settings.MaxEndSize = .7f;

            settings.BlendState = BlendState.Additive;
        }

    }
}
