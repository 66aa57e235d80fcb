/*
 * Builds the avatar animation table: the first slots hold the platform's built-in avatar animation
 * presets, and the later slots hold players for the custom keyframe animations stored on the game
 * singleton. Callers get one flat array in which the preset slots and the custom slots sit side by
 * side, so an animation is chosen by array index alone.
 */
using Microsoft.Xna.Framework.GamerServices;
using AvatarAnimationCore;

namespace mayhem
{
    public class AvatarUtil
    {
        /// <summary>
        /// Creates a list of animation Presets and custom avatar animations
        /// </summary>
        public static IAvatarAnimation[] CreateAnimationData()
        {
            // Twelve slots: four presets in 0–3, then eight custom animations in 4–11.
            IAvatarAnimation[] animations = new IAvatarAnimation[8 + 4];
            // Casts the loop counter to the preset enum, so slot i plays whichever preset has the
            // underlying value i (0 through 3).
            for (int i = 0; i < 4; ++i)
            {
                animations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }

            // Custom slots are offset by four from their source: animationData[0] goes to slot 4
            // and animationData[7] to slot 11. animationData must therefore hold at least eight
            // entries, or the indexing throws.
            AvatarAnimationCore.CustomAvatarAnimationData data0 = AvatarMayhemGame.getInstance().animationData[0];
            animations[4] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data0.Name, data0.Length, data0.Keyframes, data0.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data1 = AvatarMayhemGame.getInstance().animationData[1];
            animations[5] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data1.Name, data1.Length, data1.Keyframes, data1.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data2 = AvatarMayhemGame.getInstance().animationData[2];
            animations[6] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data2.Name, data2.Length, data2.Keyframes, data2.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data3 = AvatarMayhemGame.getInstance().animationData[3];
            animations[7] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data3.Name, data3.Length, data3.Keyframes, data3.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data4 = AvatarMayhemGame.getInstance().animationData[4];
            animations[8] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data4.Name, data4.Length, data4.Keyframes, data4.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data5 = AvatarMayhemGame.getInstance().animationData[5];
            animations[9] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data5.Name, data5.Length, data5.Keyframes, data5.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data6 = AvatarMayhemGame.getInstance().animationData[6];
            animations[10] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data6.Name, data6.Length, data6.Keyframes, data6.ExpressionKeyframes);

            AvatarAnimationCore.CustomAvatarAnimationData data7 = AvatarMayhemGame.getInstance().animationData[7];
            animations[11] = new AvatarAnimationCore.CustomAvatarAnimationPlayer(data7.Name, data7.Length, data7.Keyframes, data7.ExpressionKeyframes);

            // The caller receives a newly built array on each call, and every slot is filled.
            return animations;
        }
    }
}
