/*
 * Holds lighting values. The first group sets the ground BasicEffect's two directional lights
 * (diffuse, direction, specular), its ambient light and its fog. The two Vector4 values at the end
 * go instead to the block world's draw call in MapData, as the fog and ambient colours for cubes.
 */
using Microsoft.Xna.Framework;

namespace MapEditor
{
    public class LightSettings
    {
        public Vector3 DiffuseColor0 = new Vector3(1f, 0.5f, 0.05f);
        public Vector3 LightDirection0 = new Vector3(0, -0.3f, -1);
        public Vector3 SpecularColor0 = new Vector3(1, 1, 0.5f);
        public Vector3 DiffuseColor1 = new Vector3(1f, 0.5f, 0.4f);
        public Vector3 LightDirection1 = Vector3.Down;
        public Vector3 SpecularColor1 = new Vector3(1, 0, 0.5f);
        public Vector3 AmbientLightColor = new Vector3(0.7f, 0.7f, 0.7f);
        public bool FogEnabled = true;
        public Vector3 FogColor = Color.CornflowerBlue.ToVector3();

        public Vector4 FogLightColorCubes = Color.SkyBlue.ToVector4();
        public Vector4 AmbientLightColorCubes = Color.White.ToVector4();
    }
}
