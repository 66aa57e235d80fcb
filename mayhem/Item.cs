/*
 * Base for items held by an avatar. Draw builds a local transform from Scale, DefaultRotation and
 * Offset. It then places every mesh of the model by multiplying that transform with the player's
 * world-space matrix for the bound bone, so the item follows the bone as it animates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace mayhem
{
    public class Item
    {
        /// <summary>
        /// The held items in PlayerEquipState's order, so an equip state indexes its item's icon.
        /// </summary>
        public enum ItemType { Hammer, Rock, Bottle, Bomb, Energy }

        public float Scale;
        public Matrix WorldRotation = Matrix.Identity;
        public Matrix World = Matrix.Identity;
        /// <summary>
        /// Recomputed at the start of every Draw, so its value between frames is whatever the last
        /// Draw left.
        /// </summary>
        public Matrix WorldOffset;
        public Vector3 Position;
        public Vector3 Offset;
        public Vector3 DefaultRotation;

        public Model model;
        public AvatarBone BoneBinding;

        public Item()
        {

        }

        public virtual void Draw(GameTime gameTime, Player player, Matrix view, Matrix projection)
        {
            // With XNA's row-vector order, the model is scaled first, then rotated about X, Y and
            // Z in that order, then translated. All of this happens in the bone's local space.
            WorldOffset = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(DefaultRotation.X) * Matrix.CreateRotationY(DefaultRotation.Y) *
                               Matrix.CreateRotationZ(DefaultRotation.Z) * Matrix.CreateTranslation(Offset.X, Offset.Y, Offset.Z);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Each effect is cast to BasicEffect. A mesh using any other effect type makes
                // this loop throw InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // The enum value of BoneBinding is used directly as an index into the player's
                    // bone matrices.
                    effect.World = WorldOffset * player.bonesWorldSpace[(int)BoneBinding];
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
        }
    }
}
