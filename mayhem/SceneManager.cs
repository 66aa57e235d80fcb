/*
 * Loads the skyboxes and lighting for the chosen scene. Each scene gets a sky, a city skyline box
 * with size 40 and a fresh LightSettings. Morning keeps the default settings, while Stormy and
 * Night override fog, ambient, specular and second-light values. A scene with no matching branch
 * leaves the previous fields untouched.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MapEditor;

namespace mayhem
{
    public class SceneManager
    {
        public Skybox skybox;
        public Skybox skylinebox;
        public LightSettings lightSettings;

        public void LoadContent(ContentManager content, Scene scene)
        {
            // The checks are separate ifs, but each matches only one scene, so at most one branch
            // runs.
            if (scene == Scene.Morning)
            {
                // Load the custom skybox for this map
                skybox = new Skybox("Skyboxes/DawnSky", content);
                skylinebox = new Skybox("Skyboxes/CitySky", content);
                skylinebox.size = 40;

                //load the ligth and scene settings for this map
                lightSettings = new LightSettings();
            }
            if (scene == Scene.Stormy)
            {
                // Load the custom skybox for this map
                skybox = new Skybox("Skyboxes/StormySky", content);
                skylinebox = new Skybox("Skyboxes/StormyCitySky", content);
                skylinebox.size = 40;
                //load the ligth and scene settings for this map
                lightSettings = new LightSettings();
                // Both scenes that override lighting share the same LightDirection1 and differ
                // mainly in colours; the cube variants are Vector4s with alpha 1.
                lightSettings.FogColor = new Vector3(0.4f, 0.52f, 0.22f);
                lightSettings.AmbientLightColor = new Vector3(0.31f, 0.45f, 0.25f);
                lightSettings.SpecularColor0 = new Vector3(0.15f, 0.45f, 0.25f);
                lightSettings.LightDirection1 = new Vector3(-1, -0.3f, 1);
                lightSettings.SpecularColor1 = new Vector3(0.15f, 0.15f, 0.55f);
                lightSettings.FogLightColorCubes = new Vector4(0.31f, 0.45f, 0.25f, 1f);
                lightSettings.AmbientLightColorCubes = new Vector4(0.31f, 0.45f, 0.25f, 1);
            }
            if (scene == Scene.Night)
            {
                // Load the custom skybox for this map
                skybox = new Skybox("Skyboxes/NightSky", content);
                skylinebox = new Skybox("Skyboxes/NightCitySky", content);
                skylinebox.size = 40;
                //load the ligth and scene settings for this map
                lightSettings = new LightSettings();
                // Night uses a uniform dark grey for fog and ambient, with slightly brighter
                // ambient on the cubes.
                lightSettings.FogColor = new Vector3(0.1f, 0.1f, 0.1f);
                lightSettings.AmbientLightColor = new Vector3(0.1f, 0.1f, 0.1f);
                lightSettings.SpecularColor0 = new Vector3(0.15f, 0.15f, 0.55f);
                lightSettings.LightDirection1 = new Vector3(-1, -0.3f, 1);
                lightSettings.SpecularColor1 = new Vector3(0.15f, 0.15f, 0.55f);
                lightSettings.FogLightColorCubes = new Vector4(0.1f, 0.1f, 0.1f, 1f);
                lightSettings.AmbientLightColorCubes = new Vector4(0.2f, 0.2f, 0.2f, 1f);
            }
        }
    }
}
