// Stand-in for the TechCraftEngine block engine: the game base class, a passive camera, the block
// world with its regions, builder hook and lighting pass, and a particle system. Block storage,
// edits and queries are real; rendering is plain, through BasicEffect.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TechCraftEngine.Cameras;
using TechCraftEngine.Lighting;
using TechCraftEngine.WorldEngine;

namespace TechCraftEngine
{
    public class TechCraftGame : Game
    {
        public GraphicsDeviceManager Graphics { get; private set; }
        public ArcBallCamera Camera { get; set; }
        /// <summary>Worker threads to stop on exit; the engine starts none, so it stays empty.</summary>
        public List<Thread> Threads { get; private set; }
        private readonly VirtualGamePad virtualPad;

        public TechCraftGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Threads = new List<Thread>();
            Components.Add(new GamerServicesComponent(this));
            virtualPad = VirtualGamePad.AttachIfNoController();
            // Multisampling is asked for only where the display can make such a context.
            Graphics.PreparingDeviceSettings += (sender, e) =>
            {
                PresentationParameters parameters = e.GraphicsDeviceInformation.PresentationParameters;
                if (parameters.MultiSampleCount > 0 && !MultiSampling.Supported(parameters.MultiSampleCount))
                    parameters.MultiSampleCount = 0;
            };
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (virtualPad != null && IsActive) virtualPad.Update(Keyboard.GetState());
        }
    }

    /// <summary>Tries a hidden window with a multisampled OpenGL context.</summary>
    internal static class MultiSampling
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        private const int MultiSampleBuffers = 13, MultiSampleSamples = 14;
        private const uint OpenGLWindow = 0x2, HiddenWindow = 0x8;

        [DllImport(Sdl)] private static extern int SDL_GL_SetAttribute(int attribute, int value);
        [DllImport(Sdl)] private static extern IntPtr SDL_CreateWindow(string title, int x, int y, int w, int h, uint flags);
        [DllImport(Sdl)] private static extern IntPtr SDL_GL_CreateContext(IntPtr window);
        [DllImport(Sdl)] private static extern void SDL_GL_DeleteContext(IntPtr context);
        [DllImport(Sdl)] private static extern void SDL_DestroyWindow(IntPtr window);

        public static bool Supported(int samples)
        {
            SDL_GL_SetAttribute(MultiSampleBuffers, 1);
            SDL_GL_SetAttribute(MultiSampleSamples, samples);
            IntPtr window = SDL_CreateWindow("", 0, 0, 1, 1, OpenGLWindow | HiddenWindow);
            IntPtr context = window == IntPtr.Zero ? IntPtr.Zero : SDL_GL_CreateContext(window);
            if (context != IntPtr.Zero) SDL_GL_DeleteContext(context);
            if (window != IntPtr.Zero) SDL_DestroyWindow(window);
            SDL_GL_SetAttribute(MultiSampleBuffers, 0);
            SDL_GL_SetAttribute(MultiSampleSamples, 0);
            return context != IntPtr.Zero;
        }
    }

    /// <summary>Fog presets; NONE is the preset without fog.</summary>
    public static class Fog
    {
        public const int NONE = 0;
    }
}

namespace TechCraftEngine.Cameras
{
    /// <summary>Holds the view, projection and position that the game copies in each frame.</summary>
    public class ArcBallCamera
    {
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 Position { get; private set; }
        public Vector3 SetPosition { set { Position = value; } }

        public ArcBallCamera(Game game)
        {
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }
    }
}

namespace TechCraftEngine.Lighting
{
    /// <summary>Sunlight per column: blocks below a column's top solid block are shaded.</summary>
    public class WorldLighting
    {
        private readonly World world;

        public WorldLighting(World world) { this.world = world; }

        public void Initialize()
        {
            for (int x = 0; x < World.SIZE_XZ; x++)
                for (int z = 0; z < World.SIZE_XZ; z++)
                    world.UpdateSunHeight(x, z);
            world.SunlightReady = true;
            world.RebuildMeshes();
        }
    }
}

namespace TechCraftEngine.WorldEngine
{
    public enum BlockType : byte
    {
        Air = 0,
        Empty = 0,
        EMPTY = 0,
        Grass = 1,
        Dirt = 2,
        Sand = 3,
        Snow = 4,
        CinderBlock = 5,
        CinderBrick = 6,
        CinderSupport = 7,
        Glass = 8,
        RadioactiveGreen = 9,
    }

