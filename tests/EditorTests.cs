/*
 * Checks the map editor's data against the one running game: placing and removing blocks, the ray
 * picker on blocks and on the ground below the world, saving a level as XML and loading it back,
 * and the cube selector's wrap. The "game" collection gives every class in it the one shared game
 * and keeps them from running at once. xUnit makes a new instance for each test, so each test gets
 * its own MapData built from that game.
 */
using System;
using System.IO;
using com.dreamwagon.axe;
using MapEditor;
using Microsoft.Xna.Framework;
using TechCraftEngine.WorldEngine;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class EditorTests
    {
        private readonly MapData data = new MapData(GameDriver.Game);

        [Fact]
        public void PlacingAndRemovingABlockChangesTheWorldAndItsCount()
        {
            data.placeBlock(new Vector3(3, 0, 4));
            // The block is placed by its integer corner (3, 0, 4) and read at that cell's centre
            // (3.5, 0.5, 4.5), and the test expects Grass for a block placed with no type given.
            Assert.Equal(BlockType.Grass, data.getBlock(new Vector3(3.5f, 0.5f, 4.5f)));
            // A count of exactly 1 holds only because each test's MapData starts with no blocks.
            Assert.Equal(1, data.blockWorld.getTotalBlocks());

            data.removeBlock(new Vector3(3, 0, 4));
            Assert.False(data.hasBlock(new Vector3(3, 0, 4)));
            Assert.Equal(0, data.blockWorld.getTotalBlocks());
        }

        [Fact]
        public void ThePickerFindsThePlacedBlockAndTheAirCellBeforeIt()
        {
            data.placeBlock(new Vector3(10, 5, 2));
            Vec3f eye = new Vec3f(), forward = new Vec3f();
            eye.Set(10.5f, 5.5f, 20.5f);
            forward.Set(0, 0, -1);
            Vec3i air = new Vec3i(), hit = new Vec3i();

            // The eye is at z 20.5 looking down -Z with a reach of 150, so the ray crosses empty
            // cells until z 2; hit is that block and air is the last empty cell, z 3, beside its
            // +Z face.
            Assert.True(data.getNonAirBlock(eye, forward, 150, air, hit));
            Assert.Equal(new Vector3(10, 5, 2), hit.ToVector3());
            Assert.Equal(new Vector3(10, 5, 3), air.ToVector3());
        }

        [Fact]
        public void ThePickerStopsOnTheGroundBelowTheWorld()
        {
            Vec3f eye = new Vec3f(), down = new Vec3f();
            eye.Set(40.5f, 3.5f, 40.5f);
            down.Set(0, -1, 0);
            Vec3i air = new Vec3i(), hit = new Vec3i();

            Assert.True(data.getNonAirBlock(eye, down, 150, air, hit));
            // With no block under the eye, the picker stops on the ground row at y -1 and reports
            // the cell above it, y 0, as air.
            Assert.Equal(new Vector3(40, -1, 40), hit.ToVector3());
            Assert.Equal(new Vector3(40, 0, 40), air.ToVector3());
        }

        [Fact]
        public void ASavedLevelLoadsBackWithItsBlocks()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            string temp = Directory.CreateTempSubdirectory().FullName;
            // HOME is pointed at a fresh temporary directory, so the save lands at
            // temp/Documents/level1.xml and not in the real home. The finally block puts it back
            // for the tests that follow.
            Environment.SetEnvironmentVariable("HOME", temp);
            try
            {
                data.placeBlock(new Vector3(1, 2, 3));
                data.placeBlock(new Vector3(1, 3, 3));
                // The two placed blocks are copied into editLevel here, and the round trip below
                // expects both of them.
                data.setSavableBlocks();
                SerializationHelper.SerializeToXML(data.editLevel);

                Assert.True(File.Exists(Path.Combine(temp, "Documents", "level1.xml")));
                Level level = SerializationHelper.DeserializeFromXML();
                Assert.Equal(2, level.Blocks.Count);
                Assert.Contains(level.Blocks, b => b.X == 1 && b.Y == 3 && b.Z == 3 && b.Type == BlockType.Grass);
                Assert.Equal(data.editLevel.GroundLevel.GroundTiles.Length, level.GroundLevel.GroundTiles.Length);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void TheCubeSelectorWrapsAtBothEnds()
        {
            // The asserts imply 16 templates to a row of the texture: index 16 gives (0, 1) and
            // index 255 gives (15, 15), that is column index % 16 and row index / 16.
            CubeLibrary.LoadCubeAssets(null, null);
            Assert.Equal(new Vector2(0, 1), CubeLibrary.CUBE_TEMPLATES[16].TextureCoord);
            Assert.Equal(new Vector2(15, 15), CubeLibrary.CUBE_TEMPLATES[255].TextureCoord);
            // SELECTED is static and shared, so it is set to 0 first. Previous then wraps to the
            // last index and Next wraps back to 0.
            CubeSelector.SELECTED = 0;
            CubeSelector.Previous();
            Assert.Equal(CubeLibrary.CUBE_TEMPLATES.Length - 1, CubeSelector.SELECTED);
            CubeSelector.Next();
            Assert.Equal(0, CubeSelector.SELECTED);
        }
    }
}
