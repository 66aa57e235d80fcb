/*
 * Runs and draws the main play world. Update reads the gamepad and advances the frag fade. When
 * not paused, it updates aliens (CityDefense only), notifications, the camera and every player in
 * the session, then the local player's position, projectiles, particles, blocks, and death and
 * respawn. Local input and building run every frame, paused or not, and a paused game updates the
 * pause screen instead. Draw wraps everything in the bloom pass: skyboxes, landscape, players,
 * aliens, HUD, builder preview, projectiles, particles, the minimap, notifications with the white
 * fade overlay, and the pause screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

using TechCraftEngine;
using TechCraftEngine.WorldEngine;

using com.dreamwagon.axe;

namespace mayhem {
    public class AvatarSandboxWorld : Microsoft.Xna.Framework.DrawableGameComponent {
        MapEditor.Skybox skybox;
		MapEditor.Skybox skylinebox;

		public AlienManager alienManager = new AlienManager();
		
        public static Random random = new Random();
		
		public MapEditor.MapData data;

		Vector3 skylineView = new Vector3();

		PauseScreen PauseScreen;
		
        private GamePadState currentGamePadState, lastGamePadState;

		/// <summary>
		/// Its Value becomes the alpha of the full-screen white overlay. It is cast to a byte in
		/// Update.
		/// </summary>
		Tween fragFade = new Tween(0, 245, 2.1f, new Function(Function.PingPong));
		private Color fadeColor = new Color(255, 255, 255, 0);

		public AutoAdjustingCamera camera = new AutoAdjustingCamera();
		public NotifyQueue notifications = new NotifyQueue();
		/// <summary>
		/// randomPosition reuses this vector, so Y keeps whatever it holds (0 at first) and each
		/// call only rewrites X and Z.
		/// </summary>
		Vector3 position = new Vector3();

		public AvatarSandboxWorld(Microsoft.Xna.Framework.Game game)
			: base(game) {

			// Building the world unpauses the game and resets aliens and the local player, so each
			// instance starts a fresh round.
			data = new MapEditor.MapData(AvatarMayhemGame.getInstance());

			// HUD
			this.PauseScreen = new PauseScreen(AvatarMayhemGame.getInstance().onlinePlay);
			AvatarMayhemGame.getInstance().Paused = false;

			alienManager.Reset();
			AvatarMayhemGame.controllingPlayer.Reset();
        }

        protected override void LoadContent() {
			skybox = AssetLibrary.skybox;
			skylinebox = AssetLibrary.skylinebox;
			skylinebox.size = 40;
        }

        public override void Update(GameTime gameTime) {
			lastGamePadState = currentGamePadState;
			currentGamePadState = GamePad.GetState(InputManager.controllingPlayer);

			// The fade advances even while paused, so an overlay already in progress keeps moving.
			fragFade.Update(gameTime);
			fadeColor.A = (byte)fragFade.Value;

			if (!AvatarMayhemGame.getInstance().Paused) {	

				if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense) {
					alienManager.Update(gameTime);
				}

				notifications.Update(gameTime);

				camera.Update(gameTime, data.blockWorld);


				// Update all of the Players
				foreach (Player p in AvatarMayhemGame.getInstance().psm.players.Values) {
					// Hit is cleared before the player's own Update, so it reflects only this
					// frame.
					p.Hit = false;

					// Only Walk advances the mesh with movement. When any other animation reaches
					// its end, the player drops into a random idle.
					bool animateMesh = p.currentAnimationType == PlayerAnimationType.Walk;
		
					p.getCurrentAnimation().Update(gameTime.ElapsedGameTime, animateMesh);

					if (!animateMesh) {
						if (p.getCurrentAnimation().CurrentPosition == p.getCurrentAnimation().Length) {
							p.PlayRandomIdle();
						}	
					}

					p.Update(gameTime);				

					if (p.isRemote) {
						p.UpdateRemote(gameTime, data.blockWorld);
					}

					// particle effect for death
					if (p.Health <= 0) {
						// While health stays at or below zero, a death particle is added every
						// frame, not once.
						ParticleSystemManager.particleSystems[ParticleSystemType.WobbleSledge].AddParticle(p.Position, Vector3.Zero);						
					}				
				}
			}

			// These run even when paused, unlike the simulation around them.
			AvatarMayhemGame.controllingPlayer.UpdateInput(gameTime, camera, data);
			AvatarMayhemGame.controllingPlayer.UpdateBuilder(data, camera);

			if (!AvatarMayhemGame.getInstance().Paused) {
				// local player
				
				AvatarMayhemGame.controllingPlayer.UpdatePosition(gameTime, data.blockWorld);
				
				AvatarMayhemGame.getInstance().projectileManager.Update(gameTime, camera.View, camera.Projection, data.blockWorld);
				
				AvatarMayhemGame.getInstance().particleSystemManager.Update(gameTime, camera.View, camera.Projection, data.blockWorld);

				AvatarMayhemGame.getInstance().blockManager.Update(gameTime, data.blockWorld);

				// Health at or below zero, or above MAX_HEALTH, counts as fragged, and horizontal
				// motion is stopped every frame until respawn.
				if (AvatarMayhemGame.controllingPlayer.Health <= 0 || AvatarMayhemGame.controllingPlayer.Health > Player.MAX_HEALTH) {
					AvatarMayhemGame.controllingPlayer.Velocity.X = 0;
					AvatarMayhemGame.controllingPlayer.Velocity.Z = 0;
					
					// The fragged flag limits scoring, the faint, the notification and the network
					// message to the first frame of a death.
					if (!AvatarMayhemGame.controllingPlayer.fragged) {
						AvatarMayhemGame.controllingPlayer.fragScore++;
						AvatarMayhemGame.controllingPlayer.fragged = true;
						AvatarMayhemGame.controllingPlayer.uninteruptableAnimations[PlayerAnimationType.Faint].Reset();
						notifications.AddNotification(NotifyType.FRAG, AvatarMayhemGame.controllingPlayer.gamer.Gamertag);

						AvatarMayhemGame.controllingPlayer.PlayAnimation(PlayerAnimationType.Faint);
						
						if (AvatarMayhemGame.getInstance().onlinePlay) {
							AvatarMayhemGame.getInstance().psm.messages.Add(Constants.PLAYER_FRAGGED);
						}
					}

					// The fade keeps restarting until the faint has run past Player.fadeStart, so
					// the flash starts from that point.
					if (AvatarMayhemGame.controllingPlayer.uninteruptableAnimations[PlayerAnimationType.Faint].Time < Player.fadeStart) {
						fragFade.Reset();
					}

					// Once the faint finishes, the player respawns with full health at a random
					// empty spot and with reset tweens.
					if (AvatarMayhemGame.controllingPlayer.uninteruptableAnimations[PlayerAnimationType.Faint].IsComplete()) {
						AvatarMayhemGame.controllingPlayer.Health = Player.MAX_HEALTH;
						AvatarMayhemGame.controllingPlayer.Position = randomPosition();
						AvatarMayhemGame.controllingPlayer.ResetTweens();
					}
				}

			} else {

				// update Paused screen
				this.PauseScreen.Update(gameTime);
			}

            base.Update(gameTime);
        }

		public override void Draw(GameTime gameTime) {
			AvatarMayhemGame.getInstance().bloom.BeginDraw();

			GraphicsDevice.Clear(Color.CornflowerBlue);
			
			// The frame's camera is copied into the game's shared camera before anything is drawn.
			AvatarMayhemGame.getInstance().Camera.View = camera.View;
			AvatarMayhemGame.getInstance().Camera.Projection = camera.Projection;
			AvatarMayhemGame.getInstance().Camera.SetPosition = camera.Position;

			// draw the skybox
			RasterizerState rs = GraphicsDevice.RasterizerState;

			// The skybox is drawn from inside, so culling is off for it. The saved rasterizer
			// state is restored right after.
			GraphicsDevice.RasterizerState = RasterizerState.CullNone;
			GraphicsDevice.BlendState = BlendState.AlphaBlend;
			
			skylineView = camera.Position;
			// The skyline box sits lower than the camera. For example, a camera at Y 20 gives
			// 17.4.
			skylineView.Y = camera.Position.Y * 0.87f;

			skybox.Draw(camera.View, camera.Projection, camera.Position);
			skylinebox.Draw(camera.View, camera.Projection, skylineView);
			
			GraphicsDevice.RasterizerState = rs;
			
			// Skybox drawing left alpha blending on, so opaque, depth-tested state is restored
			// before the landscape and avatars.
			GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
			GraphicsDevice.BlendState = BlendState.Opaque;
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;

			// draw the world landscape from the MapData component 
			data.draw(gameTime, GraphicsDevice, camera.View, camera.Projection);

			// draw bulk player data with local and remote players
			foreach (Player p in AvatarMayhemGame.getInstance().psm.players.Values) {
				// The world matrix is stored on every player, even those without a renderer.
				p.world = Matrix.CreateRotationY(p.AvatarYaw) * Matrix.CreateTranslation(p.Position);
			
				if (p.avatarRenderer != null) {
					p.avatarRenderer.World = p.world;
					p.avatarRenderer.View = camera.View;
					p.avatarRenderer.Projection = camera.Projection;
					p.avatarRenderer.Draw(p.getCurrentAnimation());
					// Bone matrices are refreshed after the body is drawn and before held items
					// are drawn.
					p.BonesToWorldSpace();
					p.DrawItems(gameTime, camera.View, camera.Projection);
				}
			}

			if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense) {
				alienManager.Draw(gameTime, camera.View, camera.Projection);
			}


			// Draw name tags, bars, etc	
			AvatarMayhemGame.controllingPlayer.DrawHud(gameTime);
			Hud.drawTags(camera.View, camera.Projection, camera.Position, camera.Direction);
			
			// The same states are set again after the HUD and tags, so the builder, projectiles
			// and particles start from them.
			GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
			GraphicsDevice.BlendState = BlendState.Opaque;
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;

			// Draw Building structures
			AvatarMayhemGame.controllingPlayer.DrawBuilder(gameTime, camera.View, camera.Projection);

			// draw projectiles
			AvatarMayhemGame.getInstance().projectileManager.Draw(gameTime, camera.View, camera.Projection);

			// draw particle systems
			AvatarMayhemGame.getInstance().particleSystemManager.Draw(gameTime, camera.View, camera.Projection);

			// mini map
			SpriteBatch sprite = AvatarMayhemGame.getInstance().screenManager.SpriteBatch;

			sprite.Begin();
			
			sprite.Draw(AssetLibrary.MiniMap, Hud.miniMapPosition, Color.White);

			Hud.miniMapIndex = 0;
			foreach (Player p in AvatarMayhemGame.getInstance().psm.players.Values) {
				// World X and Z are shifted by 32 and halved into minimap pixels. For example, X 0
				// maps to 16 and X 96 maps to 64, measured from Hud.miniMapPosition.
				Hud.miniMapPlayerPositions[Hud.miniMapIndex].X = (p.Position.X + 32) / 2;
				Hud.miniMapPlayerPositions[Hud.miniMapIndex].Y = (p.Position.Z + 32) / 2;
				sprite.Draw(AssetLibrary.MiniMapMarker, Hud.miniMapPosition + Hud.miniMapPlayerPositions[Hud.miniMapIndex], Hud.miniMapColors[Hud.miniMapIndex]);
				Hud.miniMapIndex++;
			}

			// ALIENS
			Hud.miniMapAlienIndex = 0;

			// Alien markers are drawn in red and only in CityDefense.
			if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense) {
				foreach (Player alien in AlienManager.aliens) {
					Hud.miniMapAlienPositions[Hud.miniMapAlienIndex].X = (alien.Position.X + 32) / 2;
					Hud.miniMapAlienPositions[Hud.miniMapAlienIndex].Y = (alien.Position.Z + 32) / 2;
					sprite.Draw(AssetLibrary.MiniMapMarker, Hud.miniMapPosition + Hud.miniMapAlienPositions[Hud.miniMapAlienIndex], Color.Red);
					Hud.miniMapIndex++;
				}
			}

			if (AvatarMayhemGame.DEBUG_MODE) {
				DebugHelper.DrawPlayerDebugInfo(AvatarMayhemGame.getInstance().psm.players, sprite);
			}
			sprite.End();


			// Notifications and the overlay use a separate immediate batch with non-premultiplied
			// blending. The overlay comes last, so it whitens everything drawn before it.
			sprite.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
			notifications.Draw(gameTime, sprite);
			sprite.Draw(AssetLibrary.Square, Constants.SCREEN_RECT, fadeColor);
			
			sprite.End();
			
			// PAUSE screen
			if (AvatarMayhemGame.getInstance().Paused) {
				this.PauseScreen.Draw(gameTime);
			}


			// This completes the bloom pass that BeginDraw opened at the start of Draw.
			AvatarMayhemGame.getInstance().bloom.Draw(gameTime);

            base.Draw(gameTime);
        }

		/// <summary>
		/// Draws integer X and Z from 0 up to WORLD_BUILD_MAX_XZ, excluding the max, and retries
		/// recursively until the block at that point is EMPTY.
		/// </summary>
		public Vector3 randomPosition() {
			position.X = random.Next(0, Constants.WORLD_BUILD_MAX_XZ);
			position.Z = random.Next(0, Constants.WORLD_BUILD_MAX_XZ);

			BlockType block = data.blockWorld.BlockAtPoint(position);

			if (block != BlockType.EMPTY) {
				return randomPosition();
			}

			return position;
		}
    }
}
