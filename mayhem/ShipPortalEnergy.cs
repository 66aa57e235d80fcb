/*
 * Particle settings for a portal energy effect. Up to 500 spark-textured particles last about two
 * seconds. They fall under a downward gravity, spin slowly, tint between green and
 * half-transparent white, grow from roughly 3 to 10 units, and are blended additively.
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
    public class ShipPortalEnergy : ParticleSystem
    {
        public ShipPortalEnergy(TechCraftGame game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "spark";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(2);

            // Lifetimes vary around the two-second base.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = .001f;
            settings.MaxHorizontalVelocity = .0008f;

            settings.MinVerticalVelocity = -.05f;
            settings.MaxVerticalVelocity = -.09f;

            settings.MinRotateSpeed = -.8f;
            settings.MaxRotateSpeed = .9f;

            // A constant downward pull along Y makes the sparks fall.
            settings.Gravity = new Vector3(0, -1.7f, 0);


            // The green minimum tint has low alpha, so the sparks stay faint.
            settings.MinColor = new Color(75, 255, 0, 64);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinStartSize = 2.5f;
            settings.MaxStartSize = 3.9f;

            // End sizes of 8 to 11 against start sizes of 2.5 to 3.9 make each spark roughly
            // triple in size.
            settings.MinEndSize = 8f;
            settings.MaxEndSize = 11f;


            // Additive blending brightens wherever sparks overlap instead of covering what lies
            // behind them.
            settings.BlendState = BlendState.Additive;
        }
    }
}
