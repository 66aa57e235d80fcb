/*
 * Implements a thrown bomb that flies in the thrower's facing direction, rises and then falls
 * along a tween-driven arc, and trails sparks. It explodes when it enters a solid block, reaches
 * the ground or hits a player. The explosion carves blocks around the impact, emits explosion
 * particles, plays a sound and checks flash damage. In CityDefense it also tests ship and alien
 * collisions on every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe;

namespace mayhem {
	public class BombProjectile : Projectile {
		public const float speed = 0.15f;
		/// <summary>
		/// The sign of Value selects the flight phase in Update.
		/// </summary>
		public Tween arcTween = new Tween(0.05f, -0.003f, 0.9f);
		public float gravity = 0;
		public static Random random = new Random();
		private Vector3[] destructPoints = new Vector3[Constants.BOUNDING_BLOCK_COUNT];
		private bool[] destructFlags = new bool[Constants.BOUNDING_BLOCK_COUNT];

		public BombProjectile() {
			for (int i = 0; i < destructPoints.Length; i++) {
				destructPoints[i] = new Vector3();
			}
		}

		public override void Init(GameTime gameTime, Player player) {
			arcTween.Reset();

			gravity = 0;
			Id = 3;

			// The bomb starts at the bone the thrower's energy item is bound to, so it needs bone
			// matrices computed before Init.
			Matrix boneWorld = player.bonesWorldSpace[(int)player.energy.BoneBinding];

			Vector3 start = Vector3.Transform(Vector3.Zero, boneWorld);

			Position = start;

			Velocity = Vector3.Zero;

			// Horizontal speed is fixed at 0.15 per update along the thrower's yaw.
			Velocity.X = -(float)Math.Sin(player.AvatarYaw) * speed;
			Velocity.Z = -(float)Math.Cos(player.AvatarYaw) * speed;
		}

		public override void Update(GameTime gameTime, Matrix view, Matrix projection, World blockWorld) {
			arcTween.Update(gameTime);

			Position += Velocity;

			// Once the tween goes negative, its values pile up in gravity, so the fall speeds up.
			// For example, values of -0.001 and then -0.002 drop the bomb by 0.001 and then 0.003.
			if (arcTween.Value < 0) {
				gravity += arcTween.Value;
				Position.Y += gravity;
			} else {
				Position.Y += arcTween.Value;
			}

			ParticleSystemManager.particleSystems[ParticleSystemType.Spark].AddParticle(Position, Vector3.Zero);
			UpdateBounds();

			if (blockWorld.SolidAtPoint(Position) || Position.Y <= 0 || collidedWithPlayer) {
				

				// Blocks are carved only at or above ground level.
				if (Position.Y >= 0) {
					destruct(blockWorld);
				}

				IsCompleted = true;

				// fire some more particles
				int particleCount = random.Next(12, 50);
				
				for (int i = 0; i < particleCount; i++) {
					ParticleSystemManager.particleSystems[ParticleSystemType.Explosion].AddParticle(Position, Vector3.Zero);
				}

				AudioManager.Play(AvatarMayhemAudio.BombExplosion, AvatarMayhemAudio.Player);

				FlashPointCollidingWithPlayer(AvatarMayhemGame.controllingPlayer);

				if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense) {
					FlashPointCollidingWithAliens();
				}
			}

			// These run on every update, including the frame of the explosion.
			if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense) {
				CollidingWithShips();
				CollidingWithAliens();
			}
		}

		public override void Draw(GameTime gameTime, Matrix view, Matrix projection) {
			// Every bomb uses the controlling player's bomb model and scale, whoever threw it.
			Bomb bomb = AvatarMayhemGame.controllingPlayer.bomb;

			Matrix world = Matrix.CreateScale(bomb.Scale) * Matrix.CreateTranslation(Position);


			foreach (ModelMesh mesh in bomb.model.Meshes) {
				foreach (BasicEffect effect in mesh.Effects) {
					effect.EnableDefaultLighting();

					effect.World = world;

					effect.View = view;
					effect.Projection = projection;
				}

				mesh.Draw();
			}

		}

		private void destruct(World blockWorld) {
			// Each bounding-grid offset independently has a one-in-two chance of being carved.
			int destructSize = random.Next(6, 21);


			for (int d = 0; d < destructFlags.Length; d++) {
				if (random.Next(2) == 0) {
					destructFlags[d] = true;
				} else {
					destructFlags[d] = false;
				}
			}
			
			AvatarMayhemGame.getInstance().blockManager.Destruct(Position, blockWorld, forControllingPlayer);
			AvatarMayhemGame.getInstance().blockManager.Destruct(Position, random.Next(32, 90), blockWorld, false, forControllingPlayer);
						
			// Only reached with Y at or above 0, so the truncation is 0 for Y in [0, 1).
			int startPoint = ((int)Position.Y == 0) ? 9 : 0; // if this point is on the ground level, don't worry about destructing the bottom part of the blocks around it (Only on ground level though)

			for (int i = startPoint; i < Constants.BOUNDING_BLOCK_COUNT; i++) {
				if (destructFlags[i]) {
					destructPoints[i] = Position + Constants.boundingGrid[i];
					AvatarMayhemGame.getInstance().blockManager.Destruct(destructPoints[i], random.Next(32, 90), blockWorld, false, forControllingPlayer);
				}
			}
		}
	}
}
