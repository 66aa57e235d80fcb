/*
 * Handles block picking and the block-choice HUD for building. UpdatePicker casts a ray from the
 * camera through getNonAirBlock2 and stores the hit cell in blockSelected and the last air cell
 * before it in blockPrevious. It then sets blockInBounds, blockCollidesWithPlayer and drawColor
 * from those cells. Draw reads whatever UpdatePicker last stored to outline both cells, and draws
 * a five-slot HUD from selectedBlock, which nextBlock and prevBlock cycle. In debug mode it also
 * outlines collision boxes.
 */
using System;
using com.dreamwagon.axe;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TechCraftEngine.WorldEngine;

namespace mayhem
{
    public class Builder
    {
        #region Builder State
        public BasicEffect basicEffect;
        /// <summary>
        /// Cell walker used only by getNonAirBlock; getNonAirBlock2 steps its own point instead.
        /// </summary>
        PlotVector3 plotter = new PlotVector3(0, 0, 0, 1, 1, 1);
        public float pitch = MathHelper.ToRadians(-36);
        public Vector3 Direction = new Vector3();
        /// <summary>
        /// Result of the last cast. Draw outlines cells only when this and blockInBounds are both
        /// true.
        /// </summary>
        bool blockFound = false;
        public Vector3 blockSelected = new Vector3();
        /// <summary>
        /// The last air cell the cast recorded before it stopped; the bounds and player-collision
        /// tests in UpdatePicker run on this cell.
        /// </summary>
        public Vector3 blockPrevious = new Vector3();

        /// <summary>
        /// One box reused for both outlines in Draw; each Set call overwrites it.
        /// </summary>
        Bound3f bounds = new Bound3f();

        public Color drawColor = Color.White;
        public bool blockInBounds = false;
        public bool blockCollidesWithPlayer = false;
        #endregion

        #region Block Selector
        /// <summary>
        /// Kept between MIN_SELECTED and MAX_SELECTED (1 to 32). Draw shows atlas tile
        /// selectedBlock - 1 in the top HUD slot and the next four tiles below it.
        /// </summary>
        public int selectedBlock = 4;
        public float BLOCK_HUD_MAX = 120f;
        public float blockHUDOffset = 0f;
        public Color cursorColor = Color.PaleTurquoise;
        /// <summary>
        /// Swings between 0 and 255 and is reset in Draw each time it completes, so the cursor
        /// alpha keeps pulsing.
        /// </summary>
        public Tween cursorTween = new Tween(0f, 255f, 1.2f, new Function(Function.PingPong));

        /// <summary>
        /// Cursor square drawn around the first HUD slot at (1085, 120): it starts 3 pixels further
        /// out and is 70 wide against 64-pixel tiles.
        /// </summary>
        public Rectangle blockSelectedSource = new Rectangle(1082, 117, 70, 70);
        public Vector2[] blockHudPositions = new Vector2[]
            {
                new Vector2(1085, 120),new Vector2(1085, 200),new Vector2(1085, 280),new Vector2(1085, 360), new Vector2(1085, 440)  
            };
        /// <summary>
        /// X and Y are rewritten on every Draw from selectedBlock; only the 64 by 64 size is fixed
        /// here.
        /// </summary>
        public Rectangle[] blockHudSources = new Rectangle[]
            {
                new Rectangle(0, 0, 64, 64),new Rectangle(0, 0, 64, 64),new Rectangle(0, 0, 64, 64),new Rectangle(0, 0, 64, 64), new Rectangle(0, 0, 64, 64)  
            };

        public static int MIN_SELECTED = 1;
        public static int MAX_SELECTED = 32;
        #endregion

        

        /// <summary>
        /// Added to the camera position so the ray starts one unit higher in Y.
        /// </summary>
        public static Vector3 builderOffset = new Vector3(0, 1, 0);

        Vector3 OriginalTarget = new Vector3(0, 0, -1);
        /// <summary>
        /// Scratch vectors kept as fields and reused by each cast, so their values persist between
        /// calls.
        /// </summary>
        Vector3 v2 = new Vector3();
        Vector3 plotterPoint = new Vector3();
        Vector3 v = new Vector3();

        

        public Builder(GraphicsDevice gr)
        {
            this.basicEffect = new BasicEffect(gr);
        }

