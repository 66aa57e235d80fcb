/*
 * Defines the jetpack item, which uses the shared jetpack model scaled down and turned by a
 * default rotation. It is bound to the avatar's neck bone at a fixed offset.
 */
using System.Runtime.Serialization.Json;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using TechCraftEngine;
using TechCraftEngine.Lighting;
using com.dreamwagon.axe;




namespace mayhem
{
    public class Jetpack : Item
    {
        public Jetpack()
        {
            this.model = AssetLibrary.jetpack;
            this.Offset = new Vector3(2.58f, -1.99f, -5.06f);
            this.DefaultRotation = new Vector3(3.059f, -1.099f, -1.479f);
            this.Scale = .004f;
            this.BoneBinding = AvatarBone.Neck;

        }

    }
}
