/*
 * Holds a map and a camera plus fields for a hit. found reports a hit when faceIndex is not −1,
 * its starting value. Block returns the map's block type at blockIndex.
 */
using com.dreamwagon.axe;
using Microsoft.Xna.Framework;
using TechCraftEngine.WorldEngine;

namespace MapEditor
{
    public class Raytracer
    {
        public Camera3 camera;
        public MapData map;
        public int limit = 1024;

        public Vector3 blockIndex = new Vector3();
        public Vec3i previousIndex = new Vec3i();
        public Vec3f outV = new Vec3f();
        public Vec3f intersection = new Vec3f();
        public Vec3f intersectionFront = new Vec3f();
        public int faceIndex = -1;

        public Raytracer(MapData map, Camera3 camera)
        {
            this.map = map;
            this.camera = camera;
        }

        public bool found()
        {
            return faceIndex != -1;
        }

        public BlockType Block()
        {
            return map.getBlock(blockIndex);
        }


    }
}
