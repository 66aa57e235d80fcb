/*
 * Bottle item held at the right fingertip. Each time it is drawn, it emits one flame particle from
 * its tip and then draws the bottle model through the base item. Because emission happens in Draw,
 * the number of flame particles follows the frame rate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using TechCraftEngine.Particles;
using TechCraftEngine.WorldEngine;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using TechCraftEngine;
namespace mayhem
{
    public class Moltov : Item
    {
        /// <summary>
        /// Tip position in the bound bone's local space.
        /// </summary>
        Vector3 bottleTipOffset = new Vector3(0.01f, 0, 0.33f);
        public Moltov()
            : base()
        {
            this.model = AssetLibrary.bottle;
            this.Offset = new Vector3(-0.0099f, 0f, -0.0099f);
            this.DefaultRotation = new Vector3(0.0f, 0f, 0.0f);
            this.Scale = 0.001f;
            this.BoneBinding = AvatarBone.FingertipRight;
        }
        public override void Draw(GameTime gameTime, Player player, Matrix view,
            Matrix projection)
        {
            Matrix boneWorld = player.bonesWorldSpace[(int)this.BoneBinding];
            // Transforming by the bone's world matrix places the tip where the hand is on this
            // frame.
            Vector3 flameSpawnPosition = Vector3.Transform(this.bottleTipOffset, boneWorld);
            ParticleSystemManager.particleSystems[ParticleSystemType.MoltovFlame].AddParticle(flameSpawnPosition, Vector3.Zero);
            base.Draw(gameTime, player, view, projection);
        }
    }
}
