/*
 * Builds one flat, textured ground tile as a quad of two triangles, centered on Position and 2 *
 * GROUND_TILE_SIZE wide in X and Z. Init reads the template's atlas cell to compute texture
 * coordinates and writes six vertices into an upward-facing Face. XML serialization keeps only
 * Position, so a deserialized tile has no Face until Init is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace MapEditor
{
    public class GroundTile
    {
        private Face face;
        [XmlIgnore]
        public Face Face
        {
            get { return face; }
            set { face = value; }
        }
        
        private Vector3 position;
        
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        [XmlIgnore]
        public GroundTileTemplate Template = new GroundTileTemplate();

        public GroundTile()
        {
        }
        
        public GroundTile(Vector3 Position)
        {
            this.Position = Position;
            Init();
        }

        public void Init()
        {
            // Each atlas cell is TILE_TX_ATLAS wide. Cell (2,1) maps u to [2·TILE_TX_ATLAS,
            // 3·TILE_TX_ATLAS] and v to [TILE_TX_ATLAS, 2·TILE_TX_ATLAS].
            float texRight = (Template.TextureCoord.X + 1) * GroundLevel.TILE_TX_ATLAS;
            float texLeft = Template.TextureCoord.X * GroundLevel.TILE_TX_ATLAS;
            float texTop = (Template.TextureCoord.Y + 1) * GroundLevel.TILE_TX_ATLAS;
            float texBottom = Template.TextureCoord.Y * GroundLevel.TILE_TX_ATLAS;

            Vector2 topBackRight = new Vector2(texRight, texBottom);
            Vector2 topBackLeft = new Vector2(texLeft, texBottom);
            Vector2 topFrontRight = new Vector2(texRight, texTop);
            Vector2 topFrontLeft = new Vector2(texLeft, texTop);
            
            // Corners sit at ±GROUND_TILE_SIZE in X and Z. Because the whole offset is scaled, the
            // lift above Position is 0.001 * GROUND_TILE_SIZE.
            Vector3 vT0 = Position + new Vector3(-1, 0.001f, -1) * MapConstants.GROUND_TILE_SIZE;
            Vector3 vT1 = Position + new Vector3(-1, 0.001f, 1) * MapConstants.GROUND_TILE_SIZE;
            Vector3 vT2 = Position + new Vector3(1, 0.001f, -1) * MapConstants.GROUND_TILE_SIZE;
            Vector3 vT3 = Position + new Vector3(1, 0.001f, 1) * MapConstants.GROUND_TILE_SIZE;

            Face = new Face(MapConstants.FACE_TOP, MapConstants.GROUND_NORMAL_TOP);
            // Forms the triangles (vT0, vT3, vT1) and (vT0, vT2, vT3). vT0 appears twice because
            // the corners are not indexed.
            Face.vertices[0] = new VertexPositionNormalTexture(vT0, MapConstants.GROUND_NORMAL_TOP, topFrontRight);
            Face.vertices[1] = new VertexPositionNormalTexture(vT3, MapConstants.GROUND_NORMAL_TOP, topBackLeft);
            Face.vertices[2] = new VertexPositionNormalTexture(vT1, MapConstants.GROUND_NORMAL_TOP, topBackRight);
            Face.vertices[3] = new VertexPositionNormalTexture(vT0, MapConstants.GROUND_NORMAL_TOP, topFrontRight);
            Face.vertices[4] = new VertexPositionNormalTexture(vT2, MapConstants.GROUND_NORMAL_TOP, topFrontLeft);
            Face.vertices[5] = new VertexPositionNormalTexture(vT3, MapConstants.GROUND_NORMAL_TOP, topBackLeft);
        }
    }
}
