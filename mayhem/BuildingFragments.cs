/*
 * Sets up a particle system for building debris. It spawns small grey brick-textured pieces that
 * scatter, tumble, grow slightly and fall for about two seconds. All of the behaviour comes from
 * values set once in InitializeSettings; the ParticleSystem base class uses them.
 */
using System;
using Microsoft.Xna.Framework;
using TechCraftEngine;
using TechCraftEngine.Particles;
using Microsoft.Xna.Framework.Content;

namespace mayhem
{
    public class BuildingFragments : ParticleSystem
    {
        public BuildingFragments(TechCraftGame game,
                            ContentManager content)
            : base(game, content)
        {
        }
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "bricks";

            // Caps how many brick particles can be live at once.
            settings.MaxParticles = 1500;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = .5f;
            settings.MaxHorizontalVelocity = 1f;

            // The vertical range runs from -1 to 0.5, so more of it lies below zero than above.
            settings.MinVerticalVelocity = -1f;
            settings.MaxVerticalVelocity = .5f;

            // Set gravity which will pull the bricks towards the ground.
            settings.Gravity = new Vector3(0, -.5f, 0);

            // Control the how much the bricks spin vs the shrapnel
            settings.MinRotateSpeed = -2f;
            settings.MaxRotateSpeed = 2f;

            // The minimum and maximum are equal, so every fragment starts at exactly 0.2 and ends
            // at exactly 0.3, growing slightly over its life.
            settings.MinStartSize = .2f;
            settings.MaxStartSize = .2f;

            settings.MinEndSize = .3f;
            settings.MaxEndSize = .3f;
            settings.EndVelocity = 0;           

            // Each particle's tint falls between these two greys.
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;
        }       
    }
}
