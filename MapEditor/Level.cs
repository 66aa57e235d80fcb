/*
 * Holds what a level XML file contains: a name, the saved blocks, the ground level and a skybox
 * template id, which defaults to 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;

namespace MapEditor
{
    public class Level
    {
        public string Name;
        public List<BlockSavable> Blocks;
        public GroundLevel GroundLevel;
        public int skyboxTemplateId = 0;
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build a Level when it reads one.
        /// </summary>
        public Level()
        {
        }

        public Level(List<BlockSavable> blocks)
        {
            Blocks = blocks;
        }
    }
}
