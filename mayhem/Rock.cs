/*
 * Rock item held at the right fingertip, placed and scaled by its constructor and drawn entirely
 * by the base item, with no particles or behaviour of its own.
 */
using TechCraftEngine.WorldEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using TechCraftEngine.Particles;
using Microsoft.Xna.Framework.GamerServices;
namespace mayhem
{
    public class Rock : Item
    {
        public Rock()
            : base()
        {
            this.model = AssetLibrary.rock;
            this.Offset = new Vector3(0.0f, 0.01f, -0.02f);
            this.DefaultRotation = new Vector3(0.0f, 0f, 0.0f);
            this.Scale = 0.002f;
            this.BoneBinding = AvatarBone.FingertipRight;
        }
    }
}
