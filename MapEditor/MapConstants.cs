/*
 * Holds shared numbers: six face indices from 0 to 5, of which FACE_COUNT sizes Face.sides; a
 * ground tile size of 16, which GroundLevel uses to space its tiles; and an upward ground normal
 * of length 8.
 */
using Microsoft.Xna.Framework;

namespace MapEditor
{
    public class MapConstants
    {
        public static int DIMENSIONS = 3;

        // constants for face of data cells
        public static int FACE_COUNT = 6;
        public static int FACE_FRONT = 0;
        public static int FACE_BACK = 1;
        public static int FACE_TOP = 2;
        public static int FACE_BOTTOM = 3;
        public static int FACE_LEFT = 4;
        public static int FACE_RIGHT = 5;
        public static Vector3 GROUND_NORMAL_TOP = new Vector3(0, 8, 0);
        public static int GROUND_TILE_SIZE = 16;


    }
}
