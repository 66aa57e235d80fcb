/*
 * An item drawn as a small ball bound to the player's SpecialRight bone. Each draw also emits an
 * energy-blast particle at that bone before the base item drawing runs.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace mayhem
{
    public class Energy : Item
    {
        public Energy()
        {
            model = AssetLibrary.ball;
            Offset = new Vector3(-0.01f, 0, 0.01f);
            DefaultRotation = new Vector3(0f, 0f, 0f);
            Scale = 0.022f;

            BoneBinding = AvatarBone.SpecialRight;
        }

        public override void Draw(GameTime gameTime, Player player, Matrix view, Matrix projection)
        {
            Matrix boneWorld = player.bonesWorldSpace[(int)BoneBinding];
            // Transforming the origin by the bone's world matrix yields the bone's position in
            // world space.
            Vector3 energyPosition = Vector3.Transform(Vector3.Zero, boneWorld);

            ParticleSystemManager.particleSystems[ParticleSystemType.EnergyBlast].AddParticle(energyPosition, Vector3.Zero);

            // The particle emission happens on every draw call, so the blast trail continues for
            // as long as the item is drawn.
            base.Draw(gameTime, player, view, projection);
        }

    }
}
