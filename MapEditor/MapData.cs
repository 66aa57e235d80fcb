/*
 * Holds the level being edited together with the live block world. The constructor builds the
 * ground, a plotter over cells of size 1 and the world. Picking walks the plotter's cells along a
 * ray and tests each one. Edits go straight to the world. setSavableBlocks copies the world's
 * blocks into editLevel so that it can be serialized. Drawing puts down the ground first and then
 * the blocks, lit with the cube colours from the ground's lightSettings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.dreamwagon.axe;
using TechCraftEngine;
using TechCraftEngine.WorldEngine;

namespace MapEditor
{
    public class MapData
    {
        public Level editLevel = new Level();
        private PlotCell3f plotter;
        public World blockWorld;
        public BoundingFrustum viewFrustum;
        public int frameCounter = 0;

        public MapData(TechCraftGame _game)
        {
            editLevel.GroundLevel = new GroundLevel(_game.GraphicsDevice);
            plotter = new PlotCell3f(0.0f, 0.0f, 0.0f, 1.0f, 1.0f, 1.0f);
            blockWorld = new World(_game);
            blockWorld.Initialize();
        }

        public void Update(GameTime gameTime)
        {
            
        }

        /// <summary>
        /// For each cell on the ray, up to limit cells: a solid cell is stored in nonAir, sets done
        /// and calls plotter.end(). An empty cell at y = −1, just below the lowest row, also counts
        /// as a hit, so aiming at the floor still selects a cell. Any other empty cell is stored in
        /// air, so air ends up as the last empty cell before the hit. With no hit, nonAir is left
        /// unchanged.
        /// </summary>
        public bool getNonAirBlock(Vec3f pos, Vec3f dir, int limit, Vec3i air, Vec3i nonAir)
        {
            bool done = false;
            plotter.plot(pos, dir, limit);
            while (plotter.next())
            {
                Vec3i result = plotter.get();
                BlockType block = getBlock(result.ToVector3());

                if (block != BlockType.Air)
                {
                    nonAir.Set(result);
                    done = true;
                    plotter.end();
                }
                else if (result.y == -1)
                {
                    if (getBlock(result.ToVector3()) == BlockType.Air)
                    {
                        nonAir.Set(result);
                        done = true;
                        plotter.end();
                    }
                }
                else
                {
                    air.Set(result);
                }
            }
            return done;
        }

        /// <summary>
        /// Every placed block is Grass. The coordinates come from Vec3i values, so the int casts
        /// drop nothing.
        /// </summary>
        public void placeBlock(Vector3 key)
        {
            blockWorld.AddBlock((int)key.X, (int)key.Y, (int)key.Z, BlockType.Grass);
        }

        public void removeBlock(Vector3 key)
        {
            blockWorld.RemoveBlock((int)key.X, (int)key.Y, (int)key.Z);
        }

        public bool hasBlock(Vector3 key)
        {
            return getBlock(key) != BlockType.Air;
        }

        public BlockType getBlock(Vector3 key)
        {
            return blockWorld.BlockAtPoint(key);
        }

        public void draw(GameTime gameTime, GraphicsDevice device, Matrix view, Matrix projection)
        {
            editLevel.GroundLevel.Draw(device, view, projection);
            // The cube fog and ambient colours come from the ground's light settings, so one
            // LightSettings drives both.
            blockWorld.Draw(gameTime, false, editLevel.GroundLevel.lightSettings.FogLightColorCubes, editLevel.GroundLevel.lightSettings.AmbientLightColorCubes);
        }

        public void setSavableBlocks()
        {
            editLevel.Blocks = blockWorld.getSavableBlocks();
        }
    }
}
