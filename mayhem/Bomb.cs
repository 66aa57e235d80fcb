using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TechCraftEngine.WorldEngine;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    /// <summary>
    /// Bomb is the class for the thing a player can hold in it's hand to attack other players with
    /// </summary>
    public class Bomb : Item
    {
        /// <summary>
        /// Offset in the hand bone's space where the smoke is emitted.
        /// </summary>
        private Vector3 fuseOffset = new Vector3(.01f, .03f, .07f ); //where the fuse bone is

        public Bomb() // BONE 49 = Primary Hand, BONE 23 = Skirt
        {
            this.model = AssetLibrary.bomb;
            this.Offset = new Vector3( -.01f, .01f, .01f );
            this.DefaultRotation = new Vector3( 1.689f, -.769f, -1.38f );
            this.Scale = .024f;
            // Binds the bomb to bone 49, which the constructor comment names as the primary hand.
            this.BoneBinding = AvatarBone.SpecialRight;
        }

        /// <summary>
        /// draw is the method for drawing the bomb
        /// </summary>
        /// <param name="gameTime">the snapshot of time (for basic effects)</param>
        /// <param name="player">the player that owns this bomb (we need the player to see where the bone binding is)</param>
        /// <param name="view">the current view (for basic effects)</param>
        /// <param name="projection">the current projection in game-space for basic effects</param>
        public override void Draw( GameTime gameTime, Player player, Matrix view, Matrix projection )
        {
            Matrix boneWorld = player.bonesWorldSpace[(int)this.BoneBinding];
            Vector3 pos = Vector3.Transform( fuseOffset, boneWorld ); //transform the tip of the object
            // A smoke particle is added on every draw, so the fuse smokes for as long as the bomb
            // is drawn.
            ParticleSystemManager.particleSystems[ParticleSystemType.Dust].AddParticle( pos, Vector3.Zero );
            base.Draw( gameTime, player, view, projection ); //also draw the model
        }
    }
}
