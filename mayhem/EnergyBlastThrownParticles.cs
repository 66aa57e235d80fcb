/*
 * Configures the particle system for a thrown energy blast. The base ParticleSystem takes its
 * settings from the InitializeSettings override and uses them to emit additive-blended, spinning
 * particles that live about two seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.Particles;
using TechCraftEngine;

namespace mayhem
{

    public class EnergyBlastThrownParticles : ParticleSystem
    {
        public EnergyBlastThrownParticles(TechCraftGame game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings (ParticleSettings settings)
        {

            settings.TextureName = @"energy";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(2.0d);
            settings.DurationRandomness = 1.5f;
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 0.03f;

            settings.MinVerticalVelocity = -0.03f;
            settings.MaxVerticalVelocity = 0.03f;

            settings.MinColor = new Color(255, 255, 255, 255);
            // Both colours are white and only alpha differs, from 255 to 128, so particles vary in
            // transparency but not in tint.
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = .02f;
            settings.MaxStartSize = .5f;

            // End sizes of 1 to 2 are well above the start sizes of 0.02 to 0.5, so particles
            // finish larger than they start.
            settings.MinEndSize = 1;
            settings.MaxEndSize = 2;

            // Use Blend To Shine Through!
            settings.BlendState = BlendState.Additive;
        }
    }
}
