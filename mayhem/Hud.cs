/*
 * Holds fixed screen-space layout for the heads-up display and draws floating name tags over
 * players in the 3D scene. The static tables give pixel positions for hearts, the jetpack bar,
 * item slots, eight per-player score rows and the minimap. The minimap colour array and the player
 * position array line up by index. Init must run before drawTags, because drawTags draws through
 * the BasicEffect that Init creates. On each call, drawTags reads the player list and the
 * controlling player from the game instance.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using com.dreamwagon.axe;

namespace mayhem
{
    public class Hud
    {
        /// <summary>
        /// Serves as the x of both jetpackBarOrigin and jetpackBarOffset, which places both at the
        /// right end of a bar this many pixels wide.
        /// </summary>
        public const float fuelBarWidth = 240;

        /// <summary>
        /// Seven heart slots on y 70, spaced 30 pixels apart from x 80 to x 260.
        /// </summary>
        public static Vector2[] heartPositions = new Vector2[] {   new Vector2(80, 70), 
                                                                   new Vector2(110, 70), 
                                                                   new Vector2(140, 70),
                                                                   new Vector2(170, 70),
                                                                   new Vector2(200, 70),
                                                                   new Vector2(230, 70),
                                                                   new Vector2(260, 70)};

        public static Vector2 jetpackIconPos = new Vector2(420, 70);
        public static Vector2 jetpackBarPos = new Vector2(460.0f, 75.0f);
        public static Vector2 jetpackAltWarningPos = new Vector2(460.0f, 90.0f);
        public static string jetpackAltWarningStr = "Altitude Warning!";
        public static Vector2 jetpackBarOrigin = new Vector2(fuelBarWidth, 0);
        public static Vector2 jetpackBarOffset = new Vector2(fuelBarWidth, 0);

        /// <summary>
        /// Five item slots on y 70, spaced 40 pixels apart.
        /// </summary>
        public static Vector2[] itemIconPositions = new Vector2[] { new Vector2(860, 70), 
                                                                    new Vector2(900, 70), 
                                                                    new Vector2(940, 70),
                                                                    new Vector2(980, 70),
                                                                    new Vector2(1020, 70)};

        /// <summary>
        /// Per-player row backgrounds: 54-pixel squares starting 3 pixels up and left of the
        /// matching playerStatPositions entry. Index i in this array and the next three arrays
        /// refers to the same row.
        /// </summary>
        public static Rectangle[] playerStatBGRects = new Rectangle[] { new Rectangle(77, 117, 54, 54), 
                                                                        new Rectangle(77, 177, 54, 54), 
                                                                        new Rectangle(77, 237, 54, 54),
                                                                        new Rectangle(77, 297, 54, 54),
                                                                        new Rectangle(77, 357, 54, 54),
                                                                        new Rectangle(77, 417, 54, 54),
                                                                        new Rectangle(77, 577, 54, 54),
                                                                        new Rectangle(77, 637, 54, 54)};

        public static Vector2[] playerStatPositions = new Vector2[] {   new Vector2(80, 120), 
                                                                        new Vector2(80, 180), 
                                                                        new Vector2(80, 240),
                                                                        new Vector2(80, 300),
                                                                        new Vector2(80, 360),
                                                                        new Vector2(80, 420),
                                                                        new Vector2(80, 580),
                                                                        new Vector2(80, 640)};

        /// <summary>
        /// Frag icons sit level with the top of the row background and 55 pixels right of the stat
        /// position. The destruct icons in the next array sit 28 pixels lower.
        /// </summary>
        public static Vector2[] playerFragIconPositions = new Vector2[] {   new Vector2(135, 117), 
                                                                            new Vector2(135, 177), 
                                                                            new Vector2(135, 237),
                                                                            new Vector2(135, 297),
                                                                            new Vector2(135, 357),
                                                                            new Vector2(135, 417),
                                                                            new Vector2(135, 577),
                                                                            new Vector2(135, 637)};

        public static Vector2[] playerDestructIconPositions = new Vector2[] {   new Vector2(135, 145), 
                                                                                new Vector2(135, 205), 
                                                                                new Vector2(135, 265),
                                                                                new Vector2(135, 325),
                                                                                new Vector2(135, 385),
                                                                                new Vector2(135, 445),
                                                                                new Vector2(135, 605),
                                                                                new Vector2(135, 665)};

        public static Vector2 scoreOffset = new Vector2(30, -5);

        public static Vector2 miniMapPosition = new Vector2(1070, 570);
        /// <summary>
        /// Eight colours, one for each entry of miniMapPlayerPositions at the same index.
        /// </summary>
        public static Color[] miniMapColors = new Color[] { Color.White, Color.Green, Color.Blue, Color.Orange, Color.PaleTurquoise, Color.Purple, Color.Pink, Color.Yellow };
        public static Vector2[] miniMapPlayerPositions = new Vector2[] { Vector2.Zero, Vector2.Zero, 
                                                                         Vector2.Zero, Vector2.Zero, 
                                                                         Vector2.Zero, Vector2.Zero, 
                                                                         Vector2.Zero, Vector2.Zero };
        /// <summary>
        /// Sized to MAX_ENEMIES. Elements of a struct array start as Vector2.Zero.
        /// </summary>
        public static Vector2[] miniMapAlienPositions = new Vector2[Constants.MAX_ENEMIES];
        public static int miniMapIndex = 0;
        public static int miniMapAlienIndex = 0;

        /// <summary>
        /// Lifts each name tag 1.75 world units above the player's Position.
        /// </summary>
        public static Vector3 TAG_OFFSET = new Vector3(0, 1.75f, 0);

        public static BasicEffect basicEffect;


        public static void Init(GraphicsDevice device)
        {
            for (int i = 0; i > Constants.MAX_ENEMIES; i++)
            {
                miniMapAlienPositions[i] = Vector2.Zero;
            }

            // TextureEnabled lets the glyph texture show, and VertexColorEnabled applies the
            // colour SpriteBatch writes into each vertex, so DrawString output keeps its tint when
            // drawn through this effect.
            basicEffect = new BasicEffect(device)
            {
                TextureEnabled = true,
                VertexColorEnabled = true
            };
        }

        /// <summary>
        /// Draws each nearby player's gamertag as text placed in world space, by routing
        /// SpriteBatch through basicEffect instead of its usual screen-space projection.
        /// </summary>
        public static void drawTags(Matrix view, Matrix projection, Vector3 cameraPosition, Vector3 cameraForward)
{
    SpriteBatch spriteBatch = AvatarMayhemGame.getInstance().screenManager.SpriteBatch;
    foreach (Player p in AvatarMayhemGame.getInstance().psm.players.Values)
    {
        string pName = p.gamer.Gamertag;

        float dist = Vector3.Distance(AvatarMayhemGame.controllingPlayer.Position, p.Position);
        // The range excludes both ends. The controlling player is at distance 0, so its own tag is
        // skipped, and tags 50 or more units away are not drawn.
        if ((dist > 4) && ( dist < 50 ) )
        {
            Vector3 tagPosition = p.Position + TAG_OFFSET;
            // The constrained billboard places the tag at tagPosition and turns it about a fixed
            // axis toward the camera. This World matrix, with View and Projection, then maps
            // SpriteBatch's vertices into the scene.
            basicEffect.World = Matrix.CreateConstrainedBillboard(
                          tagPosition,                // Object Position
                          cameraPosition,                          // Camera Position
                          Vector3.Down,                  // Rotate around Y axis
                          cameraForward,       // Camera Front
                          p.HeadPosition);          // Object Front

            basicEffect.View = view;
            basicEffect.Projection = projection;
            
            // Half the text size becomes the draw origin, which centres the text on tagPosition.
            // For a string measuring 200 by 30 pixels, the origin is (100, 15).
            Vector2 textMeasure = Fonts.Orion24.MeasureString(pName) / 2;
            // Begin and End run once per tag because World differs for each player. DepthRead
            // tests against scene depth without writing it, so walls hide tags but tags do not
            // hide each other. CullNone keeps the quad visible whichever way its winding faces.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, DepthStencilState.DepthRead, RasterizerState.CullNone, basicEffect);
            // Scale 0.005 turns font pixels into world units, so the 200-pixel example ends up 1
            // unit wide.
            spriteBatch.DrawString(Fonts.Orion24, pName, Vector2.Zero, Color.White, 0, textMeasure, 0.005f, SpriteEffects.None, 0);
	        spriteBatch.End();
        }

        
    }
}

    }
}
