/*
 * Converts textures to and from raw byte arrays at four bytes per pixel, and creates new textures
 * on the game's graphics device.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace mayhem
{
    class GraphicsHelper
    {

        public static byte[] TextureToByteArray(Texture2D texture)
        {
            // Four bytes per pixel, so a 16x16 texture gives a 1024-byte array.
            byte[] result = new byte[4 * texture.Width * texture.Height];

            texture.GetData<byte>(result);

            return result;
        }

        public static Texture2D TextureFromByteArray(byte[] textureData, int width, int height)
        {
            Texture2D newTexture = new Texture2D(AvatarMayhemGame.getInstance().GraphicsDevice, width, height);

            newTexture.SetData<byte>(textureData);

            return newTexture;
        }
    }
}
