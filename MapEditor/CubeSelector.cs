/*
 * Holds the index of the chosen cube template and steps it forward or back, wrapping at either end
 * of CubeLibrary.CUBE_TEMPLATES, so 255 goes to 0 and 0 goes to 255.
 */
namespace MapEditor
{
    public class CubeSelector
    {
        public static int SELECTED = 0;

        public static void Next()
        {
                SELECTED = (SELECTED >= CubeLibrary.CUBE_TEMPLATES.Length - 1) ? 0 : SELECTED + 1;
        }

        public static void Previous()
        {
            SELECTED = (SELECTED > 0) ? SELECTED - 1 : CubeLibrary.CUBE_TEMPLATES.Length - 1;
        }
    }
}