    public struct Vector3i
    {
        public int x, y, z;

        public Vector3i(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
    }

    /// <summary>One stored block, as written to a level file.</summary>
    public class BlockSavable
    {
        public int X, Y, Z;
        public BlockType Type;

        public BlockSavable() { }

        public BlockSavable(int x, int y, int z, BlockType type) { X = x; Y = y; Z = z; Type = type; }
    }

    /// <summary>Fills regions with blocks; World.BuildRegions calls build once per region.</summary>
    public abstract class RegionBuilder
    {
        public abstract void build(Region region);
    }

    /// <summary>A full-height 16 by 16 column of the world.</summary>
    public class Region
    {
        public Vector3i Position;
        private readonly World world;
        internal volatile VertexPositionColorTexture[] mesh;
        internal volatile bool dirty = true;
        internal VertexPositionColorTexture[] uploaded;
        internal VertexBuffer buffer;
        internal BoundingBox bounds;

        internal Region(World world, int x, int z)
        {
            this.world = world;
            Position = new Vector3i(x, 0, z);
            bounds = new BoundingBox(new Vector3(x, 0, z), new Vector3(x + World.REGION_SIZE, World.HEIGHT, z + World.REGION_SIZE));
        }

        /// <summary>Coordinates are local to the region; y outside the column is ignored.</summary>
        public void AddBlock(int x, int y, int z, BlockType type)
        {
            world.Store(Position.x + x, y, Position.z + z, type);
        }
    }

    public class World
    {
        public const int REGION_SIZE = 16;
        public const int REGIONS = 8;
        public const int SIZE_XZ = REGION_SIZE * REGIONS;
        public const int HEIGHT = 128;
        public const int TILES_PER_ROW = 8;

        /// <summary>The block atlas: 8 tiles a row, block type n uses tile n - 1. Read at draw time.</summary>
        public static Texture2D _textureAtlas;

        private readonly TechCraftGame game;
        private readonly byte[] blocks = new byte[SIZE_XZ * HEIGHT * SIZE_XZ];
        private readonly int[] sunHeight = new int[SIZE_XZ * SIZE_XZ];
        private readonly Region[] regions = new Region[REGIONS * REGIONS];
        private BasicEffect effect;
        private Texture2D fallbackAtlas;
        internal volatile bool SunlightReady;

        public WorldLighting Lighting { get; private set; }
        public int RegionsDrawn { get; private set; }

        public World(TechCraftGame game)
        {
            this.game = game;
            Lighting = new WorldLighting(this);
        }

        public void Initialize()
        {
            for (int rx = 0; rx < REGIONS; rx++)
                for (int rz = 0; rz < REGIONS; rz++)
                    regions[rx * REGIONS + rz] = new Region(this, rx * REGION_SIZE, rz * REGION_SIZE);
        }

        private static bool Inside(int x, int y, int z)
        {
            return x >= 0 && y >= 0 && z >= 0 && x < SIZE_XZ && y < HEIGHT && z < SIZE_XZ;
        }

        private static int Index(int x, int y, int z) { return (x * SIZE_XZ + z) * HEIGHT + y; }

        private BlockType Get(int x, int y, int z)
        {
            return Inside(x, y, z) ? (BlockType)blocks[Index(x, y, z)] : BlockType.Air;
        }

        internal void Store(int x, int y, int z, BlockType type)
        {
            if (Inside(x, y, z)) blocks[Index(x, y, z)] = (byte)type;
        }

        /// <summary>Builds every region once, in x-then-z order, then makes their meshes.</summary>
        public void BuildRegions(RegionBuilder builder)
        {
            foreach (Region region in regions) builder.build(region);
            RebuildMeshes();
        }

        internal void RebuildMeshes()
        {
            foreach (Region region in regions) BuildMesh(region);
        }

        public void AddBlock(int x, int y, int z, BlockType type) { Edit(x, y, z, type); }

        public void RemoveBlock(int x, int y, int z) { Edit(x, y, z, BlockType.Air); }

