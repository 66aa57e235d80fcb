/*
 * Plays whole matches in the shared game through its menus and the keys that drive the virtual
 * pad, with direct calls on the world, the builder, projectiles and the player where a test needs
 * exact positions. The game, its controlling player and static state such as camera offsets and
 * the alien list outlive each test, so each test starts its own match with StartMatch and clears
 * the ground it uses with StandInClearing. Build makes worlds apart from the match to compare
 * generated cities by seed. Game time is read from the game by reflection, so timing checks
 * measure simulated time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using mayhem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TechCraftEngine.WorldEngine;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class MatchTests
    {
        /// <summary>
        /// These properties read the game on each access and are not cached, so every use sees the
        /// objects of the match that is running now.
        /// </summary>
        private static AvatarMayhemGame Game { get { return GameDriver.Game; } }
        private static Player Me { get { return AvatarMayhemGame.controllingPlayer; } }
        private static World BlockWorld { get { return Game.sandbox.data.blockWorld; } }

        /// <summary>Offline Game, then Start Game with the given type; returns once the world is shown.</summary>
        private static void StartMatch(GameType type)
        {
            MenuTests.MainMenu();
            // The game type is set before Start Game is chosen, so the new match is built with it.
            Game.sessionSettings.gameType = type;
            MenuTests.Choose(0);
            MenuTests.Choose(2);
            // World building can take many frames, so this waits up to 1200 of them for the
            // sandbox to join the components. The asserts after it fail if the wait ran out.
            for (int i = 0; i < 1200 && !Game.Components.Contains(Game.sandbox); i++) GameDriver.Frames(1);
            Assert.Contains(Game.sandbox, Game.Components);
            Assert.DoesNotContain(Game.screenManager, Game.Components);
        }

        /// <summary>An empty square of ground around the point, with the player standing on it facing -Z.</summary>
        private static void StandInClearing(float x, float z)
        {
            // Columns from (int)x - 8 up to x + 8 are cleared, from y 0 to 59. For x = 64.5 that
            // is bx 56 through 72, 17 columns, and likewise in z.
            for (int bx = (int)x - 8; bx < x + 8; bx++)
                for (int bz = (int)z - 8; bz < z + 8; bz++)
                    for (int y = 0; y < 60; y++)
                        BlockWorld.RemoveBlock(bx, y, bz);
            // Y 0 puts the player on the ground. Zeroed velocity and yaw 0 make them stand still
            // facing -Z, and the five frames let the game take in the new state.
            Me.Position = new Vector3(x, 0, z);
            Me.Velocity = Vector3.Zero;
            Me.AvatarYaw = 0;
            GameDriver.Frames(5);
        }

        private static List<BlockSavable> Build(int builder, int seed)
        {
            // A separate World is built here, so the match's world is left as it is.
            World world = new World(Game);
            world.Initialize();
            MayhemBuilder mayhemBuilder = AssetLibrary.architectureBuilders[builder].newInstance(seed);
            mayhemBuilder.messageRelay = new MessageRelay();
            world.BuildRegions(mayhemBuilder);
            return world.getSavableBlocks();
        }

        private static bool Same(List<BlockSavable> a, List<BlockSavable> b)
        {
            // Zip stops at the end of the shorter list, so the count check is needed to stop a
            // prefix from passing as the same. Blocks are compared in order.
            return a.Count == b.Count && a.Zip(b, (x, y) => x.X == y.X && x.Y == y.Y && x.Z == y.Z && x.Type == y.Type).All(same => same);
        }

        [Fact]
        public void TheSameSeedBuildsTheSameCityAndAnotherSeedAnotherMetropolis()
        {
            List<BlockSavable> metropolis = Build(0, 123456789);
            Assert.NotEmpty(metropolis);
            // Generation must depend only on the seed: the same seed twice gives identical lists,
            // and another seed gives a different city.
            Assert.True(Same(metropolis, Build(0, 123456789)));
            Assert.False(Same(metropolis, Build(0, 987654321)));

            List<BlockSavable> tower = Build(1, 123456789);
            Assert.True(Same(tower, Build(1, 123456789)));
            // Builder 1 is only checked for repeatability and for holding RadioactiveGreen blocks.
            Assert.Contains(tower, b => b.Type == BlockType.RadioactiveGreen);
        }

        [Fact]
        public void AnOfflineGameBuildsTheCityAndPutsThePlayerInAnEmptyColumn()
        {
            StartMatch(GameType.Sandbox);
            Assert.True(BlockWorld.getTotalBlocks() > 1000);
            // The spawn point's column is read at y 0, at the player's truncated x and z, and must
            // be air.
            Assert.Equal(BlockType.Air, BlockWorld.BlockAtPoint(new Vector3((int)Me.Position.X, 0, (int)Me.Position.Z)));
            Assert.Equal(Player.MAX_HEALTH, Me.Health);
        }

        [Fact]
        public void TheHammerBuildsTheSelectedTypeInThePickedCell()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(64.5f, 64.5f);
            Me.currentEquipState = PlayerEquipState.Build;
            // The camera looks down over the player, so the pick lands on the ground beyond it.
            AutoAdjustingCamera.yOffset = 3f;
            AutoAdjustingCamera.zOffset = -3f;
            // E is the pad's right shoulder button. The three frames after the press let the
            // picker update before its cell is read.
            GameDriver.Press(Keys.E);
            GameDriver.Frames(3);
            Vector3 cell = Me.builder.blockPrevious;
            Assert.True(Me.builder.blockInBounds && !Me.builder.blockCollidesWithPlayer);

            // X is the pad's X button, which the test expects to build the selected type in
            // blockPrevious, the empty cell in front of the picked one.
            GameDriver.Press(Keys.X);

            // blockPrevious is a cell corner, so half a unit is added to read the block at the
            // cell's centre.
            Assert.Equal((BlockType)Me.builder.selectedBlock, BlockWorld.BlockAtPoint(cell + new Vector3(0.5f)));
        }

        [Fact]
        public void TheBuilderRefusesThePlayersOwnCellAndCellsPastTheBuildBounds()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(40.5f, 40.5f);
            AutoAdjustingCamera above = new AutoAdjustingCamera { Direction = Vector3.Up };

            // With a camera straight above the player looking up, the test expects the picked cell
            // to overlap the player, flagged in red.
            above.Position = Me.Position + new Vector3(0, 6, 0);
            Me.builder.UpdatePicker(Game.sandbox.data, Me, above);
            Assert.True(Me.builder.blockCollidesWithPlayer);
            Assert.Equal(Color.Red, Me.builder.drawColor);

            // At x 126.5 the pick is in bounds and at 127.5 it is not, so the build bounds end
            // between cells 126 and 127 on x.
            above.Position = new Vector3(126.5f, 6, 40.5f);
            Me.builder.UpdatePicker(Game.sandbox.data, Me, above);
            Assert.True(Me.builder.blockInBounds);
            above.Position = new Vector3(127.5f, 6, 40.5f);
            Me.builder.UpdatePicker(Game.sandbox.data, Me, above);
            Assert.False(Me.builder.blockInBounds);

            // A slanting ray finds a block it only clips, and the air cell beside its face.
            BlockWorld.AddBlock(41, 7, 41, BlockType.CinderBrick);
            AutoAdjustingCamera slanting = new AutoAdjustingCamera { Direction = new Vector3(-1, 0, -0.5f), Position = new Vector3(40.5f, 6.5f, 40.5f) };
            Me.builder.UpdatePicker(Game.sandbox.data, Me, slanting);
            Assert.Equal(new Vector3(41, 7, 41), Me.builder.blockSelected);
            // blockPrevious differs from blockSelected by one in z, the cell on the block's -Z
            // side.
            Assert.Equal(new Vector3(41, 7, 40), Me.builder.blockPrevious);
        }

        [Fact]
        public void AThrownRockRemovesTheBlockItHits()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(64.5f, 64.5f);
            // The brick is one cell up and 4.5 units in front of the player, who faces -Z after
            // StandInClearing.
            BlockWorld.AddBlock(64, 1, 60, BlockType.CinderBrick);
            Me.currentEquipState = PlayerEquipState.Rocks;

            GameDriver.Press(Keys.X);
            // The rock needs frames to fly, so this waits up to 120 frames or until the cell is
            // empty.
            for (int i = 0; i < 120 && BlockWorld.SolidAtPoint(new Vector3(64.5f, 1.5f, 60.5f)); i++) GameDriver.Frames(1);

            Assert.False(BlockWorld.SolidAtPoint(new Vector3(64.5f, 1.5f, 60.5f)));
        }

        [Fact]
        public void ABombLeavesACraterAndAnUnsupportedColumnFalls()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(40.5f, 40.5f);
            // A five-block column at (36, 0..4, 36) and a 3 by 3 slab at y 1 centred on (44, 1,
            // 44) are set up.
            for (int y = 0; y < 5; y++) BlockWorld.AddBlock(36, y, 36, BlockType.CinderBlock);
            for (int x = 43; x < 46; x++) for (int z = 43; z < 46; z++) BlockWorld.AddBlock(x, 1, z, BlockType.CinderBlock);
            int before = BlockWorld.getTotalBlocks();

            BombProjectile bomb = new BombProjectile { Position = new Vector3(44.5f, 1.5f, 44.5f) };
            // One Update of a bomb at the slab's middle cell sets off the blast. Destruct then
            // removes the column's base, leaving the blocks above it unsupported.
            bomb.Update(new GameTime(), Matrix.Identity, Matrix.Identity, BlockWorld);
            Game.blockManager.Destruct(new Vector3(36.5f, 0.5f, 36.5f), BlockWorld, true);
            // 150 frames give the column time to fall.
            GameDriver.Frames(150);

            Assert.False(BlockWorld.SolidAtPoint(new Vector3(44.5f, 1.5f, 44.5f)));
            for (int y = 0; y < 5; y++) Assert.False(BlockWorld.SolidAtPoint(new Vector3(36.5f, y + 0.5f, 36.5f)));
            // At least 6 blocks must go: the slab's centre and the 5 column cells checked above.
            Assert.True(BlockWorld.getTotalBlocks() <= before - 6);
        }

        [Fact]
        public void ThePlayerCannotWalkIntoABlock()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(64.5f, 64.5f);
            for (int x = 62; x < 67; x++) for (int y = 0; y < 3; y++) BlockWorld.AddBlock(x, y, 62, BlockType.CinderBrick);
            // Pausing keeps the game's own updates from moving the player, so only the 60 direct
            // UpdatePosition steps of 16 ms move them.
            Game.Paused = true;

            for (int i = 0; i < 60; i++)
            {
                Me.Velocity = new Vector3(0, Me.Velocity.Y, -Player.forwardSpeed);
                Me.UpdatePosition(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(16)), BlockWorld);
            }

            // The wall fills z 62 to 63, so ending between 63 and 64 means the player stopped in
            // front of its face.
            Assert.True(Me.Position.Z > 63f);
            Assert.True(Me.Position.Z < 64f);
            Game.Paused = false;
        }

        [Fact]
        public void AHitTakesTenHealthAndAtZeroThePlayerFaintsThenRespawns()
        {
            StartMatch(GameType.Sandbox);
            Me.hit();
            // The test expects one hit to leave 30 health.
            Assert.Equal(30, Me.Health);
            // Health 10 makes the next hit bring it to 0.
            Me.Health = 10;
            Me.hit();
            // The private game time is read by reflection, so the respawn delay is measured in the
            // time the game's updates receive and not in wall time.
            GameTime time = (GameTime)typeof(Game).GetField("_gameTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            System.TimeSpan start = time.TotalGameTime;
            GameDriver.Frames(2);

            Assert.True(Me.fragged);
            Assert.Equal(1, Me.fragScore);
            Assert.Contains(Game.sandbox.notifications.notifications, n => n.message.ToString() == Me.gamer.Gamertag + NotifyQueue.frag);

            // Up to 400 frames are allowed for the faint to end.
            for (int i = 0; i < 400 && Me.fragged; i++) GameDriver.Frames(1);
            Assert.False(Me.fragged);
            // The faint must last fragTimeSeconds, with half a second allowed for frame steps.
            Assert.InRange((time.TotalGameTime - start).TotalSeconds, Player.fragTimeSeconds, Player.fragTimeSeconds + 0.5);
            Assert.Equal(Player.MAX_HEALTH, Me.Health);
        }

        [Fact]
        public void CityDefenseDropsAnAlienAfterFifteenSecondsAndOneHitKillsIt()
        {
            StartMatch(GameType.CityDefense);
            Assert.Empty(AlienManager.aliens);
            // The drop counter is kept between matches, so an earlier City Defense game would have
            // moved it; the drop is timed in the game time that the game's updates receive.
            typeof(AlienManager).GetField("nextDropCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
            GameTime time = (GameTime)typeof(Game).GetField("_gameTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            System.TimeSpan start = time.TotalGameTime;
            while (AlienManager.aliens.Count == 0 && (time.TotalGameTime - start).TotalSeconds < 30) GameDriver.Frames(1);
            // The accepted window of 14 to 17 seconds allows for frame timing around the
            // fifteen-second drop.
            Assert.InRange((time.TotalGameTime - start).TotalSeconds, 14, 17);
            Alien alien = Assert.Single(AlienManager.aliens);

            com.dreamwagon.axe.Bound3f box = alien.collisionBox;
            // The blast is placed at the centre of the alien's collision box, found as the
            // midpoint of each pair of faces, so a single update hits it.
            EnergyBlastProjectile blast = new EnergyBlastProjectile { Position = new Vector3((box.l + box.r) / 2, (box.b + box.t) / 2, (box.n + box.f) / 2), throwTime = 1000 };
            blast.Update(new GameTime(), Matrix.Identity, Matrix.Identity, BlockWorld);
            GameDriver.Frames(2);

            Assert.DoesNotContain(alien, AlienManager.aliens);
        }

        [Fact]
        public void ThePauseMenuStopsTheSimulationAndQuitReturnsToTheMainMenu()
        {
            StartMatch(GameType.Sandbox);
            StandInClearing(64.5f, 64.5f);
            // Enter is the pad's Start button, which pauses the match.
            GameDriver.Press(Keys.Enter);
            Assert.True(Game.Paused);
            // The player is put 20 units up. An unchanged height after 15 frames shows that
            // gravity and the simulation are stopped.
            Me.Position = new Vector3(64.5f, 20, 64.5f);
            GameDriver.Frames(15);
            Assert.Equal(20, Me.Position.Y);

            // K pushes the left stick down on the pad. Two held moves and two Space presses (the
            // pad's A button) must end on the main menu, as the asserts below require.
            GameDriver.Hold(Keys.K, 6);
            GameDriver.Frames(15);
            GameDriver.Hold(Keys.K, 6);
            GameDriver.Press(Keys.Space);
            GameDriver.Press(Keys.Space);

            Assert.Contains(Game.screenManager, Game.Components);
            Assert.DoesNotContain(Game.sandbox, Game.Components);
            Assert.IsType<MainMenuScreen>(Game.screenManager.GetScreens().Last());
        }

        [Fact]
        public void SigningOutThePlayingProfileReturnsToPressStart()
        {
            StartMatch(GameType.Sandbox);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer = Microsoft.Xna.Framework.GamerServices.SignedInGamer.At(PlayerIndex.One);
            // Signing out the profile at PlayerIndex.One must end the match and return to Press
            // Start with that gamer removed.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.RaiseSignedOut(gamer);
            GameDriver.Frames(2);

            Assert.Contains(Game.screenManager, Game.Components);
            Assert.Equal(MainMenuState.PressStart, Game.mainMenuScreen.mainMenuState);
            Assert.Same(Game.mainMenuScreen, Assert.Single(Game.screenManager.GetScreens()));
            Assert.DoesNotContain(PlayerIndex.One, Game.gamers.Keys);

            // The gamer is signed back in, so later tests in the shared game still have a profile
            // at PlayerIndex.One.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.RaiseSignedIn(gamer);
        }
    }
}
