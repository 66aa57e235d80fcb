/*
 * Runs the game's top-level flow: a singleton game object loads shared assets and object pools,
 * tracks signed-in gamers, and hosts a screen manager that drives the menus until a world is
 * ready. Creating or joining a game puts the loading screen up and prepares a sandbox. A
 * LevelBuilder started by createWorldThread then fills the world's regions and lighting on a
 * worker thread. It hands the finished world back through a volatile field that the game's Update
 * picks up: Update places the player, adds the world as a component and removes the screen
 * manager. Helpers search the shared static network session by gamertag, and popups such as the OK
 * message stack on the screen manager.
 */
using System;
using System.Collections.Generic;

namespace mayhem {

    /// <summary>
    /// Gamertag lookups against the static AvatarMayhemGame.networkSession, or against a given
    /// session list; each returns the first match in enumeration order, or null.
    /// </summary>
    internal class NetworkHelper {
        /// <summary>
        /// Linear scan of every gamer in the session, local and remote. It returns null both when
        /// there is no session and when no gamer matches, so callers can't tell those cases apart.
        /// </summary>
        public static Microsoft.Xna.Framework.Net.NetworkGamer getNetworkGamerByGamerTag(String gamerTag) {
            if (AvatarMayhemGame.networkSession != null) {
                foreach (Microsoft.Xna.Framework.Net.NetworkGamer ng in AvatarMayhemGame.networkSession.AllGamers) {
                    if (ng.Gamertag.Equals(gamerTag))
                        return ng;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as getNetworkGamerByGamerTag, restricted to gamers signed in on this machine.
        /// </summary>
        public static Microsoft.Xna.Framework.Net.LocalNetworkGamer getLocalNetworkGamerByGamerTag(String gamerTag) {
            if (AvatarMayhemGame.networkSession != null) {
                foreach (Microsoft.Xna.Framework.Net.LocalNetworkGamer ng in AvatarMayhemGame.networkSession.LocalGamers) {
                    if (ng.Gamertag.Equals(gamerTag))
                        return ng;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the available session hosted by the given gamertag; C# string == compares by
        /// value. Unlike the other two lookups, this one does not depend on networkSession.
        /// </summary>
        public static Microsoft.Xna.Framework.Net.AvailableNetworkSession getSessionByGamerTag(Microsoft.Xna.Framework.Net.AvailableNetworkSessionCollection sessions, String gamerTag) {
            foreach (Microsoft.Xna.Framework.Net.AvailableNetworkSession ans in sessions) {
                if (ans.HostGamertag == gamerTag)
                    return ans;
            }
            return null;
        }
    }

    /// <summary>
    /// Singleton game: the private constructor plus getInstance ensure every caller, including the
    /// world-builder thread, shares one instance and its fields.
    /// </summary>
    class AvatarMayhemGame :TechCraftEngine.TechCraftGame{
        public static int yControl = 1;
        public static int xzControl = 1;
        public static bool DEBUG_MODE = false;
        public static Microsoft.Xna.Framework.Matrix defaultProjection;
        public Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;
        public static Player controllingPlayer = null;
        private static Random rnd = new Random();
        /// <summary>
        /// Matches the 1280x720 back buffer requested in the constructor.
        /// </summary>
        public static Microsoft.Xna.Framework.Rectangle ScreenSize = new Microsoft.Xna.Framework.Rectangle(0, 0, 1280, 720);
        public ScreenManager screenManager;
        public MainMenuScreen mainMenuScreen;
        public SessionSettings sessionSettings = new SessionSettings();
        public BloomComponent bloom;
        public bool onlinePlay = false; 

        /// <summary>
        /// Shared by the NetworkHelper lookups, Update and endSession. It is null whenever no
        /// session is active, and every user checks for that.
        /// </summary>
        public static Microsoft.Xna.Framework.Net.NetworkSession networkSession;

        public bool Paused = false;

        private static AvatarMayhemGame instance;

        public PlayerSessionManager psm;

        public CubeTexturePack cubeTexturePack;
        public ArchitectureBuilder architectureBuilder;
        public int WorldGenSeed;

        public AvatarSandboxWorld sandbox;
        /// <summary>A world the builder thread has finished, for the game thread to show.</summary>
        public volatile AvatarSandboxWorld builtWorld;

        public ProjectileManager projectileManager;
        public ParticleSystemManager particleSystemManager;

        /// <summary>
        /// Five projectile pools, filled in LoadContent. The index picks the projectile kind by its
        /// factory method.
        /// </summary>
        public com.dreamwagon.axe.Pool<Projectile>[] ProjectilePool = new com.dreamwagon.axe.Pool<Projectile>[5];

        public MessageRelay messageRelay = new MessageRelay();
        public LoadingScreen loadingScreen = new LoadingScreen();

        public bool ScoreFrags = false;
        public bool ScoreDestruction = false;


        /// <summary>
        /// Created in LoadContent with a 500-slot array; null until then.
        /// </summary>
        public com.dreamwagon.axe.Pool<BlockDestructEvent> BlockDestructPool = null;

        /// <summary>
        /// Created in LoadContent with a 50-slot array; null until then.
        /// </summary>
        public com.dreamwagon.axe.Pool<BlockBuildEvent> BlockBuildPool = null;
        public BlockManager blockManager = new BlockManager();
        

        /// <summary>
        /// Picks a fresh world seed first, so a new game has a seed even before any menu sets one.
        /// Back-buffer size and multisampling are requested here because they must be set before
        /// the graphics device is created.
        /// </summary>
        private AvatarMayhemGame() {
            randomSeed();
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            Graphics.PreferMultiSampling = true;
            bloom = new BloomComponent(this);
            bloom.Settings = BloomSettings.PresetSettings[6];
            mayhemAudio.Init();
        }

        /// <summary>
        /// Lazy creation, so the first call constructs the game. Program.Main and every other
        /// caller then get the same object back.
        /// </summary>
        public static AvatarMayhemGame getInstance() {
            if (instance == null) {
                instance = new AvatarMayhemGame();
            }
            return instance;
        }

        private com.dreamwagon.axe.AudioManager audioManager = null;
        public AvatarMayhemAudio mayhemAudio = new AvatarMayhemAudio();
        public MusicManager musicManager = null;

        protected override void Initialize() {
            // The camera and the constant tables are set up before anything that may read them
            // during screen or component initialization.
            Camera = new TechCraftEngine.Cameras.ArcBallCamera(this);     
            Constants.Init();

            if (DEBUG_MODE)
                DebugHelper.Init();

            InputManager.Initialize();
            Hud.Init(Graphics.GraphicsDevice);
            // The title-safe area is copied from the viewport and then rebuilt with its top edge
            // forced to 50 pixels, keeping the original left edge, width and height.
            com.dreamwagon.axe.GameProperties.TitleSafeRect = Graphics.GraphicsDevice.Viewport.TitleSafeArea;
            // 45-degree vertical field of view using the viewport's aspect ratio (1280/720 ≈
            // 1.78), with a near plane of 0.01 and a far plane of 200.
            defaultProjection = Microsoft.Xna.Framework.Matrix.CreatePerspectiveFieldOfView(Microsoft.Xna.Framework.MathHelper.ToRadians(45), GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
            com.dreamwagon.axe.GameProperties.TitleSafeRect = new Microsoft.Xna.Framework.Rectangle(com.dreamwagon.axe.GameProperties.TitleSafeRect.Left, 50, com.dreamwagon.axe.GameProperties.TitleSafeRect.Width, com.dreamwagon.axe.GameProperties.TitleSafeRect.Height);
            com.dreamwagon.axe.GameHelper.SetScreenCenterPoint(GraphicsDevice);
            spriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(GraphicsDevice);

            Fonts.LoadContent(Content);

            // The main menu is added to the screen manager before the manager becomes a game
            // component. Because the manager is not yet initialized, AddScreen only records it;
            // ScreenManager.LoadContent later loads every recorded screen.
            screenManager = new ScreenManager(this);
            mainMenuScreen = new MainMenuScreen();
            screenManager.AddScreen(mainMenuScreen);            
            Components.Add(screenManager);
            // Drawn after the world, so the trial caption stays on top.
            Components.Add(new DemoModeComponent(this) { DrawOrder = 1 });

            // Sign-in and sign-out events keep the gamers dictionary current. Sign-out of the
            // controlling player also sends the game back to the start screen.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn += SignedInGamerEvent;
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += SignedOutGamerEvent;

            base.Initialize();
        }

        /// <summary>
        /// Precondition: controllingPlayer exists (created in LoadContent) and gamers holds an
        /// entry for its playerIndex. Otherwise the dictionary indexer throws KeyNotFoundException.
        /// The profile is fetched asynchronously, and the gamer is passed as state to the player's
        /// EndGetProfile callback.
        /// </summary>
        public void LoadAvatarAndProfile() {
            Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer = gamers[controllingPlayer.playerIndex];            
            controllingPlayer.LoadAvatar(gamer);
            gamer.BeginGetProfile(new AsyncCallback(controllingPlayer.EndGetProfile), gamer);
        }

        /// <summary>
        /// Signed-in gamers keyed by controller slot. Filled by SignedInGamerEvent and pruned only
        /// for the controlling player.
        /// </summary>
        public System.Collections.Generic.Dictionary<Microsoft.Xna.Framework.PlayerIndex, Microsoft.Xna.Framework.GamerServices.SignedInGamer> gamers =
            new System.Collections.Generic.Dictionary<Microsoft.Xna.Framework.PlayerIndex, Microsoft.Xna.Framework.GamerServices.SignedInGamer>();

        /// <summary>
        /// The first sign-in for a slot wins; a repeated event for an occupied slot is ignored
        /// rather than overwriting or throwing on the duplicate key.
        /// </summary>
        private void SignedInGamerEvent(Object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e) {          
            if (!gamers.ContainsKey(e.Gamer.PlayerIndex)) {                                
                gamers.Add(e.Gamer.PlayerIndex, e.Gamer);
            }
        }

        /// <summary>
        /// Only the controlling player's sign-out matters. Other slots keep their stale entries,
        /// and the reset is skipped if the main menu was never created.
        /// </summary>
        private void SignedOutGamerEvent(Object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e) {         
            if (e.Gamer.PlayerIndex == InputManager.controllingPlayer) {
                gamers.Remove(e.Gamer.PlayerIndex);
                if (mainMenuScreen != null){
                    ResetToStartScreen();
                }
            }
        }

        /// <summary>
        /// Returns from anywhere to the Press Start menu. The screen manager may have been removed
        /// by Update when a world was shown, so it is re-added if missing before its screens are
        /// cleared and the main menu is put back.
        /// </summary>
        public void ResetToStartScreen(){
            endSession();
            if (!Components.Contains(screenManager)) {
                Components.Add(screenManager);
            }
            screenManager.RemoveAllScreens();
            mainMenuScreen.mainMenuState = MainMenuState.PressStart;
            screenManager.AddScreen(mainMenuScreen);
        }

        /// <summary>
        /// Eight clips loaded by LoadContent in a fixed order (walk, run, jump, punch, faint, fly,
        /// swing hammer, throw); code that reads by index depends on that order.
        /// </summary>
        public AvatarAnimationCore.CustomAvatarAnimationData[] animationData = new AvatarAnimationCore.CustomAvatarAnimationData[8];

        protected override void LoadContent() {
            // The asset library must load before the first texture pack and architecture builder
            // are chosen as defaults. joinGame may later replace both using session properties.
            bloom.LoadContent();
            
            AssetLibrary.LoadContent(Content);
            cubeTexturePack = AssetLibrary.cubeTexturePacks[0];
            architectureBuilder = AssetLibrary.architectureBuilders[0];

            audioManager = new com.dreamwagon.axe.AudioManager(this);      
            com.dreamwagon.axe.AudioManager.Load(AvatarMayhemAudio.ContextMenu);
            com.dreamwagon.axe.AudioManager.Load(AvatarMayhemAudio.ContextPlayer);
            controllingPlayer = new Player();
            controllingPlayer.isRemote = false;
            projectileManager = new ProjectileManager();
            particleSystemManager = new ParticleSystemManager();
            // controllingPlayer is created here, so LoadAvatarAndProfile and Update can only run
            // after LoadContent.
            MapEditor.CubeLibrary.LoadCubeAssets(Content, GraphicsDevice);

            animationData[0] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/walk");
            animationData[1] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/run");
            animationData[2] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/Jump");
            animationData[3] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/Punch");
            animationData[4] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/Faint");
            animationData[5] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/Fly");
            animationData[6] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/swingHammer");
            animationData[7] = Content.Load<AvatarAnimationCore.CustomAvatarAnimationData>("Avatar/throw");

            // Each pool gets an 80-slot backing array and the factory method that makes its kind
            // of projectile.
            ProjectilePool[0] = new com.dreamwagon.axe.Pool<Projectile>(new Projectile[80], new com.dreamwagon.axe.Factory<Projectile>(Projectile.CreateEnergyBlast));
            ProjectilePool[1] = new com.dreamwagon.axe.Pool<Projectile>(new Projectile[80], new com.dreamwagon.axe.Factory<Projectile>(Projectile.CreateRock));
            ProjectilePool[2] = new com.dreamwagon.axe.Pool<Projectile>(new Projectile[80], new com.dreamwagon.axe.Factory<Projectile>(Projectile.CreateMoltov));
            ProjectilePool[3] = new com.dreamwagon.axe.Pool<Projectile>(new Projectile[80], new com.dreamwagon.axe.Factory<Projectile>(Projectile.CreateBomb));
            ProjectilePool[4] = new com.dreamwagon.axe.Pool<Projectile>(new Projectile[80], new com.dreamwagon.axe.Factory<Projectile>(Projectile.CreateEnergyBlast));
            BlockDestructPool = new com.dreamwagon.axe.Pool<BlockDestructEvent>(new BlockDestructEvent[500], new com.dreamwagon.axe.Factory<BlockDestructEvent>(BlockDestructEvent.CreateEvent));
            BlockBuildPool = new com.dreamwagon.axe.Pool<BlockBuildEvent>(new BlockBuildEvent[50], new com.dreamwagon.axe.Factory<BlockBuildEvent>(BlockBuildEvent.CreateEvent));

            // The loading screen gets its manager and content now but is not added to the screen
            // list. createGame can therefore push it with AddScreenImmediate, which does neither
            // step.
            screenManager.InitializeScreen(loadingScreen);
            ScreenConstants.Init(screenManager);

            AlienManager.Init();
            
            musicManager = new MusicManager();
            musicManager.LoadContent(Content);
            musicManager.Play();            

        }

        /// <summary>
        /// Random.Next's upper bound is exclusive, so the seed falls in 123456789 through
        /// Int32.MaxValue - 1 and is never negative.
        /// </summary>
        public void randomSeed(){            
            WorldGenSeed = rnd.Next(123456789, Int32.MaxValue);
        }

        protected override void UnloadContent() {
        }

        /// <summary>
        /// Audio and input update before the world handover and base.Update, so components see this
        /// frame's input.
        /// </summary>
        protected override void Update(Microsoft.Xna.Framework.GameTime gameTime) {
            mayhemAudio.Update(gameTime);
            musicManager.Update();
            audioManager.Update(gameTime);
            InputManager.Update(gameTime);
            // Handover from LevelBuilder: place the player at a random spot in the new world, swap
            // the menu stack out for the world component, then clear the field so this runs once
            // per built world.
            if (builtWorld != null) {
                controllingPlayer.Position = builtWorld.randomPosition();
                Components.Add(builtWorld);
                Components.Remove(screenManager);
                builtWorld = null;
            }
            // The session is pumped before base.Update, so components and the player session
            // manager see network traffic received this frame.
            if (networkSession != null) {
                networkSession.Update();
            }
            
            base.Update(gameTime);
            // psm is only created by initSandBox, so this path relies on createGame or joinGame
            // having run before onlinePlay is true.
            if (onlinePlay) {                
                psm.Update(gameTime);                
            }
        }

        protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
            // Cleared to transparent here; ScreenManager.Draw clears again to black when it draws
            // the menus.
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Transparent);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Static so the sign-out path and menus can call it without the instance. Calling it
        /// twice, or with no session, leaves networkSession null and does nothing else.
        /// </summary>
        public static void endSession() {
            if (networkSession != null){
               networkSession.Dispose();
            }
            networkSession = null;
        }

        /// <summary>
        /// Order matters: the loading screen goes on before the calling menu is removed, so the
        /// stack is never empty. RemoveScreen also unloads the calling screen's content when the
        /// manager is initialized.
        /// </summary>
        public void createGame(MenuScreen callingScreen, MultiplayerSettings settings,bool onlinePlay) {
       
            getInstance().onlinePlay = onlinePlay;
            loadingScreen.messageRelay = messageRelay;
            screenManager.AddScreenImmediate(loadingScreen);
            screenManager.RemoveScreen(callingScreen);
            initSandBox(settings);
        }

        /// <summary>
        /// Reads the session's settings. Index 0 (through a byte cast) is the game type and index 1
        /// the seed, both from the parameter. Indexes 2 and 3 are the texture-pack and
        /// architecture-builder indexes, and 4 and 5 are scoring flags where any nonzero value
        /// means on; these four come from the static networkSession, which must therefore already
        /// be set.
        /// </summary>
        public void joinGame(MenuScreen callingScreen, Microsoft.Xna.Framework.Net.NetworkSessionProperties networkSessionProperties) {
            screenManager.RemoveScreen(callingScreen);
            getInstance().onlinePlay = true;
            getInstance().WorldGenSeed = networkSessionProperties[1].Value;

            int textureIndex = networkSession.SessionProperties[2].Value;
            int buildingIndex = networkSession.SessionProperties[3].Value;
            // The texture pack is set before initSandBox, which reads its ground texture.
            getInstance().cubeTexturePack = AssetLibrary.cubeTexturePacks[textureIndex];
            getInstance().architectureBuilder = AssetLibrary.architectureBuilders[buildingIndex];

            getInstance().ScoreFrags = networkSession.SessionProperties[4].Value != 0;
            getInstance().ScoreDestruction = networkSession.SessionProperties[5].Value != 0;

            getInstance().sessionSettings.gameType = (GameType)((byte)networkSessionProperties[0].Value);

            loadingScreen.messageRelay = messageRelay;
            screenManager.AddScreen(loadingScreen);
 
            // No MultiplayerSettings when joining, so initSandBox builds a default
            // PlayerSessionManager. The world build then starts on its own thread.
            initSandBox(null);
            getInstance().createWorldThread();
        }

        /// <summary>
        /// A null settings argument selects the parameterless PlayerSessionManager constructor. The
        /// ground texture comes from whichever texture pack is current, so the pack must be chosen
        /// before this call.
        /// </summary>
        public void initSandBox(MultiplayerSettings settings) {

            psm = (settings == null) ? new PlayerSessionManager() : new PlayerSessionManager(settings);            
            MapEditor.GroundLevel.GROUND_TEXTURE = getInstance().cubeTexturePack.groundTexture;
            sandbox = new AvatarSandboxWorld(getInstance());
        }

        /// <summary>
        /// The LevelBuilder constructor runs here on the game thread, so the sandbox, relay, screen
        /// manager and seed are captured before the worker starts. Later changes to those game
        /// fields don't reach this build.
        /// </summary>
        public void createWorldThread() {

            loadingScreen.loadingTimer = 0;
            LevelBuilder l = new LevelBuilder();
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(l.BuildWorld));
            thread.Start();
          
        }

        /// <summary>
        /// Aborts every thread in the Threads collection before asking the game loop to exit.
        /// </summary>
        public void ExitGame() {
            foreach (System.Threading.Thread thread in Threads) {
                thread.Abort();
            }
            Exit();
        }
    }

    /// <summary>
    /// Builds one sandbox world off the game thread, posting progress text to the shared
    /// MessageRelay that the loading screen reads.
    /// </summary>
    public class LevelBuilder {

        public AvatarSandboxWorld sandbox;
        public MessageRelay messageRelay;       
        public ScreenManager screenManager;
        public int seed;
        /// <summary>
        /// Snapshots the game's state when constructed; BuildWorld uses these copies, apart from
        /// the texture pack and architecture builder, which it reads from the game when it runs.
        /// </summary>
        public LevelBuilder() {
            
            sandbox = AvatarMayhemGame.getInstance().sandbox;
            messageRelay = AvatarMayhemGame.getInstance().messageRelay;
            screenManager = AvatarMayhemGame.getInstance().screenManager;
            seed = AvatarMayhemGame.getInstance().WorldGenSeed;
        }

        /// <summary>
        /// Order matters: the static texture atlas is set before any region is built, regions come
        /// before lighting initializes, and the world is handed over only after both finish.
        /// </summary>
        public void BuildWorld() {
            messageRelay.Message = "Creating World";
            TechCraftEngine.WorldEngine.World._textureAtlas = AvatarMayhemGame.getInstance().cubeTexturePack.texture;
            TechCraftEngine.WorldEngine.World blockWorld = sandbox.data.blockWorld;
            // A fresh builder instance is made from the captured seed and given the relay so it
            // can report its own progress while regions build.
            MayhemBuilder wallBuilder = AvatarMayhemGame.getInstance().architectureBuilder.newInstance(seed);
            wallBuilder.messageRelay = messageRelay;
            blockWorld.BuildRegions(wallBuilder);
            messageRelay.Message = "Initializing Lighting";
            blockWorld.Lighting.Initialize();
            // Once the world exists, the game thread places the player, adds the sandbox
            // component and removes the screen manager, ending the loading screen and handing
            // the frame over to the world.
            AvatarMayhemGame.getInstance().builtWorld = sandbox;
        }
    }

    /// <summary>
    /// Menu and popup stack drawn over a background. The last screen in the list is the topmost: it
    /// updates first and draws last.
    /// </summary>
    public class ScreenManager : Microsoft.Xna.Framework.DrawableGameComponent {


        public static Microsoft.Xna.Framework.Graphics.Texture2D gameLogo;
        /// <summary>
        /// Logo centered horizontally, 140 pixels from the top; logoOrigin, set in LoadContent,
        /// makes this point the logo's center.
        /// </summary>
        public static Microsoft.Xna.Framework.Vector2 logoPosition = new Microsoft.Xna.Framework.Vector2(com.dreamwagon.axe.GameProperties.ScreenCenterPoint.X, 140);
        public static Microsoft.Xna.Framework.Vector2 logoOrigin;

        public static Microsoft.Xna.Framework.Graphics.Texture2D menuBG;
        public static Microsoft.Xna.Framework.Graphics.Texture2D screenBG;
        /// <summary>
        /// Centered horizontally at y = 440; screenBGOrigin likewise centers the texture on it.
        /// </summary>
        public static Microsoft.Xna.Framework.Vector2 screenBGPosition = new Microsoft.Xna.Framework.Vector2(com.dreamwagon.axe.GameProperties.ScreenCenterPoint.X, 440);
        public static Microsoft.Xna.Framework.Vector2 screenBGOrigin;

        private List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Per-frame working copy of screens, so screens added or removed during an update don't
        /// disturb the loop.
        /// </summary>
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        private Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;

        private bool isInitialized;

        private bool traceEnabled;

        public Microsoft.Xna.Framework.Graphics.SpriteBatch SpriteBatch {
            get { return spriteBatch; }
        }

        public bool TraceEnabled {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public ScreenManager(Microsoft.Xna.Framework.Game game)
            : base(game) {
        }

        /// <summary>
        /// Once isInitialized is set, AddScreen and InitializeScreen load content immediately, and
        /// RemoveScreen unloads it.
        /// </summary>
        public override void Initialize() {
            base.Initialize();

            isInitialized = true;
        }

        protected override void LoadContent() {
            // Load content belonging to the screen manager.
            Microsoft.Xna.Framework.Content.ContentManager content = Game.Content;

            spriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(GraphicsDevice);
            gameLogo = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("UI\\Menu\\AvatarMayhemLogo");
            // Integer halves of the texture size: a 401x200 logo gets origin (200, 100), so odd
            // sizes sit half a pixel off center.
            logoOrigin = new Microsoft.Xna.Framework.Vector2(gameLogo.Width / 2, gameLogo.Height / 2);

            screenBG = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("UI\\Menu\\screenBG");
            screenBGOrigin = new Microsoft.Xna.Framework.Vector2(screenBG.Width / 2, screenBG.Height / 2);

            // Screens added before initialization had no content loaded by AddScreen, so they are
            // loaded here.
            foreach (GameScreen screen in screens) {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent() {
            foreach (GameScreen screen in screens) {
                screen.UnloadContent();
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime) {
            // The background follows the current game type each frame, so changing the type in a
            // menu switches it straight away.
            if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.Sandbox) {
                menuBG = AssetLibrary.menuBGSandbox;
            } else {
                menuBG = AssetLibrary.menuBGAlien;
            }

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            GameScreen screen;
            foreach (GameScreen scr in screens) {
                screensToUpdate.Add(scr);
            }
          
            // When the game window is inactive, no screen gets input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0) {
                // Pop the topmost screen off the waiting list.
                screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Example: screens [main menu, OK popup]. The popup updates first, handles input
                // and takes focus, and as a popup it leaves covered false. The main menu then
                // updates with focus taken but not covered. A non-popup on top would mark every
                // screen below it as covered.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active) {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus) {
                        screen.HandleInput();

                        otherScreenHasFocus = true;
                    }
                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup) coveredByOtherScreen = true;
                }
            }

            if (traceEnabled) TraceScreens();
        }

        private void TraceScreens() {
            List<string> screenNames = new List<string>();
            foreach (GameScreen screen in screens) screenNames.Add(screen.GetType().Name);
        }

        /// <summary>
        /// Screens draw bottom to top over the menu background. The logo is drawn afterwards so it
        /// sits over them, and whether it shows is decided by the topmost visible screen.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
            spriteBatch.Begin();
            spriteBatch.Draw(menuBG, Microsoft.Xna.Framework.Vector2.Zero, Microsoft.Xna.Framework.Color.White);

            spriteBatch.End();

            bool drawGameLogo = true;

            foreach (GameScreen screen in screens) {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
                // Overwritten by each visible screen, so the last (topmost) one decides. With
                // every screen hidden the logo still shows.
                drawGameLogo = screen.DrawGameLogo;
            }
            spriteBatch.Begin();
            if (drawGameLogo) {
                spriteBatch.Draw(gameLogo, logoPosition, null, Microsoft.Xna.Framework.Color.White, 0f, logoOrigin, 1f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Always resets the screen's manager and exiting flag, and loads content if the manager is
        /// initialized, even when the screen is already listed. The Contains check only prevents a
        /// second list entry and uses the screen's Equals, so an OkScreen with an equal ID counts
        /// as present.
        /// </summary>
        public void AddScreen(GameScreen screen) {
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized) {
                screen.LoadContent();
            }
            if (!screens.Contains(screen))
                screens.Add(screen);
        }

        /// <summary>
        /// Prepares a screen like AddScreen but leaves it off the list; used for the loading screen
        /// so it can be pushed later with AddScreenImmediate.
        /// </summary>
        public void InitializeScreen(GameScreen screen) {
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized) {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Appends without setting the manager, loading content or checking for duplicates. The
        /// caller must have run InitializeScreen on the screen first.
        /// </summary>
        public void AddScreenImmediate(GameScreen screen) {
            screens.Add(screen);
        }

        /// <summary>
        /// Also drops the screen from the working list, so a screen removed while Update is running
        /// is not updated later in the same pass. List.Remove uses Equals, so for OkScreen it
        /// removes the first entry with the same ID.
        /// </summary>
        public void RemoveScreen(GameScreen screen) {
            if (isInitialized) {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Clears both lists without unloading any screen's content.
        /// </summary>
        public void RemoveAllScreens() {
            screens.Clear();
            screensToUpdate.Clear();
        }

        /// <summary>
        /// Returns a snapshot array, so callers can iterate while screens are added or removed.
        /// </summary>
        public GameScreen[] GetScreens() {
            return screens.ToArray();
        }
    }
    /// <summary>
    /// Popup that shows a message over a darkened backdrop and closes on a fresh press of A, B or
    /// Back from any of the four gamepads.
    /// </summary>
    class OkScreen : GameScreen {

        Microsoft.Xna.Framework.Graphics.Texture2D background;
        String message;
        Microsoft.Xna.Framework.Graphics.SpriteFont font;
        /// <summary>
        /// Indexed by PlayerIndex cast to int, 0 through 3.
        /// </summary>
        private Microsoft.Xna.Framework.Input.GamePadState[] currentGamePadState = new Microsoft.Xna.Framework.Input.GamePadState[4];
        private Microsoft.Xna.Framework.Input.GamePadState[] lastGamePadState = new Microsoft.Xna.Framework.Input.GamePadState[4];
        /// <summary>
        /// Identity used by Equals, so the screen manager's Contains and Remove treat OkScreens
        /// with the same ID as the same popup.
        /// </summary>
        int ID = 0;
        Microsoft.Xna.Framework.Vector2 aBtnPosition = new Microsoft.Xna.Framework.Vector2(500, 580);
        Microsoft.Xna.Framework.Vector2 okTxtPosition = new Microsoft.Xna.Framework.Vector2(570, 570);
        /// <summary>
        /// The tween's value scales the A button and the "Ok" text; Draw resets it when it
        /// completes so the animation repeats.
        /// </summary>
        private com.dreamwagon.axe.Tween aButtonTween = new com.dreamwagon.axe.Tween(1f, 1.1f, 1.2f, new com.dreamwagon.axe.Function(com.dreamwagon.axe.Function.PingPong));
        /// <summary>
        /// False until the first HandleInput call, which only records pad states. This keeps a
        /// button already held when the popup opened from counting as a new press and closing it
        /// straight away.
        /// </summary>
        bool inputCaptured = false;
        public OkScreen(String message, Microsoft.Xna.Framework.Graphics.SpriteFont font, int ID) : base() {
            this.IsPopup = true;
            this.message = message;
            this.font = font;
            this.ID = ID;
        }
        public override void LoadContent() {
            Microsoft.Xna.Framework.Content.ContentManager content = this.ScreenManager.Game.Content;
            background = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("UI\\darkness");
        }

        /// <summary>
        /// A press counts only on the edge, pressed now and not pressed last call. Since &amp;&amp;
        /// binds tighter than ||, each button is tested as its own current/last pair, and any one
        /// of the three closes the popup.
        /// </summary>
        public override void HandleInput() {
            for (Microsoft.Xna.Framework.PlayerIndex player = Microsoft.Xna.Framework.PlayerIndex.One; player <= Microsoft.Xna.Framework.PlayerIndex.Four; player++) {

                // The previous state is saved before reading the new one, so each call compares
                // against the state seen on the last call.
                lastGamePadState[(int)player] = currentGamePadState[(int)player];
                currentGamePadState[(int)player] = Microsoft.Xna.Framework.Input.GamePad.GetState(player);
                 if (inputCaptured) {
                     if (currentGamePadState[(int)player].Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                             lastGamePadState[(int)player].Buttons.B != Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                         currentGamePadState[(int)player].Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                            lastGamePadState[(int)player].Buttons.A != Microsoft.Xna.Framework.Input.ButtonState.Pressed ||
                         currentGamePadState[(int)player].Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                            lastGamePadState[(int)player].Buttons.Back != Microsoft.Xna.Framework.Input.ButtonState.Pressed) {
                                com.dreamwagon.axe.AudioManager.Play(AvatarMayhemAudio.MenuMove, AvatarMayhemAudio.Menu);
                             ExitScreen();

                     }
                 }             
            }
            inputCaptured = true;
      }
      public override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
          aButtonTween.Update(gameTime);
          if (aButtonTween.IsComplete()) {
              aButtonTween.Reset();
          }
          Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
          spriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.Immediate,Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied);

          // The backdrop texture is scaled by 256 from the top-left corner and tinted to 85%
          // opacity, dimming the screens drawn beneath it.
          spriteBatch.Draw(background, Microsoft.Xna.Framework.Vector2.Zero, null, new Microsoft.Xna.Framework.Color(1f, 1f, 1f, 0.85f),
                  0, Microsoft.Xna.Framework.Vector2.Zero, 256.0f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);

          // The outline pass draws first, so the white text sits on top of it, both centered on
          // the screen's center point.
          Fonts.DrawCenteredTextOutline(spriteBatch, font, message, com.dreamwagon.axe.GameProperties.ScreenCenterPoint, Microsoft.Xna.Framework.Color.Black, 1f, 4f);
          Fonts.DrawCenteredText(spriteBatch, font, message, com.dreamwagon.axe.GameProperties.ScreenCenterPoint, Microsoft.Xna.Framework.Color.White);
          spriteBatch.Draw(MainMenuScreen.AButton, aBtnPosition, null, Microsoft.Xna.Framework.Color.White, 0.0f,
                 Microsoft.Xna.Framework.Vector2.Zero, aButtonTween.Value, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1.0f);
          Fonts.DrawTextOutline(spriteBatch, Fonts.Orion36, "Ok", okTxtPosition, Microsoft.Xna.Framework.Color.Black, aButtonTween.Value, 3f);
          spriteBatch.DrawString(Fonts.Orion36, "Ok", okTxtPosition, Microsoft.Xna.Framework.Color.White, 0.0f,
                 Microsoft.Xna.Framework.Vector2.Zero, aButtonTween.Value, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1.0f);


          spriteBatch.End();
      }

      public override int GetHashCode() {
          Random random = new Random();

          return random.Next();
      }

      /// <summary>
      /// Two OkScreens are equal when their IDs match; null and objects of any other type are never
      /// equal.
      /// </summary>
      public override bool Equals(object o) {
          if (o == null)
              return false;

          OkScreen os = o as OkScreen;
          if (os == null)
              return false;

          return (os.ID == ID);
      }
    }
}
