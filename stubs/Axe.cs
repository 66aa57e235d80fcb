// Stand-in for the maker's helper library com.dreamwagon.axe (tweens, pools, audio, screen
// properties, boxes, editor math and ray walkers), written from its callers in this tree.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace com.dreamwagon.axe
{
    /// <summary>An easing curve: maps progress 0..1 to a blend factor.</summary>
    public class Function
    {
        public delegate float Curve(float t);
        private readonly Curve curve;

        public Function(Curve curve) { this.curve = curve; }

        public float Apply(float t) { return curve(t); }

        public static float Linear(float t) { return t; }

        /// <summary>Start to End in the first half, back to Start in the second.</summary>
        public static float PingPong(float t) { return t < 0.5f ? t * 2f : 2f - t * 2f; }

        /// <summary>Eases out past End by a little and settles on it.</summary>
        public static float TinyBounce(float t)
        {
            const float s = 1.2f;
            float u = t - 1f;
            return u * u * ((s + 1f) * u + s) + 1f;
        }
    }

    /// <summary>Runs a value from Start to End over Duration seconds of game time.</summary>
    public class Tween
    {
        private readonly Function function;
        private float time;

        public float Start { get; set; }
        public float End { get; set; }
        public float Duration { get; }
        public float Time { get { return time; } }

        public Tween(float start, float end, float duration) : this(start, end, duration, new Function(Function.Linear)) { }

        public Tween(float start, float end, float duration, Function function)
        {
            Start = start;
            End = end;
            Duration = duration;
            this.function = function;
        }

        public float Value
        {
            get
            {
                float t = Duration <= 0f ? 1f : MathHelper.Clamp(time / Duration, 0f, 1f);
                return Start + (End - Start) * function.Apply(t);
            }
        }

        public void Update(GameTime gameTime)
        {
            time = Math.Min(time + (float)gameTime.ElapsedGameTime.TotalSeconds, Duration);
        }

        public bool IsComplete() { return time >= Duration; }

        public void Reset() { time = 0f; }

        public void MakeComplete() { time = Duration; }
    }

    public delegate T Factory<T>();

    /// <summary>Hands out reusable objects; the array sets how many are made up front.</summary>
    public class Pool<T>
    {
        private readonly Stack<T> available = new Stack<T>();
        private readonly Factory<T> factory;

        public Pool(T[] storage, Factory<T> factory)
        {
            this.factory = factory;
            for (int i = 0; i < storage.Length; i++)
            {
                storage[i] = factory();
                available.Push(storage[i]);
            }
        }

        /// <summary>Never null: when every object is out, the factory makes another.</summary>
        public T alloc() { return available.Count > 0 ? available.Pop() : factory(); }

        public void free(T item) { available.Push(item); }
    }

    /// <summary>A sound asset and its shortest re-trigger interval in milliseconds.</summary>
    public class Audio
    {
        public readonly string AssetName;
        public readonly int Interval;
        internal SoundEffect Sound;
        internal double LastPlayed = double.NegativeInfinity;

        public Audio(string assetName, int interval)
        {
            AssetName = assetName;
            Interval = interval;
        }
    }

    /// <summary>Hands out its sounds in turn.</summary>
    public class AudioQueue
    {
        internal readonly Audio[] Items;
        private int next;

        public AudioQueue(params Audio[] items) { Items = items; }

        public Audio GetAudio()
        {
            Audio audio = Items[next];
            next = (next + 1) % Items.Length;
            return audio;
        }
    }

    /// <summary>A set of Audio and AudioQueue entries loaded together.</summary>
    public class AudioContext
    {
        internal readonly object[] Items;

        public AudioContext(params object[] items) { Items = items; }
    }

    public class AudioManager
    {
        private static ContentManager content;
        private static double now;

        public AudioManager(Game game) { content = game.Content; }

        public static void Load(AudioContext context)
        {
            foreach (object item in context.Items)
            {
                if (item is Audio audio) Load(audio);
                else if (item is AudioQueue queue) foreach (Audio a in queue.Items) Load(a);
            }
        }

        private static void Load(Audio audio)
        {
            if (audio.Sound == null) audio.Sound = content.Load<SoundEffect>(audio.AssetName);
        }

        public static void Play(Audio audio) { Play(audio, 0); }

        /// <summary>Plays once, unless the same sound played less than its interval ago.</summary>
        public static void Play(Audio audio, int category)
        {
            if (audio.Sound == null || now - audio.LastPlayed < audio.Interval) return;
            audio.LastPlayed = now;
            audio.Sound.Play();
        }

        public void Update(GameTime gameTime) { now += gameTime.ElapsedGameTime.TotalMilliseconds; }
    }

    public static class GameProperties
    {
        public static Rectangle TitleSafeRect { get; set; }
        public static Vector2 ScreenCenterPoint { get; set; }
    }

    public static class GameHelper
    {
        public static void SetScreenCenterPoint(GraphicsDevice device)
        {
            GameProperties.ScreenCenterPoint = new Vector2(device.Viewport.Width / 2, device.Viewport.Height / 2);
        }

        public static string getOnOffStringForBool(bool value) { return value ? "On" : "Off"; }
    }

    /// <summary>Axis-aligned box: l/r on x, b/t on y, n/f on z.</summary>
    public class Bound3f
    {
        public float l, r, t, b, n, f;

        public Bound3f() { }

        public Bound3f(float l, float t, float r, float b, float n, float f)
        {
            this.l = l; this.t = t; this.r = r; this.b = b; this.n = n; this.f = f;
        }

        public void Set(float xMin, float yMin, float xMax, float yMax, float zMin, float zMax)
        {
            l = xMin; b = yMin; r = xMax; t = yMax; n = zMin; f = zMax;
        }

        public void expand(float dx, float dy, float dz)
        {
            l -= dx; r += dx; b -= dy; t += dy; n -= dz; f += dz;
        }

        public bool intersects(Bound3f o)
        {
            return l <= o.r && r >= o.l && b <= o.t && t >= o.b && n <= o.f && f >= o.n;
        }

        public bool contains(float x, float y, float z)
        {
            return x >= l && x <= r && y >= b && y <= t && z >= n && z <= f;
        }
    }

    public class Vec3i
    {
        public int x, y, z;

        public void Set(Vec3i v) { x = v.x; y = v.y; z = v.z; }

        public Vector3 ToVector3() { return new Vector3(x, y, z); }
    }

    public class Vec3f
    {
        public float x, y, z;

        public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public void Add(Vec3f dir, float scale) { x += dir.x * scale; y += dir.y * scale; z += dir.z * scale; }

        public Vector3 ToVector3() { return new Vector3(x, y, z); }
    }

    public class Scalarf
    {
        public float v;

        public Scalarf() { }

        public Scalarf(float v) { this.v = v; }

        public void Set(float v) { this.v = v; }

        public void Add(float d) { v += d; }
    }

    public class Camera3
    {
        public Vec3f position, direction, up, right, focus;
        public Scalarf pitch, yaw;

        public void init()
        {
            position = new Vec3f(); direction = new Vec3f(); up = new Vec3f(); right = new Vec3f(); focus = new Vec3f();
            pitch = new Scalarf(); yaw = new Scalarf();
        }

        /// <summary>Keeps pitch within ±90° and wraps yaw into -π..π.</summary>
        public void validate()
        {
            pitch.v = MathHelper.Clamp(pitch.v, -MathHelper.PiOver2, MathHelper.PiOver2);
            yaw.v = MathHelper.WrapAngle(yaw.v);
        }
    }

    /// <summary>
    /// Walks a ray through a grid of cells, one cell at a time, visiting every cell it crosses,
    /// for at most the given number of cells.
    /// </summary>
    public class PlotCell3f
    {
        private readonly Vector3 origin, size;
        private Vector3 tMax, tDelta;
        private int stepX, stepY, stepZ, steps, limit;
        private bool started;
        private readonly Vec3i current = new Vec3i();

        public PlotCell3f(float ox, float oy, float oz, float sx, float sy, float sz)
        {
            origin = new Vector3(ox, oy, oz);
            size = new Vector3(sx, sy, sz);
        }

        public void plot(Vec3f position, Vec3f direction, int maxSteps) { plot(position.ToVector3(), direction.ToVector3(), maxSteps); }

        internal void plot(Vector3 position, Vector3 direction, int maxSteps)
        {
            Vector3 p = (position - origin) / size;
            current.x = (int)Math.Floor(p.X); current.y = (int)Math.Floor(p.Y); current.z = (int)Math.Floor(p.Z);
            Axis(p.X, direction.X / size.X, current.x, out stepX, out tMax.X, out tDelta.X);
            Axis(p.Y, direction.Y / size.Y, current.y, out stepY, out tMax.Y, out tDelta.Y);
            Axis(p.Z, direction.Z / size.Z, current.z, out stepZ, out tMax.Z, out tDelta.Z);
            steps = 0;
            limit = maxSteps;
            started = false;
        }

        private static void Axis(float p, float d, int cell, out int step, out float tMax, out float tDelta)
        {
            step = Math.Sign(d);
            tDelta = d == 0 ? float.PositiveInfinity : Math.Abs(1f / d);
            tMax = d > 0 ? (cell + 1 - p) / d : d < 0 ? (p - cell) / -d : float.PositiveInfinity;
        }

        public bool next()
        {
            if (steps >= limit) return false;
            steps++;
            if (!started) { started = true; return true; }
            if (tMax.X < tMax.Y && tMax.X < tMax.Z) { current.x += stepX; tMax.X += tDelta.X; }
            else if (tMax.Y < tMax.Z) { current.y += stepY; tMax.Y += tDelta.Y; }
            else { current.z += stepZ; tMax.Z += tDelta.Z; }
            return true;
        }

        public Vec3i get() { return current; }

        public void end() { limit = 0; }
    }

    /// <summary>The cell walk of PlotCell3f with XNA vectors holding whole cell coordinates.</summary>
    public class PlotVector3
    {
        private readonly PlotCell3f cells;

        public PlotVector3(int ox, int oy, int oz, int sx, int sy, int sz) { cells = new PlotCell3f(ox, oy, oz, sx, sy, sz); }

        public void plot(Vector3 position, Vector3 direction, int maxSteps) { cells.plot(position, direction, maxSteps); }

        public bool next() { return cells.next(); }

        public Vector3 get() { return cells.get().ToVector3(); }

        public void end() { cells.end(); }

        public static void Set(ref Vector3 destination, Vector3 source) { destination = source; }
    }

    public static class GraphicsHelper
    {
        /// <summary>Draws the box's 12 edges as lines through the given effect.</summary>
        public static void drawBound(GraphicsDevice device, Bound3f box, BasicEffect effect, Color color)
        {
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = new Vector3((i & 1) == 0 ? box.l : box.r, (i & 2) == 0 ? box.b : box.t, (i & 4) == 0 ? box.n : box.f);
            int[] edges = { 0, 1, 2, 3, 4, 5, 6, 7, 0, 2, 1, 3, 4, 6, 5, 7, 0, 4, 1, 5, 2, 6, 3, 7 };
            VertexPositionColor[] lines = new VertexPositionColor[edges.Length];
            for (int i = 0; i < edges.Length; i++) lines[i] = new VertexPositionColor(c[edges[i]], color);
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.LineList, lines, 0, 12);
            }
        }
    }
}