        public void Draw(GameTime gameTime, GraphicsDevice gr, Matrix view, Matrix projection)
        {
            cursorTween.Update(gameTime);
            if(cursorTween.IsComplete())
            {
                // Resetting on completion restarts the tween, which makes the pulse loop.
                cursorTween.Reset();
            }
            cursorColor.A = (byte)cursorTween.Value;
            basicEffect.View = view;
            basicEffect.World = Matrix.Identity;
            basicEffect.VertexColorEnabled = true;
            basicEffect.Projection = projection;

            if (blockFound && blockInBounds)
            {
                // Unit cube at the selected cell's integer corner, expanded by 0.05; the previous
                // cell's cube below is expanded by -0.05, so the two outlines differ in size.
                bounds.Set(blockSelected.X, blockSelected.Y, blockSelected.X + 1, blockSelected.Y + 1, blockSelected.Z, blockSelected.Z + 1);
                bounds.expand(0.05f, 0.05f, 0.05f);
                com.dreamwagon.axe.GraphicsHelper.drawBound(gr, bounds, basicEffect, drawColor);

                bounds.Set(blockPrevious.X, blockPrevious.Y, blockPrevious.X + 1, blockPrevious.Y + 1, blockPrevious.Z, blockPrevious.Z + 1);
                bounds.expand(-0.05f, -0.05f, -0.05f);
                com.dreamwagon.axe.GraphicsHelper.drawBound(gr, bounds, basicEffect, drawColor);
            }

            //Draw Block Selection HUD
            SpriteBatch sb = AvatarMayhemGame.getInstance().spriteBatch;
            sb.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            sb.Draw(AssetLibrary.Square, blockSelectedSource, cursorColor);
            for (int i = 0; i < blockHudPositions.Length; i++)
            {
                // Tiles sit 8 to a row, 64 pixels each. With selectedBlock 4, slot 0 uses tile 3
                // at (192, 0). With selectedBlock 8, slot 1 uses tile 8, which wraps to (0, 64).
                blockHudSources[i].X = ((selectedBlock - 1 + i) % 8) * 64;
                blockHudSources[i].Y = ((selectedBlock - 1 + i) / 8) * 64;
                sb.Draw(World._textureAtlas, blockHudPositions[i], blockHudSources[i], Color.White);
            }
            sb.End();

            if(AvatarMayhemGame.DEBUG_MODE)
            {
                // Debug only: outlines the controlling player's collision box, plus every alien
                // ship's box in CityDefense games.
                com.dreamwagon.axe.GraphicsHelper.drawBound(gr, AvatarMayhemGame.controllingPlayer.collisionBox, basicEffect, Color.White);
                if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense)
                {
                    foreach (AlienShip ship in AlienManager.ships)
                    {
                        com.dreamwagon.axe.GraphicsHelper.drawBound(gr, ship.collisionBox, basicEffect, Color.White);
                    }
                }

            }
        }

        public void UpdatePicker(MapEditor.MapData data, Player player, AutoAdjustingCamera camera)
        {
            // Casts along -Direction from the camera raised by builderOffset, for up to 128 units
            // in getNonAirBlock2.
            Direction = camera.Direction;
            Direction.Normalize();
            blockFound = getNonAirBlock2(data, camera.Position + Builder.builderOffset, -Direction, 128, ref blockPrevious, ref blockSelected);
            // The truncated coordinates must lie in [0, WORLD_BUILD_MAX_XZ) on X and Z and in [0,
            // WORLD_BUILD_MAX_Y) on Y. This test runs even when nothing was hit. When the cell is
            // out of bounds, drawColor and blockCollidesWithPlayer keep their old values.
            if (((int)(blockPrevious.X) >= 0) && ((int)(blockPrevious.Y) >= 0) && ((int)(blockPrevious.Z) >= 0) &&
                ((int)(blockPrevious.X) < Constants.WORLD_BUILD_MAX_XZ) && ((int)(blockPrevious.Y) < Constants.WORLD_BUILD_MAX_Y) && ((int)(blockPrevious.Z) < Constants.WORLD_BUILD_MAX_XZ))
            {
                blockInBounds = true;
                // && binds tighter than ||, so the cell collides if it matches the player's
                // Position cell or the player's HeadPosition cell.
                if (((int)(blockPrevious.X) == (int)(player.Position.X)) && ((int)(blockPrevious.Y) == (int)(player.Position.Y)) &&
                    ((int)(blockPrevious.Z) == (int)(player.Position.Z)) || ((int)(blockPrevious.X) == (int)(player.HeadPosition.X)) 
                    && ((int)(blockPrevious.Y) == (int)(player.HeadPosition.Y)) && ((int)(blockPrevious.Z) == (int)(player.HeadPosition.Z)))
                {
                    drawColor = Color.Red;
                    blockCollidesWithPlayer = true;
                }
                else
                {
                    drawColor = Color.White;
                    blockCollidesWithPlayer = false;
                }
            }
            else
            {
                blockInBounds = false;
            }
        }