        private void Edit(int x, int y, int z, BlockType type)
        {
            if (!Inside(x, y, z)) return;
            Store(x, y, z, type);
            if (SunlightReady) UpdateSunHeight(x, z);
            // A face on the region border belongs to the neighbour's mesh too.
            MarkDirty(x, z); MarkDirty(x - 1, z); MarkDirty(x + 1, z); MarkDirty(x, z - 1); MarkDirty(x, z + 1);
        }

        private void MarkDirty(int x, int z)
        {
            if (x >= 0 && z >= 0 && x < SIZE_XZ && z < SIZE_XZ)
                regions[(x / REGION_SIZE) * REGIONS + z / REGION_SIZE].dirty = true;
        }

        internal void UpdateSunHeight(int x, int z)
        {
            int y = HEIGHT;
            while (y > 0 && Get(x, y - 1, z) == BlockType.Air) y--;
            sunHeight[x * SIZE_XZ + z] = y;
        }

        private static Point Cell(Vector3 p)
        {
            return new Point((int)Math.Floor(p.X), (int)Math.Floor(p.Z));
        }

        /// <summary>The block in the cell holding the point; Air outside the world.</summary>
        public BlockType BlockAtPoint(Vector3 point)
        {
            if (!(point.X >= 0 && point.Y >= 0 && point.Z >= 0 && point.X < SIZE_XZ && point.Y < HEIGHT && point.Z < SIZE_XZ))
                return BlockType.Air;
            Point c = Cell(point);
            return Get(c.X, (int)point.Y, c.Y);
        }

        public bool SolidAtPoint(Vector3 point) { return BlockAtPoint(point) != BlockType.Air; }

        public int getTotalBlocks()
        {
            int count = 0;
            foreach (byte b in blocks) if (b != 0) count++;
            return count;
        }

        public List<BlockSavable> getSavableBlocks()
        {
            List<BlockSavable> list = new List<BlockSavable>();
            for (int x = 0; x < SIZE_XZ; x++)
                for (int z = 0; z < SIZE_XZ; z++)
                    for (int y = 0; y < HEIGHT; y++)
                        if (blocks[Index(x, y, z)] != 0) list.Add(new BlockSavable(x, y, z, Get(x, y, z)));
            return list;
        }

        private static readonly Vector3[] FaceNormals = { Vector3.Up, Vector3.Down, Vector3.Left, Vector3.Right, Vector3.Forward, Vector3.Backward };
        private static readonly float[] FaceShade = { 1f, 0.5f, 0.8f, 0.8f, 0.7f, 0.7f };

        /// <summary>Makes the CPU mesh of a region: one quad per block face that borders air.</summary>
        internal void BuildMesh(Region region)
        {
            region.dirty = false;
            List<VertexPositionColorTexture> v = new List<VertexPositionColorTexture>();
            for (int x = region.Position.x; x < region.Position.x + REGION_SIZE; x++)
                for (int z = region.Position.z; z < region.Position.z + REGION_SIZE; z++)
                    for (int y = 0; y < HEIGHT; y++)
                    {
                        BlockType type = Get(x, y, z);
                        if (type == BlockType.Air) continue;
                        for (int f = 0; f < 6; f++)
                        {
                            Vector3 n = FaceNormals[f];
                            int nx = x + (int)n.X, ny = y + (int)n.Y, nz = z + (int)n.Z;
                            if (ny < 0 || Get(nx, ny, nz) != BlockType.Air) continue;
                            bool lit = !SunlightReady || y + 1 >= sunHeight[x * SIZE_XZ + z];
                            float shade = FaceShade[f] * (lit ? 1f : 0.6f);
                            AddFace(v, new Vector3(x, y, z), n, (int)type, new Color(shade, shade, shade));
                        }
                    }
            region.mesh = v.ToArray();
        }

        private static void AddFace(List<VertexPositionColorTexture> v, Vector3 cell, Vector3 n, int type, Color color)
        {
            Vector3 centre = cell + new Vector3(0.5f) + n * 0.5f;
            Vector3 a = Math.Abs(n.Y) > 0 ? Vector3.Right : Vector3.Up;
            Vector3 b = Vector3.Cross(n, a);
            float tile = 1f / TILES_PER_ROW;
            float u = ((type - 1) % TILES_PER_ROW) * tile, w = ((type - 1) / TILES_PER_ROW) * tile;
            Vector3[] p = { centre - a * 0.5f - b * 0.5f, centre + a * 0.5f - b * 0.5f, centre + a * 0.5f + b * 0.5f, centre - a * 0.5f + b * 0.5f };
            Vector2[] t = { new Vector2(u, w + tile), new Vector2(u + tile, w + tile), new Vector2(u + tile, w), new Vector2(u, w) };
            // Front faces are clockwise seen from outside, as the default cull state expects.
            bool flip = Vector3.Dot(Vector3.Cross(p[1] - p[0], p[2] - p[0]), n) > 0;
            int[] order = flip ? new[] { 0, 2, 1, 0, 3, 2 } : new[] { 0, 1, 2, 0, 2, 3 };
            foreach (int i in order) v.Add(new VertexPositionColorTexture(p[i], color, t[i]));
        }

