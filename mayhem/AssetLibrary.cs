/*
 * Loads the game's textures, models, particle systems, block texture packs, city builders and
 * skyboxes into static fields, so other code reads them through the class without holding a
 * content manager. LoadContent has to run before any of these fields is read: until then the
 * single fields are null, and the arrays exist but hold null entries. The particle systems are
 * built against the game's singleton instance and initialized as soon as they are created, so each
 * effect is one shared object. Item icons sit in an array indexed by the item type enum cast to
 * int.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MapEditor;


namespace mayhem
{
    public class AssetLibrary
    {
        public static Skybox skybox;
        public static Skybox skylinebox;

        public static Texture2D Controls;
        public static Texture2D Heart;
        public static Texture2D HeartEmpty;
        public static Texture2D MiniMap;
        public static Texture2D MiniMapMarker;
        public static Texture2D Square;
        public static Texture2D JetpackIcon;
        public static Texture2D JetpackBar;
        public static Texture2D JetpackBarEmpty;
        public static Texture2D FragIcon;
        public static Texture2D DestructIcon;
        public static Texture2D ItemSelector;

        /// <summary>
        /// Five slots, filled in LoadContent by casting Item.ItemType values (Hammer, Rock, Bottle,
        /// Bomb, Energy) to int, so an item type whose int value is 5 or more would throw when used
        /// as an index here.
        /// </summary>
        public static Texture2D[] ItemIcons = new Texture2D[5];

        public static Model hammer;
        public static Model rock;
        public static Model bottle;
        public static Model bomb;
        public static Model ball;
        public static Model jetpack;

        public static Model Destroyer;

        public static JetPackTrail jetpackTrail;
        public static EnergyBlast energyBlast;
        public static EnergyBlastThrownParticles energyBlastThrow;
        public static Explosion explosion;
        public static BuildingFragments fragments;
        public static MoltovFlame moltovFlame;
        public static Spark spark;
        public static Stars stars;
        public static Dust dust;
        public static ShipPortalEnergy shipPortal;
        public static ShipThruster shipThruster;

        /// <summary>
        /// Two packs; LoadContent writes each pack's index to match its array slot, so a pack can
        /// report which entry it is.
        /// </summary>
        public static CubeTexturePack[] cubeTexturePacks = new CubeTexturePack[2];
        /// <summary>
        /// Same layout as the texture packs: slot 0 holds the Metropolis generator and slot 1 the
        /// GiantTower generator, each with its index set to match its slot.
        /// </summary>
        public static ArchitectureBuilder[] architectureBuilders = new ArchitectureBuilder[2];

        public static Texture2D menuBGSandbox;
        public static Texture2D menuBGAlien;

        /// <summary>
        /// ContentManager caches assets by name, so a second call hands back the same texture and
        /// model objects, but it builds new particle systems and skyboxes. A missing asset makes
        /// Load throw, which stops the loads that come after it.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            Controls = content.Load<Texture2D>("UI\\Controls");

            menuBGSandbox = content.Load<Texture2D>(@"UI\Menu\menuBG");
            menuBGAlien = content.Load<Texture2D>(@"UI\Menu\menuBGAlien");

            Heart = content.Load<Texture2D>(@"UI/Hud/Heart");
            HeartEmpty = content.Load<Texture2D>(@"UI/Hud/HeartEmpty");
            MiniMap = content.Load<Texture2D>(@"UI/Hud/MiniMap");
            MiniMapMarker = content.Load<Texture2D>(@"UI/Hud/MiniMapMarker");

            Square = content.Load<Texture2D>(@"UI/square");

            JetpackIcon = content.Load<Texture2D>(@"UI/Hud/jetpackicon");
            JetpackBar = content.Load<Texture2D>(@"UI/Hud/jetpackbar");
            JetpackBarEmpty = content.Load<Texture2D>(@"UI/Hud/jetpackbarEmpty");
            FragIcon = content.Load<Texture2D>(@"UI/Hud/FragIcon");
            DestructIcon = content.Load<Texture2D>(@"UI/Hud/DestructIcon");

            Destroyer = content.Load<Model>(@"Models/Ship/Destroyer");

            hammer = content.Load<Model>(@"Items/Hammer/hammer_fbx");
            rock = content.Load<Model>(@"Items/Rock/Rock");
            bottle = content.Load<Model>(@"Items/Bottle/Bottle");
            bomb = content.Load<Model>(@"Items/Bomb/Bomb");
            ball = content.Load<Model>(@"Items/Ball/Ball");
            jetpack = content.Load<Model>(@"Items/Jetpack/jetpack_fbx");

            // Each pack pairs a block texture with a ground tile texture under a display name
            // shown as the pack's name.
            cubeTexturePacks[0] = new CubeTexturePack();
            cubeTexturePacks[0].index = 0;
            cubeTexturePacks[0].name = "Classic City";
            cubeTexturePacks[0].texture = content.Load<Texture2D>(@"Textures/Packs/ClassicCity");
            cubeTexturePacks[0].groundTexture = content.Load<Texture2D>(@"Tiles/city-ground");
            cubeTexturePacks[1] = new CubeTexturePack();
            cubeTexturePacks[1].index = 1;
            cubeTexturePacks[1].name = "Rainbow";
            cubeTexturePacks[1].texture = content.Load<Texture2D>(@"Textures/Packs/ColorWorld");
            cubeTexturePacks[1].groundTexture = content.Load<Texture2D>(@"Tiles/color-ground");

            architectureBuilders[0] = new ArchitectureBuilder();
            architectureBuilders[0].index = 0;
            architectureBuilders[0].name = "Metropolis";
            // The builder is a fresh generator object; Metropolis.newInstance can make further
            // copies from it.
            architectureBuilders[0].builder = new Metropolis();
            architectureBuilders[1] = new ArchitectureBuilder();
            architectureBuilders[1].index = 1;
            architectureBuilders[1].name = "Giant Tower";
            architectureBuilders[1].builder = new GiantTower();

            // Each effect needs the running game instance, so AvatarMayhemGame must already exist
            // when LoadContent is called, and Initialize runs right after construction so the
            // effect is ready before first use.
            jetpackTrail = new JetPackTrail(AvatarMayhemGame.getInstance(), content);
            jetpackTrail.Initialize();
            energyBlast = new EnergyBlast(AvatarMayhemGame.getInstance(), content);
            energyBlast.Initialize();
            energyBlastThrow = new EnergyBlastThrownParticles(AvatarMayhemGame.getInstance(), content);
            energyBlastThrow.Initialize();
            moltovFlame = new MoltovFlame(AvatarMayhemGame.getInstance(), content);
            moltovFlame.Initialize();
            explosion = new Explosion(AvatarMayhemGame.getInstance(), content);
            explosion.Initialize();
            spark = new Spark(AvatarMayhemGame.getInstance(), content);
            spark.Initialize();
            stars = new Stars(AvatarMayhemGame.getInstance(), content);
            stars.Initialize();
            fragments = new BuildingFragments(AvatarMayhemGame.getInstance(), content);
            fragments.Initialize();
            dust = new Dust(AvatarMayhemGame.getInstance(), content);
            dust.Initialize();
            shipPortal = new ShipPortalEnergy(AvatarMayhemGame.getInstance(), content);
            shipPortal.Initialize();
            shipThruster = new ShipThruster(AvatarMayhemGame.getInstance(), content);
            shipThruster.Initialize();

            // Icons are placed by enum value rather than in load order, so the HUD can look one up
            // straight from an item's type.
            ItemIcons[(int)Item.ItemType.Hammer] = content.Load<Texture2D>(@"UI/Hud/HammerIcon");
            ItemIcons[(int)Item.ItemType.Rock] = content.Load<Texture2D>(@"UI/Hud/RockIcon");
            ItemIcons[(int)Item.ItemType.Bottle] = content.Load<Texture2D>(@"UI/Hud/BottleIcon");
            ItemIcons[(int)Item.ItemType.Bomb] = content.Load<Texture2D>(@"UI/Hud/BombIcon");
            ItemIcons[(int)Item.ItemType.Energy] = content.Load<Texture2D>(@"UI/Hud/EnergyIcon");
            ItemSelector = content.Load<Texture2D>(@"UI/Hud/Selector");

            // The skyboxes load their own assets by name through the same content manager.
            skybox = new Skybox("Skyboxes/BlueSky", content);
            skylinebox = new Skybox("Skyboxes/CitySky", content);
        }

    }
}
