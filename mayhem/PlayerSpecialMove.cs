/*
 * Declares PlayerSpecialMove, a small enum listing the two special moves a player can have, Fire
 * and Energy.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using com.dreamwagon.axe;
using com.dreamwagon.axe.Extensions;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

using TechCraftEngine.WorldEngine;
using TechCraftEngine.ItemEngine;

namespace mayhem
{
    /// <summary>
    /// Backed by byte, so Fire is 0 and Energy is 1, and either value fits in a single byte.
    /// </summary>
    public enum PlayerSpecialMove : byte
    {
        Fire,
        Energy
    }
     

}