        /// <summary>Draws the visible regions with the view and projection held by the game's camera.</summary>
        public void Draw(GameTime gameTime, bool flag, Vector4 fogColor, Vector4 ambientColor)
        {
            GraphicsDevice device = game.GraphicsDevice;
            if (effect == null)
            {
                effect = new BasicEffect(device) { TextureEnabled = true, VertexColorEnabled = true, FogEnabled = true, FogStart = 90, FogEnd = 170 };
                fallbackAtlas = FallbackAtlas(device);
            }
            effect.View = game.Camera.View;
            effect.Projection = game.Camera.Projection;
            effect.World = Matrix.Identity;
            effect.Texture = _textureAtlas ?? fallbackAtlas;
            effect.FogColor = new Vector3(fogColor.X, fogColor.Y, fogColor.Z);
            effect.DiffuseColor = new Vector3(ambientColor.X, ambientColor.Y, ambientColor.Z);
            BoundingFrustum frustum = new BoundingFrustum(effect.View * effect.Projection);
            int drawn = 0;
            foreach (Region region in regions)
            {
                if (region.dirty) BuildMesh(region);
                VertexPositionColorTexture[] mesh = region.mesh;
                if (mesh == null || mesh.Length == 0 || !frustum.Intersects(region.bounds)) continue;
                if (region.uploaded != mesh)
                {
                    if (region.buffer == null || region.buffer.VertexCount < mesh.Length)
                    {
                        region.buffer?.Dispose();
                        region.buffer = new VertexBuffer(device, VertexPositionColorTexture.VertexDeclaration, mesh.Length, BufferUsage.WriteOnly);
                    }
                    region.buffer.SetData(mesh);
                    region.uploaded = mesh;
                }
                device.SetVertexBuffer(region.buffer);
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    device.DrawPrimitives(PrimitiveType.TriangleList, 0, mesh.Length / 3);
                }
                drawn++;
            }
            RegionsDrawn = drawn;
        }

        /// <summary>Per-type tile colours of the fallback atlas, which textures the blocks while no texture pack atlas is set.</summary>
        private static Color TileColor(int tile)
        {
            Color[] named = { Color.ForestGreen, Color.SaddleBrown, Color.SandyBrown, Color.Snow, Color.SlateGray, Color.Firebrick, Color.DimGray, Color.LightSkyBlue, Color.Chartreuse };
            if (tile < named.Length) return named[tile];
            return new Color((tile * 97) % 200 + 40, (tile * 57) % 200 + 40, (tile * 151) % 200 + 40);
        }

        private static Texture2D FallbackAtlas(GraphicsDevice device)
        {
            const int tileSize = 16, size = tileSize * TILES_PER_ROW;
            Color[] data = new Color[size * size];
            for (int i = 0; i < data.Length; i++)
                data[i] = TileColor((i / size / tileSize) * TILES_PER_ROW + (i % size) / tileSize);
            Texture2D texture = new Texture2D(device, size, size);
            texture.SetData(data);
            return texture;
        }
    }
}

