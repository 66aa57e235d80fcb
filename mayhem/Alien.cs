/*
 * Controls one computer-driven enemy avatar. Each Update advances its animations and, on a timer,
 * starts a throw that spawns a pooled projectile. It picks a target (the controlling player when
 * that player's collision box overlaps the alien's awareness box, otherwise the world center),
 * turns to face it, and walks toward it under gravity. A local readyFlag is cleared when a throw
 * starts or while any uninterruptable animation is unfinished, and a cleared flag blocks the idle
 * switch, the run state and movement for that frame. The constructor picks the appearance at
 * random.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using TechCraftEngine.WorldEngine;

using com.dreamwagon.axe;

namespace mayhem
{
    public class Alien : Player
    {
        public Vector3 TargetPosition;
        public Vector3 Direction;
        public bool isActive;
        /// <summary>
        /// These are bounds in milliseconds for the throw interval. Reset draws timePerThrow with
        /// random.Next, whose upper bound is exclusive, so with these defaults the interval is 3000
        /// to 6999 ms.
        /// </summary>
        public int TIME_PER_THROW_MIN = 3000; 
        public int TIME_PER_THROW_MAX = 7000;
        public float timePerThrow;
        public float timePerThrowCounter = 0;

        /// <summary>
        /// These are offsets from the alien's position, not world coordinates. Update adds Position
        /// to every face each frame to build awareBox.
        /// </summary>
        public Bound3f awareBoxRef = new Bound3f(-20, 5, 20, 0, -20, 20);
        public Bound3f awareBox = new Bound3f();

        private int id;

        public enum AlienType : byte   { Alien1, Alien2, Alien3, Alien4, Alien5, Alien6 };

        public static byte ALIEN_MAX_HEALTH = 10;

        /// <summary>
        /// One generator is shared by every alien, so throw intervals and appearances all come from
        /// one sequence.
        /// </summary>
        public static Random random = new Random();

        /// <summary>
        /// The description is chosen before the renderer is built because the renderer is created
        /// from avatarDescription. timePerThrow is only drawn in Reset.
        /// </summary>
        public Alien(int id){
            this.id = id;
            animations = AvatarUtil.CreateAnimationData();

            createRandomAlien();
        
            avatarRenderer = new AvatarRenderer(avatarDescription);            
            currentEquipState = PlayerEquipState.Energy;
            Health = Alien.ALIEN_MAX_HEALTH;
        }

		/// <summary>
		/// Picks a fresh throw interval and restores full health. The throw counter and position
		/// are left untouched.
		/// </summary>
		public void Reset(){
			timePerThrow = random.Next(TIME_PER_THROW_MIN,TIME_PER_THROW_MAX);			
			Health = ALIEN_MAX_HEALTH;
		}
	
		public void LoadAlienAvatar(){
			if (avatarDescription.IsValid) {
                avatarRenderer = new AvatarRenderer(avatarDescription);
            }
		}
		
		public void Update(GameTime gameTime){			
			bool readyFlag = true;		
        	HeadPosition = Position + HeadPositionOffset;
			
			foreach(Tween anim in uninteruptableAnimations.Values){
				anim.Update(gameTime);
			}

			// Adds up elapsed milliseconds. For example, with timePerThrow at 4000 and about 16 ms
			// per frame, a throw restarts roughly every 250 frames.
			timePerThrowCounter += gameTime.ElapsedGameTime.Milliseconds;

			if (timePerThrowCounter > timePerThrow) {
				timePerThrowCounter = 0;
				PlayAnimation(PlayerAnimationType.Throw);
				uninteruptableAnimations[PlayerAnimationType.Throw].Reset();
				readyFlag = false;
			}


			// l and r follow X, n and f follow Z, and t and b follow Y.
			collisionBox.l = collisionBoxRef.l + Position.X;
			collisionBox.r = collisionBoxRef.r + Position.X;
			collisionBox.n = collisionBoxRef.n + Position.Z;
			collisionBox.f = collisionBoxRef.f + Position.Z;
			collisionBox.t = collisionBoxRef.t + Position.Y;
			collisionBox.b = collisionBoxRef.b + Position.Y;			
			
			awareBox.l = awareBoxRef.l + Position.X;
			awareBox.r = awareBoxRef.r + Position.X;
			awareBox.n = awareBoxRef.n + Position.Z;
			awareBox.f = awareBoxRef.f + Position.Z;
			awareBox.t = awareBoxRef.t + Position.Y;
			awareBox.b = awareBoxRef.b + Position.Y;


			// The alien aims 4 units off the player's position in X and Z rather than at the
			// player itself.
			if(awareBox.intersects(AvatarMayhemGame.controllingPlayer.collisionBox)){
				TargetPosition = AvatarMayhemGame.controllingPlayer.Position;
				TargetPosition.X -= 4;
				TargetPosition.Z -= 4;			
			}
			else {
				TargetPosition = Constants.WORLD_CENTER;							
			}



			
			throwTriggerCounter += gameTime.ElapsedGameTime.Milliseconds;
			
			// The projectile is spawned partway through the throw: only while the animation is
			// running and past throwTriggerTime, and no sooner than throwTriggerDelay ms after the
			// last spawn, because the counter restarts here.
			if(currentAnimationType == PlayerAnimationType.Throw 
				&& !uninteruptableAnimations[PlayerAnimationType.Throw].IsComplete() 
				&& uninteruptableAnimations[PlayerAnimationType.Throw].Time > throwTriggerTime 
				&& throwTriggerCounter > throwTriggerDelay){ 
				
				throwTriggerCounter = 0;
				AvatarMayhemAudio.PlayThrowSound(PlayerEquipState.Energy);				
			
				// Init receives the thrower. A projectile such as BombProjectile reads
				// bonesWorldSpace, which Draw last computed.
				Projectile proj = AvatarMayhemGame.getInstance().ProjectilePool[4].alloc();
				proj.Init(gameTime, this);
				AvatarMayhemGame.getInstance().projectileManager.Add(proj);
			}
					

			foreach(Tween anim in uninteruptableAnimations.Values){
				if(!anim.IsComplete()){
					readyFlag = false;
				}
			}


				

			bool isWalking = currentAnimationType == PlayerAnimationType.Run;
			
			AvatarYaw = GetRotation(Position, TargetPosition);

			getCurrentAnimation().Update(gameTime.ElapsedGameTime, isWalking);
			
			// 4/4/2011 added readyFlag so not to do many things at once 
			if(!isWalking && readyFlag){
				if(getCurrentAnimation().CurrentPosition == getCurrentAnimation().Length){
					PlayRandomIdle();
				}
			}

			// update movement and physics
			Direction.Normalize();
		
			// Movement follows the facing. With yaw 0, velocity is (0, Y, -forwardSpeed).
			Velocity.X = -(float)Math.Sin(AvatarYaw) * forwardSpeed;				
			Velocity.Z = -(float)Math.Cos(AvatarYaw) * forwardSpeed;				
	
			// prevent penetration
			if(Vector3.Distance(Position, Constants.WORLD_CENTER) < 90){
				// Within 90 units of the world center, horizontal motion stops, so aliens heading
				// for the center halt on a ring of that radius.
				Velocity.X = 0;				
				Velocity.Z = 0;
				
				// slide to a stop
				if(currentAnimationType == PlayerAnimationType.Run){
					PlayRandomIdle();
				}
			}
				
			// Play run
			if(Velocity.Length() > 0 && readyFlag){
				currentAnimationType = PlayerAnimationType.Run;
			} 
			
			//  gravity
			Velocity.Y += Constants.GRAVITY;
			// Gravity keeps accumulating. On or below the ground, only downward speed is
			// cancelled.
			if(Position.Y <= 0){
				if(Velocity.Y < 0){
					Velocity.Y = 0;
				}
			}
					
			// move
			if(readyFlag){
				Position += Velocity;
			}

			if(Position.Y <= 0){
				Position.Y = 0;
			}
		}

		public void Draw(Matrix view, Matrix Projection){
			// Refreshing bones here also supplies the spawn point for projectiles created by the
			// next Update.
			BonesToWorldSpace();
			
			Matrix world = Matrix.CreateRotationY(AvatarYaw) * Matrix.CreateTranslation(Position);
			
			avatarRenderer.World = world;
			avatarRenderer.View = view;
			avatarRenderer.Projection = Projection;
			avatarRenderer.Draw(getCurrentAnimation());
		}
		
		public void createRandomAlien(){
			switch( random.Next(7) )
			{
				case 0:					
					avatarDescription = new AvatarDescription(Alien1.getDescription());
					break;
				
				case 1:					
					avatarDescription = new AvatarDescription(Alien2.getDescription());
					break;
			
				case 2:					
					avatarDescription = new AvatarDescription(Alien3.getDescription());
					break;
				
				case 3:					
					avatarDescription = new AvatarDescription(Alien4.getDescription());
					break;
				
				case 4:					
					avatarDescription = new AvatarDescription(Alien5.getDescription());
					break;
				
				case 5:					
					avatarDescription = new AvatarDescription(Alien6.getDescription());
					break;
				
				case 6:					
					avatarDescription = new AvatarDescription(Alien7.getDescription());
					break;
				
				default:                    
					avatarDescription = new AvatarDescription(Alien1.getDescription());
					break;
			}
		}

        public float GetRotation(Vector3 source, Vector3 target)
        {
            // Atan2 of the vector from target to source gives the yaw. For example, source (0,0,0)
            // and target (0,0,-10) give Direction (0,0,10) and a yaw of 0.
            Direction = source - target;

            return (float)Math.Atan2(Direction.X, Direction.Z);
        }
	}
}
