/*
 * Describes one side of a cell: which side it is (a MapConstants FACE_ index), its unit normal and
 * six vertices, which make two triangles listed without an index buffer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    public class Face
    {
        private MapData mapData;

        public const int NUM_TRIANGLES = 2;
        public const int NUM_VERTICES = 6;
        public int side;
        public Vector3 normal;
        public VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[NUM_VERTICES];
        public bool[] sides = new bool[MapConstants.FACE_COUNT];

        public Face()
        {

        }

        public Face(int side, Vector3 normal)
        {
            this.side = side;
            // The normal is copied and then scaled to length 1; for example, (0, 8, 0) becomes (0,
            // 1, 0).
            this.normal = new Vector3(normal.X, normal.Y, normal.Z);
            this.normal.Normalize();
        }
    }
}
