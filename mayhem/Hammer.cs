/*
 * Held item that draws the hammer model attached to the avatar's SpecialLeft bone. It uses a fixed
 * scale, offset and rotation, which Item.Draw turns into a bone-relative transform.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace mayhem
{
    public class Hammer : Item
    {    
        public Hammer()
            : base()
        {
            model = AssetLibrary.hammer;
            Offset = new Vector3(-0.30f, .11f, -.21f);
            DefaultRotation = new Vector3(1.54f, .27f, 0.00f);
            Scale = 0.11f;
            BoneBinding = AvatarBone.SpecialLeft;
        }
    }
}
