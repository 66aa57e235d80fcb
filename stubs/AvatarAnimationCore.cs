// Stand-in for the AvatarAnimationCore library: custom avatar animations loaded as content and a
// player that plays their keyframes into the avatar's bone transforms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarAnimationCore
{
    /// <summary>The transform of one bone from a point in the animation on.</summary>
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    /// <summary>A facial expression from a point in the animation on.</summary>
    public class ExpressionKeyframe
    {
        public TimeSpan Time;
        public int Expression;
    }

    public class CustomAvatarAnimationData
    {
        public string Name;
        public TimeSpan Length;
        public List<Keyframe> Keyframes = new List<Keyframe>();
        public List<ExpressionKeyframe> ExpressionKeyframes = new List<ExpressionKeyframe>();
    }

    /// <summary>
    /// Reads: name (string), length (ticks, long), keyframe count (int) and per keyframe bone (int),
    /// time (ticks, long) and 16 floats, then expression keyframe count (int) and per one time
    /// (ticks, long) and expression (int).
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();
            data.Name = input.ReadString();
            data.Length = TimeSpan.FromTicks(input.ReadInt64());
            for (int i = input.ReadInt32(); i > 0; i--)
                data.Keyframes.Add(new Keyframe { Bone = input.ReadInt32(), Time = TimeSpan.FromTicks(input.ReadInt64()), Transform = input.ReadMatrix() });
            for (int i = input.ReadInt32(); i > 0; i--)
                data.ExpressionKeyframes.Add(new ExpressionKeyframe { Time = TimeSpan.FromTicks(input.ReadInt64()), Expression = input.ReadInt32() });
            return data;
        }
    }

    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        private readonly List<Keyframe> keyframes;
        private readonly Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
        private TimeSpan position;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes, List<ExpressionKeyframe> expressionKeyframes)
        {
            Name = name;
            Length = length;
            this.keyframes = keyframes;
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
            CurrentPosition = TimeSpan.Zero;
        }

        public string Name { get; private set; }
        public TimeSpan Length { get; private set; }
        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        /// <summary>Setting the position applies every keyframe up to it; bones without one keep the bind pose.</summary>
        public TimeSpan CurrentPosition
        {
            get { return position; }
            set
            {
                position = value;
                for (int i = 0; i < bones.Length; i++) bones[i] = Matrix.Identity;
                foreach (Keyframe k in keyframes)
                    if (k.Time <= position && k.Bone >= 0 && k.Bone < bones.Length) bones[k.Bone] = k.Transform;
            }
        }

        /// <summary>Loops by Length, or stops at Length.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan next = position + elapsedAnimationTime;
            if (next >= Length) next = loop && Length > TimeSpan.Zero ? TimeSpan.FromTicks(next.Ticks % Length.Ticks) : Length;
            CurrentPosition = next;
        }
    }
}