        public void nextBlock()
        {
            selectedBlock++;
            // Wraps around: from 32, nextBlock gives 1.
            if (selectedBlock > MAX_SELECTED)
            {
                selectedBlock = MIN_SELECTED;
            }
        }
        public void prevBlock()
        {
            selectedBlock--;
            // Wraps around: from 1, prevBlock gives 32.
            if (selectedBlock < MIN_SELECTED)
            {
                selectedBlock = MAX_SELECTED;
            }
        }

        /// <summary>
        /// Has the same contract as getNonAirBlock2 but takes its cells from plotter.plot and
        /// plotter.next. Each air cell overwrites air, and the first non-air cell is written to
        /// nonAir and ends the plotter. The local v here hides the field of the same name.
        /// </summary>
        public bool getNonAirBlock(MapEditor.MapData data, Vector3 pos, Vector3 dir, int limit, ref Vector3 air, ref Vector3 nonAir)
        {
            BlockType b;
            bool foundSomething = false;
            plotter.plot(pos, dir, limit);
            while (plotter.next())
            {
                Vector3 v = plotter.get();
                b = data.getBlock(v);

                if (b != BlockType.Air)
                {
                    PlotVector3.Set(ref nonAir, v);
                    foundSomething = true;
                    plotter.end();
                    
                }
                else
                {
                    // v2 is a copy of v, which was just read as Air, so a cell at Y -1 always
                    // counts as a hit and stops the cast.
                    if (v.Y == -1)
                    {
                        PlotVector3.Set(ref v2, v);

                        if (data.getBlock(v2) == BlockType.Air)
                        {
                            PlotVector3.Set(ref nonAir, v);
                            foundSomething = true;
                            plotter.end();
                        }
                    }
                    else
                    {

                        PlotVector3.Set(ref air, v);
                    }
                }
            }

            return foundSomething;

        }

        /// <summary>
        /// Steps a point by a hundredth of dir and truncates it to a cell, so the cells the ray
        /// crosses are visited in turn. cnt rises by 0.01 per step, the distance walked, so limit 128
        /// allows about 12800 steps. The stop test runs before the move, so one extra step is taken.
        /// </summary>
        public bool getNonAirBlock2(MapEditor.MapData data, Vector3 pos, Vector3 dir, int limit, ref Vector3 air, ref Vector3 nonAir)
        {
            // The plotterPoint field starts at the ray origin and is then advanced in place.
            plotterPoint.X = pos.X;
            plotterPoint.Y = pos.Y;
            plotterPoint.Z = pos.Z;

            bool cont = true;
            bool foundSomething = false;

            float cnt = 0f;
            while (cont)
            {
                cnt += .01f;
                if (cnt > limit)
                {
                    cont = false;
                }
                plotterPoint += dir * .01f;

                // Casting truncates toward zero: 3.7 becomes 3, and -0.5 becomes 0, not -1. Y
                // therefore reads -1 only once plotterPoint.Y has reached -1.
                v.X = (int)plotterPoint.X;
                v.Y = (int)plotterPoint.Y;
                v.Z = (int)plotterPoint.Z;

                BlockType b = data.getBlock(v);

                // Air cells keep overwriting air. Because steps are 0.01 long, the same cell is
                // usually written many times before the hit.
                if (b != BlockType.Air)
                {
                    PlotVector3.Set(ref nonAir, v);
                    foundSomething = true;
                    cont = false;
                   
                }
                else
                {
                    // v2 copies v, which is already known to be Air, so the first cell at Y -1
                    // ends the cast as a hit.
                    if (v.Y == -1)
                    {
                        PlotVector3.Set(ref v2, v);

                        if (data.getBlock(v2) == BlockType.Air)
                        {
                            PlotVector3.Set(ref nonAir, v);
                            foundSomething = true;
                            cont = false;                         
                        }
                    }
                    else
                    {

                        PlotVector3.Set(ref air, v);
                    }
                }

            }

            // False means the distance limit ran out without a hit; air then holds the last air
            // cell reached.
            return foundSomething;
        }
    }
}
