/*
 * Describes one cube kind: its id, its maximum health and its cell in the texture atlas grid.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    public class CubeTemplate
    {
        public int Id = 0;
        public int MaxHealth = 100;
        public Vector2 TextureCoord = new Vector2(0.0f, 0.0f);

        public CubeTemplate()
        {
        }

        public CubeTemplate(int id, Vector2 textureCoord)
        {
            Id = id;
            TextureCoord = textureCoord;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, then replaces the default health of 100.
        /// </summary>
        public CubeTemplate(int id, int maxHealth, Vector2 textureCoord)
            :this (id, textureCoord)
        {
            MaxHealth = maxHealth;
        }
    }
}
