/*
 * Draws one black text line per player showing the builder's selected block, builder direction and
 * the sandbox camera direction, at screen positions that Init must fill before drawing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
public class DebugHelper
{
    static Vector2[] playerDebugPos = new Vector2[8];


    public static void Init()
    {
        for (int i = 0; i < playerDebugPos.Length; i++)
        {
            // Rows sit 30 pixels apart from the top, so index 2 draws at (20, 60).
            playerDebugPos[i] = new Vector2( 20 , i * 30 );
        }
    }

    public static void DrawPlayerDebugInfo(Dictionary<string, Player> players,SpriteBatch sb)
    {
        int cnt = 0;

        foreach (Player p in players.Values)
        {
            AutoAdjustingCamera c = AvatarMayhemGame.getInstance().sandbox.camera;
            sb.DrawString(Fonts.Orion18,"Block prev X: " + p.builder.blockSelected.X + " Y: " + p.builder.blockSelected.Y
                + " Z: " + p.builder.blockSelected.Z + "Builder Dir X: " + p.builder.Direction.X
                + " Y: " + p.builder.Direction.Y+" Z: "+p.builder.Direction.Z + "  Cam Direction X: " + c.Direction.X
                + " Y: " + c.Direction.Y + " Z: " + c.Direction.Z, playerDebugPos[cnt], Color.Black);
            // Row order follows the dictionary's enumeration order, not any player number.
            cnt++;
        }
    }
}
}
