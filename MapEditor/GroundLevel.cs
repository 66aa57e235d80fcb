/*
 * Lays out a 16 by 16 grid of ground tiles, gathers each tile's six face vertices into one array,
 * uploads them to a dynamic vertex buffer and draws them with a lit, textured, fogged BasicEffect.
 * Init builds the tiles only once, guarded by IsInitialized. Later calls, such as from
 * setLightSettings, rebuild only the effect and the buffer. GROUND_TEXTURE must be assigned before
 * Init, because the effect reads it there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace MapEditor
{
    public class GroundLevel
    {
        public static Texture2D GROUND_TEXTURE;
        public static int TILE_WIDTH = 16;
        public static int TILE_DEPTH = 16;
        /// <summary>
        /// Here 16 × 16 = 256 is a count of tiles; the tile layout in Init also uses it as a
        /// length.
        /// </summary>
        public static float TOTAL_SIZE = TILE_WIDTH * TILE_DEPTH;

        /// <summary>
        /// The graphics objects are left out of the XML, so a level that has been read has no
        /// effect or buffer until Init runs.
        /// </summary>
        [XmlIgnore()]
        public DynamicVertexBuffer VertexBuffer;
        public static float TILE_TX_ATLAS = 1f;
        [XmlIgnore()]
        public BasicEffect Effect;
        public LightSettings lightSettings;
        [XmlIgnore()]
        public VertexPositionNormalTexture[] Vertices = new VertexPositionNormalTexture[TILE_WIDTH * TILE_DEPTH * Face.NUM_VERTICES];
        /// <summary>
        /// Tile i sits at column x = i / 16 and row z = i % 16, following the order Init fills them
        /// in.
        /// </summary>
        public GroundTile[] GroundTiles = new GroundTile[TILE_WIDTH * TILE_DEPTH];
        public int NUM_TRIANGLES = 0;
        public int NUM_VERTICES = 0;
        /// <summary>
        /// Saved with the level, so after a level is read Init keeps the loaded tiles instead of
        /// laying out new ones.
        /// </summary>
        public bool IsInitialized = false;

        /// <summary>
        /// Used by XmlSerializer when a level is read; it builds no graphics objects.
        /// </summary>
        public GroundLevel()
        {
        }

        public GroundLevel(GraphicsDevice gr)
        {
            lightSettings = new LightSettings();
            Init(gr);
        }

        public void setLightSettings(GraphicsDevice gr, LightSettings lightSettings)
        {
            this.lightSettings = lightSettings;
            Init(gr);
        }

        public void Init(GraphicsDevice gr)
        {
            // 2 triangles × 256 tiles = 512 triangles for the draw call.
            NUM_TRIANGLES = Face.NUM_TRIANGLES * TILE_WIDTH * TILE_DEPTH;

            // Set lighting defaults on the BasicEffect; the one of an earlier Init is released.
            if (Effect != null) Effect.Dispose();
            Effect = new BasicEffect(gr);
            Effect.World = Matrix.Identity;
            Effect.TextureEnabled = true;
            Effect.Texture = GROUND_TEXTURE;
            Effect.LightingEnabled = true;

            Effect.DirectionalLight0.DiffuseColor = lightSettings.DiffuseColor0;
            Effect.DirectionalLight0.Direction = lightSettings.LightDirection0;
            Effect.DirectionalLight0.SpecularColor = lightSettings.SpecularColor0;

            Effect.DirectionalLight1.DiffuseColor = lightSettings.DiffuseColor1;
            Effect.DirectionalLight1.Direction = lightSettings.LightDirection1;
            Effect.DirectionalLight1.SpecularColor = lightSettings.SpecularColor1;

            Effect.AmbientLightColor = lightSettings.AmbientLightColor;

            Effect.FogEnabled = lightSettings.FogEnabled;
            Effect.FogColor = lightSettings.FogColor;
            // The fog range is fixed at 90 to 170 and is not taken from lightSettings.
            Effect.FogStart = 90;
            Effect.FogEnd = 170;

            int vertexCount = 0;
            int x = 0;
            int z = 0;
            int i = 0;
            while (i < GroundTiles.Length)
            {
                if (!IsInitialized) 
                {
                    // Tiles are 2 × GROUND_TILE_SIZE = 32 apart. Column x is placed at 32x + 16 −
                    // 128, so x = 0 gives −112 and x = 1 gives −80; z works the same way.
                    Vector3 position = new Vector3((x * MapConstants.GROUND_TILE_SIZE * 2) + MapConstants.GROUND_TILE_SIZE - (TOTAL_SIZE / 2), 0, (z * MapConstants.GROUND_TILE_SIZE * 2) + MapConstants.GROUND_TILE_SIZE - (TOTAL_SIZE / 2));
                    GroundTiles[i] = new GroundTile(position);

                    z++;

                    // z runs through 0 to 15 first; when it wraps, the next column x starts.
                    if (z % TILE_WIDTH == 0)
                    {
                        x++;
                        z = 0;
                    }
                }

                // Every tile adds its six vertices, so the array ends up with 256 × 6 = 1536
                // filled vertices.
                for (int j = 0; j < Face.NUM_VERTICES; j++)
                {
                    Vertices[vertexCount] = GroundTiles[i].Face.vertices[j];
                    vertexCount++;
                }

                i++;
            }

            NUM_VERTICES = vertexCount;
            IsInitialized = true;
            // A new buffer is created on every Init, sized to the full vertex array; the old one is released.
            if (VertexBuffer != null) VertexBuffer.Dispose();
            VertexBuffer = new DynamicVertexBuffer(gr, VertexPositionNormalTexture.VertexDeclaration, Vertices.Length, BufferUsage.WriteOnly);
            VertexBuffer.SetData<VertexPositionNormalTexture>(Vertices, 0, NUM_VERTICES);
        }

        public void Draw(GraphicsDevice gr, Matrix view, Matrix projection)
        {
            Effect.View = view;
            Effect.Projection = projection;

            // BasicEffect has one pass, so applying it and then drawing once covers it.
            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Apply();
            }

            gr.SetVertexBuffer(VertexBuffer);
            gr.DrawPrimitives(PrimitiveType.TriangleList, 0, NUM_TRIANGLES);
        }
    }
}
