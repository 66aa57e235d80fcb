/*
 * Loads a cube model, a cube-map texture and a sky effect through the ContentManager. It draws the
 * cube around the camera using that effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    public class Skybox
    {
        Model skyBox;
        TextureCube skyBoxTexture;
        Effect skyBoxEffect;
        public float size = 50f;

        public Skybox(string texture, ContentManager Content)
        {
            skyBox = Content.Load<Model>("Skyboxes/cube");
            skyBoxTexture = Content.Load<TextureCube>(texture);
            skyBoxEffect = Content.Load<Effect>("Skyboxes/SkyboxEffect"); 
        }

        /// <summary>
        /// Each mesh part is switched to the sky effect and given World, View, Projection, the
        /// texture and the camera position. The effect must declare each of these parameters by
        /// name, or the lookup returns null.
        /// </summary>
        public void Draw(Matrix view, Matrix projection, Vector3 cameraPosition)
        {
            foreach (EffectPass pass in skyBoxEffect.CurrentTechnique.Passes)
            {
                foreach (ModelMesh mesh in skyBox.Meshes)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        meshPart.Effect = skyBoxEffect;
                        // The cube is scaled by size and centred on the camera, so it moves with
                        // the viewer and always stays 50 units out on each side by default.
                        meshPart.Effect.Parameters["World"].SetValue(Matrix.CreateScale(size) * Matrix.CreateTranslation(cameraPosition));
                        meshPart.Effect.Parameters["View"].SetValue(view);
                        meshPart.Effect.Parameters["Projection"].SetValue(projection);
                        meshPart.Effect.Parameters["SkyBoxTexture"].SetValue(skyBoxTexture);
                        meshPart.Effect.Parameters["CameraPosition"].SetValue(cameraPosition);
                    }

                    // Runs once for each pass of the sky effect, so every mesh is drawn once per
                    // pass.
                    mesh.Draw();
                }
            }
        }
    }
}
