// Stand-in for the Xbox platform services of XNA's Microsoft.Xna.Framework.GamerServices, which
// MonoGame lacks: one offline profile signed in on pad One, a store that cannot sell (the game stays
// in trial), and an avatar renderer that draws a plain box where an avatar stands.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>Always true here: nothing can buy the game. Only a test may change it.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Never set in this stub, so it is always false. In XNA it is true while a Guide screen is
        /// showing.
        /// </summary>
        public static bool IsVisible { get; private set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
            // Only writes a console line. XNA opens the Marketplace screen for that player.
            Console.WriteLine("Marketplace offer asked for by " + player + "; there is no marketplace here.");
        }
    }

    /// <summary>Runs a Begin call at once, on the calling thread.</summary>
    internal class CompletedResult : IAsyncResult
    {
        public CompletedResult(object state) { AsyncState = state; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        /// <summary>
        /// The callback runs before Begin returns, on the caller's thread. In XNA the operation
        /// finishes later.
        /// </summary>
        public static IAsyncResult Run(AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(state);
            if (callback != null) callback(result);
            return result;
        }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
        public object Tag { get; set; }
        /// <summary>LIVE Gold membership; the offline profile has none, only a test may grant it.</summary>
        internal bool IsGold { get; set; }
        internal bool CanPurchase { get; set; }

        protected Gamer(string gamertag) { Gamertag = gamertag; }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Run(callback, asyncState);
        }

        /// <summary>
        /// A blank profile whatever the result, unlike XNA, which returns this gamer's own profile.
        /// </summary>
        public GamerProfile EndGetProfile(IAsyncResult result) { return new GamerProfile(); }

        public override string ToString() { return Gamertag; }
    }

    public sealed class GamerProfile : IDisposable
    {
        /// <summary>A blank placeholder picture.</summary>
        public Stream GetGamerPicture()
        {
            // Every profile reads the same file. File.OpenRead throws if it is absent.
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Content", "GamerPicture.png"));
        }

        public void Dispose() { }
    }

    public sealed class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static readonly List<SignedInGamer> Profiles = new List<SignedInGamer>();

        public PlayerIndex PlayerIndex { get; private set; }

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag) { PlayerIndex = playerIndex; }

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            Profiles.Add(gamer);
            if (SignedIn != null) SignedIn(null, new SignedInEventArgs(gamer));
        }

        internal static void RaiseSignedOut(SignedInGamer gamer)
        {
            Profiles.Remove(gamer);
            if (SignedOut != null) SignedOut(null, new SignedOutEventArgs(gamer));
        }

        internal static SignedInGamer At(PlayerIndex index) { return Profiles.Find(g => g.PlayerIndex == index); }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Signs in one local offline profile on pad One at the first update. Its gamertag comes from
    /// the GAMERTAG environment variable, by default the OS user name.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        internal static Game CurrentGame;
        private bool signedIn;

        public GamerServicesComponent(Game game) : base(game) { CurrentGame = game; }

        public override void Update(GameTime gameTime)
        {
            // Signs in only once, on the first Update. XNA's component does not sign anyone in by
            // itself.
            if (signedIn) return;
            signedIn = true;
            string gamertag = Environment.GetEnvironmentVariable("GAMERTAG");
            SignedInGamer.RaiseSignedIn(new SignedInGamer(string.IsNullOrEmpty(gamertag) ? Environment.UserName : gamertag, PlayerIndex.One));
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        public GamerCollection(IList<T> list) : base(list) { }
    }

    /// <summary>An avatar's appearance, kept as its description bytes.</summary>
    public class AvatarDescription
    {
        public const int Length = 1021;
        private static readonly Random random = new Random();

        public AvatarDescription(byte[] data) { Description = data; }

        public byte[] Description { get; private set; }

        /// <summary>
        /// Checks only the length, while XNA checks that the description is a valid avatar.
        /// </summary>
        public bool IsValid { get { return Description != null && Description.Length == Length; } }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[Length];
            lock (random) random.NextBytes(data);
            return new AvatarDescription(data);
        }

        /// <summary>The gamer's avatar is made from the gamertag, so it is the same every time.</summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            return CompletedResult.Run(callback, gamer);
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            byte[] data = new byte[Length];
            new Random(((Gamer)result.AsyncState).Gamertag.Aggregate(17, (hash, c) => hash * 31 + c)).NextBytes(data);
            return new AvatarDescription(data);
        }
    }

    public enum AvatarRendererState { Ready = 1 }

    public enum AvatarBone
    {
        Neck = 14,
        SpecialLeft = 42,
        PropRight = 48,
        SpecialRight = 49,
        FingertipRight = 66,
    }

    public enum AvatarAnimationPreset { Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7 }

    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        TimeSpan CurrentPosition { get; set; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    /// <summary>A built-in stand animation: the bones keep the bind pose for its length.</summary>
    public class AvatarAnimation : IAvatarAnimation, IDisposable
    {
        private TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // The length is made up from the preset: Stand5 gives 2 + 5 % 4 = 3 seconds.
            Length = TimeSpan.FromSeconds(2 + (int)animationPreset % 4);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return AvatarRenderer.IdentityBones; } }
        public TimeSpan Length { get; private set; }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set { position = value; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            position += elapsedAnimationTime;
            if (position >= Length) position = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
        }

        public void Dispose() { }
    }

    /// <summary>Draws a plain box where the avatar stands, tinted from its description.</summary>
    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;
        internal static readonly ReadOnlyCollection<Matrix> IdentityBones = new ReadOnlyCollection<Matrix>(Fill(i => Matrix.Identity));
        private static readonly ReadOnlyCollection<Matrix> bindPose = new ReadOnlyCollection<Matrix>(Fill(BonePlace));
        private static readonly ReadOnlyCollection<int> parentBones = new ReadOnlyCollection<int>(Enumerable.Repeat(-1, BoneCount).ToArray());
        private static BasicEffect effect;
        private readonly VertexPositionColor[] box;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            byte[] d = avatarDescription.Description;
            int hash = 17;
            foreach (byte b in d) hash = hash * 31 + b;
            box = Box(new Color((hash & 0x7F) + 100, ((hash >> 8) & 0x7F) + 100, ((hash >> 16) & 0x7F) + 100));
            World = View = Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        /// <summary>
        /// Always Ready, unlike XNA, where a renderer is loading before it becomes ready.
        /// </summary>
        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }
        public ReadOnlyCollection<Matrix> BindPose { get { return bindPose; } }
        public ReadOnlyCollection<int> ParentBones { get { return parentBones; } }

        private static Matrix[] Fill(Func<int, Matrix> bone)
        {
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++) bones[i] = bone(i);
            return bones;
        }

        /// <summary>Every bone is a root: the neck behind the head, props at the hands, the rest at the chest.</summary>
        private static Matrix BonePlace(int bone)
        {
            switch ((AvatarBone)bone)
            {
                case AvatarBone.Neck: return Matrix.CreateTranslation(0, 1.45f, 0.15f);
                case AvatarBone.SpecialLeft: return Matrix.CreateTranslation(-0.35f, 1f, -0.2f);
                case AvatarBone.PropRight:
                case AvatarBone.SpecialRight:
                case AvatarBone.FingertipRight: return Matrix.CreateTranslation(0.35f, 1f, -0.2f);
                default: return Matrix.CreateTranslation(0, 1.1f, 0);
            }
        }

        /// <summary>The six shaded faces of a box the avatar's size.</summary>
        private static VertexPositionColor[] Box(Color color)
        {
            Vector3 min = new Vector3(-0.3f, 0, -0.2f), max = new Vector3(0.3f, 1.6f, 0.2f);
            List<VertexPositionColor> v = new List<VertexPositionColor>();
            for (int axis = 0; axis < 3; axis++)
                for (int side = 0; side < 2; side++)
                {
                    Color shade = color * (0.6f + 0.2f * axis + 0.1f * side);
                    shade.A = 255;
                    Vector3[] c = new Vector3[4];
                    for (int k = 0; k < 4; k++)
                    {
                        float[] p = new float[3];
                        p[axis] = side == 0 ? Get(min, axis) : Get(max, axis);
                        p[(axis + 1) % 3] = (k == 1 || k == 2) ? Get(max, (axis + 1) % 3) : Get(min, (axis + 1) % 3);
                        p[(axis + 2) % 3] = k >= 2 ? Get(max, (axis + 2) % 3) : Get(min, (axis + 2) % 3);
                        c[k] = new Vector3(p[0], p[1], p[2]);
                    }
                    foreach (int k in new[] { 0, 1, 2, 0, 2, 3 }) v.Add(new VertexPositionColor(c[k], shade));
                }
            return v.ToArray();
        }

        /// <summary>
        /// The animation argument is ignored, so the box never moves with the bones. Nothing is
        /// drawn unless a GamerServicesComponent has been created with a game whose device is set.
        /// </summary>
        public void Draw(IAvatarAnimation animation)
        {
            GraphicsDevice device = GamerServicesComponent.CurrentGame == null ? null : GamerServicesComponent.CurrentGame.GraphicsDevice;
            if (device == null) return;
            if (effect == null) effect = new BasicEffect(device) { VertexColorEnabled = true };
            effect.World = World;
            effect.View = View;
            effect.Projection = Projection;
            RasterizerState previous = device.RasterizerState;
            device.RasterizerState = RasterizerState.CullNone;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, box, 0, box.Length / 3);
            }
            device.RasterizerState = previous;
        }

        private static float Get(Vector3 v, int axis) { return axis == 0 ? v.X : axis == 1 ? v.Y : v.Z; }

        public void Dispose() { }
    }
}

namespace com.dreamwagon.axe
{
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>What the profile signed in on a pad may do; the offline profile may do neither.</summary>
    public static class PlayerIndexExtensions
    {
        public static bool CanBuyGame(this PlayerIndex player)
        {
            SignedInGamer gamer = SignedInGamer.At(player);
            return gamer != null && gamer.CanPurchase;
        }

        public static bool IsConnectedGoldToLIVE(this PlayerIndex player)
        {
            SignedInGamer gamer = SignedInGamer.At(player);
            return gamer != null && gamer.IsGold;
        }
    }
}