namespace TechCraftEngine.Particles
{
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness;
        public float EmitterVelocitySensitivity = 1;
        public float MinHorizontalVelocity, MaxHorizontalVelocity;
        public float MinVerticalVelocity, MaxVerticalVelocity;
        public Vector3 Gravity = Vector3.Zero;
        public float EndVelocity = 1;
        public Color MinColor = Color.White, MaxColor = Color.White;
        public float MinRotateSpeed, MaxRotateSpeed;
        public float MinStartSize = 1, MaxStartSize = 1;
        public float MinEndSize = 1, MaxEndSize = 1;
        public BlendState BlendState = BlendState.NonPremultiplied;
    }

    /// <summary>
    /// A pool of particles that move, spin, grow and fade over their life, drawn as camera-facing
    /// quads with the texture the settings name.
    /// </summary>
    public abstract class ParticleSystem
    {
        private struct Particle
        {
            public Vector3 Position, Velocity;
            public Color Color;
            public float Age, Life, RotateSpeed, StartSize, EndSize;
        }

        protected readonly TechCraftGame game;
        private readonly ContentManager content;
        private readonly ParticleSettings settings = new ParticleSettings();
        private static readonly Random random = new Random();
        private Particle[] particles;
        private VertexPositionColorTexture[] vertices;
        private int count;
        private Texture2D texture;
        private BasicEffect effect;
        private Matrix view = Matrix.Identity, projection = Matrix.Identity;

        protected ParticleSystem(TechCraftGame game, ContentManager content)
        {
            this.game = game;
            this.content = content;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public void Initialize()
        {
            InitializeSettings(settings);
            particles = new Particle[settings.MaxParticles];
            vertices = new VertexPositionColorTexture[settings.MaxParticles * 6];
            texture = content.Load<Texture2D>("Particles/" + settings.TextureName);
        }

        private static float Lerp(float min, float max) { return MathHelper.Lerp(min, max, (float)random.NextDouble()); }

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (count >= particles.Length) return;
            float angle = Lerp(0, MathHelper.TwoPi), horizontal = Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            Particle p = new Particle
            {
                Position = position,
                Velocity = velocity * settings.EmitterVelocitySensitivity
                    + new Vector3((float)Math.Cos(angle) * horizontal, Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity), (float)Math.Sin(angle) * horizontal),
                Color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)random.NextDouble()),
                Life = (float)settings.Duration.TotalSeconds / (1f + (float)random.NextDouble() * settings.DurationRandomness),
                RotateSpeed = Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed),
                StartSize = Lerp(settings.MinStartSize, settings.MaxStartSize),
                EndSize = Lerp(settings.MinEndSize, settings.MaxEndSize),
            };
            particles[count++] = p;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>Ages every particle and retires those past their life.</summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < count; i++)
            {
                ref Particle p = ref particles[i];
                p.Age += dt;
                if (p.Age >= p.Life)
                {
                    particles[i--] = particles[--count];
                    continue;
                }
                float t = p.Age / p.Life;
                p.Position += p.Velocity * MathHelper.Lerp(1f, settings.EndVelocity, t) * dt + settings.Gravity * dt * t;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (count == 0) return;
            GraphicsDevice device = game.GraphicsDevice;
            if (effect == null) effect = new BasicEffect(device) { TextureEnabled = true, VertexColorEnabled = true };
            effect.Texture = texture;
            effect.View = view;
            effect.Projection = projection;
            effect.World = Matrix.Identity;
            Matrix camera = Matrix.Invert(view);
            for (int i = 0; i < count; i++)
            {
                Particle p = particles[i];
                float t = p.Age / p.Life, half = MathHelper.Lerp(p.StartSize, p.EndSize, t) / 2, angle = p.RotateSpeed * p.Age;
                Vector3 right = (camera.Right * (float)Math.Cos(angle) + camera.Up * (float)Math.Sin(angle)) * half;
                Vector3 up = (camera.Up * (float)Math.Cos(angle) - camera.Right * (float)Math.Sin(angle)) * half;
                Color color = p.Color * MathHelper.Clamp(t * (1 - t) * (1 - t) * 6.7f, 0, 1);
                VertexPositionColorTexture a = new VertexPositionColorTexture(p.Position - right + up, color, new Vector2(0, 0));
                VertexPositionColorTexture b = new VertexPositionColorTexture(p.Position + right + up, color, new Vector2(1, 0));
                VertexPositionColorTexture c = new VertexPositionColorTexture(p.Position + right - up, color, new Vector2(1, 1));
                VertexPositionColorTexture d = new VertexPositionColorTexture(p.Position - right - up, color, new Vector2(0, 1));
                int v = i * 6;
                vertices[v] = a; vertices[v + 1] = b; vertices[v + 2] = c; vertices[v + 3] = a; vertices[v + 4] = c; vertices[v + 5] = d;
            }
            device.BlendState = settings.BlendState;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, count * 2);
            }
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
