/*
 * Represents one avatar player: gamepad input, jetpack flight, gravity and block collision,
 * animation, bone matrices, thrown items and the on-screen HUD. UpdateInput reads the pad and sets
 * Velocity, equip state, animation and jetpack use. UpdatePosition, or UpdateRemote for
 * network-driven players, turns Velocity into Position and slides along blocks through
 * TryToMoveTo. Update advances the action tweens, moves collisionBox to the current Position and
 * spawns projectiles partway through a throw. The tweens in uninteruptableAnimations block new
 * actions until they finish, and each player's collisionBox is read by other players' TryToMoveTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using com.dreamwagon.axe;

using TechCraftEngine.WorldEngine;


namespace mayhem
{
    public class Player
    {
        /// <summary>
        /// Walking speed in world units per update. It is written straight into Velocity and is not
        /// scaled by elapsed time, so movement speed depends on frame rate.
        /// </summary>
        public const float forwardSpeed = 1f / 11f;
        /// <summary>
        /// Used both as the horizontal flying speed and as the left-stick dead zone in UpdateInput,
        /// where the stick must be pushed past 0.2 of its range before the player moves.
        /// </summary>
        public const float flyForwardSpeed = 0.2f;
        /// <summary>
        /// Each hit() removes 10, so four hits take a full player to zero. DrawHud draws one heart
        /// per 10 points, which gives four hearts.
        /// </summary>
        public const byte MAX_HEALTH = 40;
        /// <summary>
        /// Fuel runs from 0 to this value. Thrusting drains 0.1 per update and idling refills 0.07
        /// per update.
        /// </summary>
        public const float MAX_JETPACK_FUEL = 100f;
        /// <summary>
        /// In milliseconds, compared with jetpackWaitCounter. After the exhausted sound plays the
        /// counter drops to zero, so thrust stays locked for this long.
        /// </summary>
        private const float JETPACK_LOW_WAIT = 2100f;
        /// <summary>
        /// Compared with the Throw tween's Time to choose the release point of a projectile. It is
        /// also the duration of flyRunAnimationTween.
        /// </summary>
        public const float throwTriggerTime = 0.6f;
        /// <summary>
        /// Minimum gap in milliseconds between two projectile spawns, measured by
        /// throwTriggerCounter.
        /// </summary>
        public const float throwTriggerDelay = 450f;

        public PlayerIndex playerIndex;
        /// <summary>
        /// Holds the pad state read this frame.
        /// </summary>
        private GamePadState currentGamePadState;
        /// <summary>
        /// The pad state from the previous frame. Comparing it with currentGamePadState turns a
        /// held button into a single press for Start, the shoulders and Y.
        /// </summary>
        private GamePadState lastGamePadState;

        public Builder builder;
        
        public Gamer gamer;
        public GamerProfile profile;
        public Texture2D profileImage;
        public Matrix world;

        /// <summary>
        /// World-space matrix for each avatar bone, indexed by bone number and refilled by
        /// BonesToWorldSpace.
        /// </summary>
        public List<Matrix> bonesWorldSpace;

        /// <summary>
        /// When this tween completes, Update rewinds the Fly and Run animations to the start and
        /// restarts the tween. The two loops therefore restart every throwTriggerTime seconds.
        /// </summary>
        private Tween flyRunAnimationTween;

        public AvatarRenderer avatarRenderer;
        public AvatarDescription avatarDescription;
        /// <summary>
        /// Created lazily by getAnimations and indexed by the byte value of PlayerAnimationType.
        /// </summary>
        protected IAvatarAnimation[] animations;

        public Hammer hammer;
        public Rock rock;
        public Moltov moltov;
        public Bomb bomb;
        public Energy energy;
        public Jetpack jetpack;

        /// <summary>
        /// Slot index into the per-player HUD arrays. DrawHud resets it to zero each call.
        /// </summary>
        int pi = 0;
        /// <summary>
        /// Reused for score text on each HUD draw. A maximum capacity of 64 characters easily holds
        /// any int.
        /// </summary>
        StringBuilder fragScoreBuilder = new StringBuilder(64, 64);
        StringBuilder destructScoreBuilder = new StringBuilder(64, 64);

        /// <summary>
        /// Box relative to the player's origin. Update adds Position to each face to build
        /// collisionBox.
        /// </summary>
        public Bound3f collisionBoxRef = new Bound3f(-0.5f, 1.5f, 0.5f, 0f, -0.5f, 0.5f );
        /// <summary>
        /// World-space copy of collisionBoxRef, refreshed in Update and tested by other players'
        /// TryToMoveTo.
        /// </summary>
        public Bound3f collisionBox = new Bound3f();
        
        public byte Health = MAX_HEALTH;
        public float JetpackFuel = MAX_JETPACK_FUEL;
        /// <summary>
        /// Milliseconds spent off thrust. The jetpack only fires once this exceeds
        /// JETPACK_LOW_WAIT, and because it starts at zero the first thrust waits that long.
        /// </summary>
        public float jetpackWaitCounter = 0f;
        


        /// <summary>
        /// Ping-pongs between 32 and 255 over 0.3 s. The value becomes the alpha of the altitude
        /// warning text, and DrawHud restarts the tween whenever it completes so it keeps pulsing.
        /// </summary>
        Tween warningColorTween = new Tween ( 32, 255, 0.3f, new Function ( Function.PingPong ) );
        Color orange = Color.Orange;
        Color black = Color.Black;
        
        /// <summary>
        /// Any tween here that is not complete makes UpdateInput block actions, movement and the
        /// jetpack. It holds the SwingHammer and Throw tweens plus fragTween as the Faint entry.
        /// </summary>
        public Dictionary<PlayerAnimationType, Tween> uninteruptableAnimations = new Dictionary<PlayerAnimationType, Tween>();
        
        
        //network properties
        public int index = 0;
        /// <summary>
        /// Defaults to true. Update marks a projectile as the controlling player's only when this
        /// is false, and TryToMoveTo only tests against the boxes of players that have this set.
        /// </summary>
        public bool isBot = false;
        public bool isRemote = true;
        /// <summary>
        /// When false, UpdateRemote extrapolates a fall with gravity. It must be set true for a
        /// frame in which a packet arrived, and UpdateRemote clears it after each call.
        /// </summary>
        public bool packetThisFrame = false;


        //Fly and smoke trail
        public bool isFlying = false;
        /// <summary>
        /// Smoke trail particles drift slowly downward at this velocity.
        /// </summary>
        Vector3 smokeTrailVelocity = new Vector3( 0, -0.01f, 0 );
        /// <summary>
        /// Added to Position without being rotated by AvatarYaw, so the engines sit at fixed world
        /// offsets whatever way the avatar faces.
        /// </summary>
        Vector3 smokeLeftEngineOffset = new Vector3( -0.3f, 0.25f, -0.2f );
        Vector3 smokeRightEngineOffset = new Vector3( 0.3f, 0.25f, -0.2f );

        //hud position ,rect info
        Rectangle jetpackBarSourceRect = new Rectangle( 0, 0, 240, 16 );
        




        #region Context

        /// <summary>
        /// Its byte value indexes the animation array, so the enum order must match the array that
        /// AvatarUtil.CreateAnimationData builds.
        /// </summary>
        public PlayerAnimationType currentAnimationType = PlayerAnimationType.Idle1;
        /// <summary>
        /// Its byte value indexes Hud.itemIconPositions and the projectile pools. The Y button
        /// cycles it through values 0 to 4.
        /// </summary>
        public PlayerEquipState currentEquipState = PlayerEquipState.Build;
        Random random = new Random();
        #endregion

        #region Position
        /// <summary>
        /// Heading in radians. Movement uses -sin and -cos of this value for the X and Z velocity.
        /// </summary>
        public float AvatarYaw = 0.0f;
        /// <summary>
        /// The head sits 1.55 above Position and the feet 0.1 below it. UpdatePosition recomputes
        /// both points before its solidity checks, and stars() spawns its particles at
        /// HeadPosition.
        /// </summary>
        public Vector3 HeadPositionOffset = new Vector3 ( 0, 1.55f, 0 );
        public Vector3 HeadPosition = new Vector3 ( 0, 0, 0 );
        public Vector3 FootPositionOffset = new Vector3 ( 0, -0.1f, 0 );
        public Vector3 FootPosition = new Vector3 ( 0, 0, 0 );
        /// <summary>
        /// Scratch point used by UpdatePosition to climb out of a block when landing.
        /// </summary>
        public Vector3 PositionTestPoint = new Vector3 ( 0, 0, 0 );
        public Vector3 Position = new Vector3(0,0,0);
        public Vector3 Velocity = new Vector3(0,0,0);
        public static Vector3 CollisionOffset = new Vector3(0.25f,0.2f,0.25f);
        public static Vector3 TestX = new Vector3(0,0,0);
        public static Vector3 TestZ = new Vector3(0,0,0);
        public static Vector3 TestDirection = new Vector3(0,0,0);

        #endregion

        public bool avatarRequested = false;

        public int fragScore = 0;
        public int destructionScore = 0;
        /// <summary>
        /// Milliseconds since the last projectile spawn. It grows on every Update, so it can be far
        /// past the delay when a throw begins.
        /// </summary>
        protected float throwTriggerCounter = 0f;
        /// <summary>
        /// Milliseconds since the player last touched ground or fired the jetpack. Landing when it
        /// exceeds Constants.FALL_INJURE_TIME causes a hit and breaks the block underfoot.
        /// </summary>
        private float fallingTime = 0f;
        /// <summary>
        /// Reads the static fragTimeSeconds. Static fields are initialized before any instance
        /// exists, so the value is already 4.2 here even though it is declared later.
        /// </summary>
        private Tween fragTween = new Tween ( 0, 1, fragTimeSeconds );
        public static float fragTimeSeconds = 4.2f;
        public bool fragged = false;
        public static float fadeStart = 2.5f;
        public bool Hit = false;

        #region Ctors

        public Player()
        {
            init();
        }

        /// <summary>
        /// Position is set before init because init does not touch it.
        /// </summary>
        public Player(Vector3 position)
        {
           Position = position;
           init();
        }

        /// <summary>
        /// Needs AvatarMayhemGame.getInstance() to return a game with a GraphicsDevice, because the
        /// Builder is created from it.
        /// </summary>
        public void init(){
            hammer = new Hammer();
            rock = new Rock();
            energy = new Energy();
            moltov = new Moltov();
            jetpack = new Jetpack();
            bomb = new Bomb();
            
           
            // Filled with 71 identity matrices up front because BonesToWorldSpace writes by index
            // and never calls Add.
            bonesWorldSpace = new List<Matrix>( 71 ); //71 bones in an xbox avatar storage;
            for ( int i = 0; i < 71;i++ ) 
            bonesWorldSpace.Add ( Matrix.Identity ); 
            
            //Add uninterruptible animations
            Tween swingHammerTween = new Tween ( 0, 1, .8f );
            Tween throwTween = new Tween ( 0, 1, .9f );
            
            // Both tweens start out complete. Otherwise canDoAction in UpdateInput would be false
            // at spawn and block all input until they ran out.
            swingHammerTween.MakeComplete();
            throwTween.MakeComplete();

            uninteruptableAnimations.Add( PlayerAnimationType.SwingHammer, swingHammerTween );
            uninteruptableAnimations.Add( PlayerAnimationType.Throw ,throwTween );
            // The dictionary holds the same fragTween instance, so ResetTweens and the Update loop
            // act on this entry.
            uninteruptableAnimations.Add( PlayerAnimationType.Faint , fragTween);

            flyRunAnimationTween = new Tween ( 0, 1, throwTriggerTime );
  
            builder = new Builder ( AvatarMayhemGame.getInstance().GraphicsDevice );
        }

        #endregion

        /// <summary>
        /// Reset followed by MakeComplete leaves the Faint tween finished, so a respawned player is
        /// not locked out of input.
        /// </summary>
        public void ResetTweens()
        {
            fragged = false;
            fragTween.Reset();
            fragTween.MakeComplete();
        }


        /// <summary>
        /// Clears scores, health and the frag state. JetpackFuel, Position and Velocity keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            ResetTweens();
            fragScore = 0;
            destructionScore = 0;
            Health = MAX_HEALTH;
        }



        #region Animations and bones updating
        public IAvatarAnimation[] getAnimations()
        {
            // Each player builds its own animation array on first use and keeps it.
            if ( animations == null )
            {
               animations = AvatarUtil.CreateAnimationData(); 
            }
            return animations;
        }

        public IAvatarAnimation getCurrentAnimation()
        {
            return getAnimations() [ ( byte ) currentAnimationType ];
        }
        #endregion

       

        #region Draw and HUD

        /// <summary>
        /// Draws everything between a single Begin and End on the game's shared SpriteBatch.
        /// </summary>
        public void DrawHud ( GameTime gameTime )
        {
            SpriteBatch hudBatch = AvatarMayhemGame.getInstance().spriteBatch;
            hudBatch.Begin();
            //Draw Hearts
               Texture2D heart = AssetLibrary.Heart;
               // Runs for i = 0, 10, 20 and 30. Once one heart is empty, every later heart stays
               // empty. With Health 25 the hearts at 0, 10 and 20 are full and the one at 30 is
               // empty. With Health 20 only the first two are full.
               for ( int i = 0; i < MAX_HEALTH; i += 10 )
               {
                   if ( Health <= i ) { heart = AssetLibrary.HeartEmpty; }
                   hudBatch.Draw ( heart , Hud.heartPositions[i/10], null, Color.White, 0f,  Vector2.Zero, 0.75f, SpriteEffects.None, 1f );
               }
               //Jetpack Icon
               hudBatch.Draw(AssetLibrary.JetpackIcon, Hud.jetpackIconPos, Color.White );
               hudBatch.Draw(AssetLibrary.JetpackBarEmpty, Hud.jetpackBarPos, Color.White);
               // Fuel fraction times the full bar width. At 50 fuel the bar is cropped to half of
               // Hud.fuelBarWidth.
               int sourceWidth = (int)(((JetpackFuel / MAX_JETPACK_FUEL ) * Hud.fuelBarWidth ));
               jetpackBarSourceRect.Width = sourceWidth;
               hudBatch.Draw(AssetLibrary.JetpackBar, Hud.jetpackBarPos + Hud.jetpackBarOffset, jetpackBarSourceRect, Color.White, 0, Hud.jetpackBarOrigin, 1f, SpriteEffects.None, 0 );

               if ( Position.Y > Constants.WORLD_WARN_Y )     //Draw Altitude warning if flying too high
               {
                   warningColorTween.Update ( gameTime );
                   // Restarting the tween on completion makes the warning pulse continuously while
                   // the player is above the warning height.
                   if ( warningColorTween.IsComplete() ) { warningColorTween.Reset(); }
                   orange.A = ( byte ) warningColorTween.Value;
                   black.A = ( byte ) warningColorTween.Value;
                   // A black outline is drawn first and the orange text over it, both with the
                   // pulsing alpha.
                   Fonts.DrawTextOutline( hudBatch, Fonts.Orion18, Hud.jetpackAltWarningStr, Hud.jetpackAltWarningPos,black,1f, 2 );
                   hudBatch.DrawString ( Fonts.Orion18, Hud.jetpackAltWarningStr, Hud.jetpackAltWarningPos, orange ); 
               }
               //Current Items
               for ( int i = 0; i < AssetLibrary.ItemIcons.Length; i++ )
               {
                   hudBatch.Draw ( AssetLibrary.ItemIcons[i], Hud.itemIconPositions[i], Color.White );
               }

               // The selector frame is drawn over the icon slot of the current equip state.
               hudBatch.Draw ( AssetLibrary.ItemSelector, Hud.itemIconPositions[(byte)currentEquipState], Color.White );
        
               // pi advances for every player, including those with no profile image yet. Each
               // player therefore keeps the slot and colour matching its position in the players
               // collection.
               pi = 0;
               //Player Stats
               foreach ( Player player in AvatarMayhemGame.getInstance().psm.players.Values )
               {
                   if ( player.profileImage != null )
                   {
                       hudBatch.Draw ( AssetLibrary.Square, Hud.playerStatBGRects[pi], null, Hud.miniMapColors[pi] );
                       hudBatch.Draw ( player.profileImage, Hud.playerStatPositions[pi], null, Color.White, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f );
                       if ( AvatarMayhemGame.getInstance().ScoreFrags )
                       {
                           // Setting Length to zero empties the reused builder before the score is
                           // appended.
                           fragScoreBuilder.Length = 0;
                           fragScoreBuilder.Append ( player.fragScore );
                           hudBatch.Draw ( AssetLibrary.FragIcon, Hud.playerFragIconPositions[pi], null, Color.White, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f );
                           Fonts.DrawTextOutline ( hudBatch, Fonts.Orion18, fragScoreBuilder.ToString(), Hud.playerFragIconPositions[pi] + Hud.scoreOffset, black, 1f, 1.5f );
                           hudBatch.DrawString ( Fonts.Orion18, fragScoreBuilder, Hud.playerFragIconPositions[pi] + Hud.scoreOffset, Hud.miniMapColors[pi] );
                       }
                       if ( AvatarMayhemGame.getInstance().ScoreDestruction )
                       {
                           destructScoreBuilder.Length = 0;
                           destructScoreBuilder.Append ( player.destructionScore );
                           hudBatch.Draw ( AssetLibrary.DestructIcon, Hud.playerDestructIconPositions[pi], null, Color.White, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f );
                           Fonts.DrawTextOutline ( hudBatch, Fonts.Orion18, destructScoreBuilder.ToString(), Hud.playerDestructIconPositions[pi] + Hud.scoreOffset, black, 1f, 1.5f );
                           hudBatch.DrawString ( Fonts.Orion18, destructScoreBuilder, Hud.playerDestructIconPositions[pi] + Hud.scoreOffset, Hud.miniMapColors[pi] );
                       }
                   }
                   pi++;

               }
                   hudBatch.End();
        }

        public void DrawItems ( GameTime gameTime, Matrix view, Matrix projection )
        {
            // The jetpack is always drawn. After it, only the equipped item is drawn.
            jetpack.Draw ( gameTime, this, view, projection ); 
            switch ( currentEquipState )
            {
                case PlayerEquipState.Build:
                    hammer.Draw ( gameTime, this, view, projection ); break;
                case PlayerEquipState.Rocks:
                    rock.Draw ( gameTime, this, view, projection ); break;
                case PlayerEquipState.Moltov:
                    moltov.Draw ( gameTime, this, view, projection ); break;
                case PlayerEquipState.Bomb:
                    bomb.Draw ( gameTime, this, view, projection ); break;
                case PlayerEquipState.Energy:
                    energy.Draw ( gameTime, this, view, projection ); break;
            }

        }

        public void UpdateBuilder ( MapEditor.MapData data, AutoAdjustingCamera camera )
        {
           // The block picker is only updated while the hammer is equipped, so the builder's
           // target is stale in the other states.
           if ( currentEquipState == PlayerEquipState.Build )
           {  builder.UpdatePicker ( data, this , camera ); }
           
        }

        public void DrawBuilder ( GameTime gameTime, Matrix view, Matrix projection )
        {
            if( currentEquipState == PlayerEquipState.Build )
            {
                builder.Draw ( gameTime, AvatarMayhemGame.getInstance().GraphicsDevice, view, projection );
            }

        }

        
        #endregion

        public void UpdateRemote( GameTime gameTime, TechCraftEngine.WorldEngine.World blockWorld )
        {
             // With no fresh packet, a remote player who is falling faster than zero but not yet
             // at terminal velocity has gravity added. A rising remote player keeps the last
             // received upward speed.
             if ( !packetThisFrame )
            {
                if ( Math.Abs ( Velocity.Y ) > 0f && Velocity.Y > Constants.TERMINAL_VELOCITY )
                {
                    if ( Velocity.Y < 0f )  Velocity.Y += Constants.GRAVITY;
                }
            }
            
            // Y moves by velocity before X and Z. The floor at zero stands in for ground, since no
            // block check is done here.
            Position.Y += Velocity.Y; //adding fall extrapolation
            if ( Position.Y < 0f ) { Position.Y = 0f; } //ground for extrapolation.

            packetThisFrame = false;
            
            

            // Falls back to moving along Z alone, then X alone, so a player blocked on one axis
            // can still slide along a wall.
            if ( !TryToMoveTo ( Velocity, gameTime, blockWorld ) )
            { 
                // The X attempt runs even when the Z attempt succeeds, and it starts from the
                // position the Z move left behind.
                if ( !TryToMoveTo ( new Vector3 ( 0, 0, Velocity.Z ), gameTime, blockWorld ) )
                {

                }
                if ( !TryToMoveTo ( new Vector3 ( Velocity.X, 0, 0 ), gameTime, blockWorld ) )
                {

                }
            }

            


        }
 
        public void Update(GameTime gameTime)
        {
            // fragTween is the Faint entry, so this loop advances it once a frame.
            foreach ( Tween tween in  uninteruptableAnimations.Values ) tween.Update(gameTime);
            
             // Translates the reference box to the current Position so that other players'
             // movement checks see where this player is now.
             collisionBox.l = collisionBoxRef.l + Position.X;
             collisionBox.r = collisionBoxRef.r + Position.X;
             collisionBox.n = collisionBoxRef.n + Position.Z;
             collisionBox.f = collisionBoxRef.f + Position.Z;
             collisionBox.t = collisionBoxRef.t + Position.Y;
             collisionBox.b = collisionBoxRef.b + Position.Y;


            // Adds whole milliseconds of the frame's elapsed time.
            throwTriggerCounter += gameTime.ElapsedGameTime.Milliseconds;
            // A projectile spawns only while a Throw animation is still running, after the tween's
            // Time passes throwTriggerTime, and at least 450 ms after the previous spawn.
            if ( currentAnimationType == PlayerAnimationType.Throw && 
                 !uninteruptableAnimations[ PlayerAnimationType.Throw ].IsComplete() && 
                  uninteruptableAnimations[ PlayerAnimationType.Throw ].Time > throwTriggerTime &&
                  throwTriggerCounter > throwTriggerDelay 
               )
            {
                throwTriggerCounter = 0f;
                AvatarMayhemAudio.PlayThrowSound ( currentEquipState );
                
                // Takes a projectile from the pool matching the equip state, initializes it from
                // this player and gives it to the projectile manager.
                Projectile proj = AvatarMayhemGame.getInstance().ProjectilePool [ ( byte ) currentEquipState ].alloc();
                proj.Init ( gameTime, this  );
                // Only a non-remote player marks its projectiles as belonging to the controlling
                // player.
                if ( !isRemote )
                {
                    proj.forControllingPlayer = true;
                }
                AvatarMayhemGame.getInstance().projectileManager.Add ( proj );
            }
            
              
            flyRunAnimationTween.Update ( gameTime );
            if ( flyRunAnimationTween.IsComplete() )
            {
                getAnimations()[(byte)PlayerAnimationType.Fly].CurrentPosition = TimeSpan.Zero;
                getAnimations()[(byte)PlayerAnimationType.Run].CurrentPosition = TimeSpan.Zero;
                flyRunAnimationTween.Reset();
            }

            if ( isFlying )
            {
                // Two trail particles are added per update while flying, one for each engine.
                ParticleSystemManager.particleSystems [ ParticleSystemType.JetpackTrail ].AddParticle ( Position + smokeLeftEngineOffset, smokeTrailVelocity );
                ParticleSystemManager.particleSystems [ ParticleSystemType.JetpackTrail ].AddParticle ( Position + smokeRightEngineOffset, smokeTrailVelocity );
            }
               
        }
        
        

        public void UpdateInput(GameTime gameTime, AutoAdjustingCamera camera, MapEditor.MapData mapData ) 
        {
            // The previous state must be saved before the new read, or the edge checks below would
            // compare the state with itself.
            lastGamePadState = currentGamePadState;

            // Reads InputManager.controllingPlayer rather than playerIndex.
            currentGamePadState = GamePad.GetState(InputManager.controllingPlayer);

            Vector2 moveInputVector = currentGamePadState.ThumbSticks.Left;
            Vector2 cameraInputVector = currentGamePadState.ThumbSticks.Right;

            Boolean canDoAction = true;
            // One unfinished swing, throw or faint tween blocks actions, movement and the jetpack
            // for this frame.
            foreach ( Tween tween in uninteruptableAnimations.Values ) { if ( !tween.IsComplete() ) canDoAction = false; }
           
            // Start toggles pause once per press, and it works even during a locked animation.
            if ( ( currentGamePadState.Buttons.Start == ButtonState.Pressed ) && ( lastGamePadState.Buttons.Start != ButtonState.Pressed ) )
            {
                if ( AvatarMayhemGame.getInstance().Paused ) { AvatarMayhemGame.getInstance().Paused = false; }
                else { AvatarMayhemGame.getInstance().Paused = true; }
            }
            
            // The shoulder buttons cycle the builder's block type. They are not gated by pause or
            // by canDoAction, and the left shoulder wins if both are pressed.
            if ( ( currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed ) && ( lastGamePadState.Buttons.LeftShoulder != ButtonState.Pressed ) )
            {
               builder.prevBlock();
            }
            else if ((currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed) && ( lastGamePadState.Buttons.RightShoulder != ButtonState.Pressed ) )
            {
               builder.nextBlock();
            }

            if ( canDoAction && !AvatarMayhemGame.getInstance().Paused )
            {

                // X is not edge-detected. Holding it repeats the swing or throw each time the
                // previous tween completes.
                if ( currentGamePadState.Buttons.X == ButtonState.Pressed ){

                    if ( currentEquipState == PlayerEquipState.Build )
                    {
                        // Clearing canDoAction sends this frame's movement into the idle branch,
                        // which zeroes X and Z velocity. The animation is SwingHammer rather than
                        // Run, so no idle animation replaces the swing.
                        PlayAnimation ( PlayerAnimationType.SwingHammer );
                        uninteruptableAnimations[ PlayerAnimationType.SwingHammer ].Reset();
                        canDoAction = false;
                        // A block is placed only when the picker is inside the world and the block
                        // would not overlap the player.
                        if ( builder.blockInBounds && !builder.blockCollidesWithPlayer )
                        {  
                            // The block is built at builder.blockPrevious using the block type
                            // selected in the builder.
                            AvatarMayhemGame.getInstance().blockManager.Build ( builder.blockPrevious, builder.selectedBlock, mapData.blockWorld, true ); 
                        }
                    }
                    else
                    {
                        PlayAnimation ( PlayerAnimationType.Throw );
                        uninteruptableAnimations[ PlayerAnimationType.Throw ].Reset();
                        canDoAction = false;
                    }
                    
                    
                }

                if ( ( currentGamePadState.Buttons.Y == ButtonState.Pressed ) && ( lastGamePadState.Buttons.Y != ButtonState.Pressed ) )
                {
                    // Cycles through equip states 0 to 4 and wraps to 0. From state 4 it goes to
                    // 0.
                    int i = ( byte )currentEquipState;
                    i++;
                    if ( i > 4 ) { i = 0; }
                    currentEquipState = ( PlayerEquipState ) i;
                 
                }

                // The dead zone is flyForwardSpeed. A stick at length 0.15 counts as idle.
                if ( moveInputVector.Length() > flyForwardSpeed && canDoAction )
                {
                    // After normalizing, only the stick's direction matters. Speed is fixed below.
                    moveInputVector.Normalize();

                    //Write to vars:
                    float targetYaw = ( float ) Math.Atan2 ( moveInputVector.Y, moveInputVector.X ) + MathHelper.PiOver2 ;
                    // Adding the camera yaw makes the stick direction relative to the camera. With
                    // camera yaw 0, stick up (0,1) gives atan2 = pi/2, plus pi/2 gives pi, and the
                    // velocity becomes X = -sin(pi) = 0 and Z = -cos(pi) = 1.
                    targetYaw += camera.cameraYaw;
                    // Lerp(target, current, 0.01) returns target + (current - target) * 0.01,
                    // which is 99 percent of the way to the target. From 0 toward a target of 1.0
                    // the yaw becomes 0.99. No angle wrapping is done.
                    AvatarYaw = MathHelper.Lerp(targetYaw, AvatarYaw, 0.01f);
                    
                    if ( isFlying )
                    {
                        Velocity.X = -(float)Math.Sin( AvatarYaw ) * flyForwardSpeed;
                        Velocity.Z = -(float)Math.Cos( AvatarYaw ) * flyForwardSpeed;
                    }
                    else
                    {
                        Velocity.X = -(float)Math.Sin( AvatarYaw ) * forwardSpeed;
                        Velocity.Z = -(float)Math.Cos( AvatarYaw ) * forwardSpeed;
                    }

                    // At each world edge only the velocity component pointing outward is zeroed,
                    // so the player can still slide along the edge or move back in.
                    if ( Velocity.X > 0f )
                    {
                        if ( Position.X >= Constants.WORLD_MAX_XZ ) { Velocity.X = 0f; }
                    }
                    else if ( Velocity.X < 0f )
                    {
                        if ( Position.X <= Constants.WORLD_MIN_XZ ) { Velocity.X = 0f; }
                    }

                    if ( Velocity.Z > 0f )
                    {
                        if ( Position.Z >= Constants.WORLD_MAX_XZ ) { Velocity.Z = 0f; }
                    }
                    else if ( Velocity.Z < 0f )
                    {
                        if ( Position.Z <= Constants.WORLD_MIN_XZ ) { Velocity.Z = 0f; }
                    }
               
                    currentAnimationType = PlayerAnimationType.Run;
                    
                    // Footsteps play only when Velocity.Y is exactly zero, meaning neither rising
                    // nor falling, and when the audio throttle allows the walking sound.
                    if ( Velocity.Y == 0f && AvatarMayhemGame.getInstance().mayhemAudio.canPlay( RepeatableSounds.WalkingSound ) )
                    {
                        Audio audio = AvatarMayhemAudio.FootstepsQueue.GetAudio();
                        AudioManager.Play ( audio, AvatarMayhemAudio.Player );
                    }
                }
                else //will be idle
                {
                    Velocity.X = 0f;
                    Velocity.Z = 0f;
                    // The idle animation starts only when coming out of Run, so Fly, swing and
                    // throw animations are not cut off.
                    if ( currentAnimationType == PlayerAnimationType.Run )
                    {
                        PlayRandomIdle();
                    }
                }

                if ( Math.Abs ( cameraInputVector.X ) > 0.1f )
                {
                    // Only the direction of the right stick sets the yaw step. A stick at (0.3,
                    // 0.4) normalizes to (0.6, 0.8), which passes 0.6.
                    camera.adjustYaw ( Vector2.Normalize ( cameraInputVector ).X );  
                }
                if ( Math.Abs ( cameraInputVector.Y ) > 0.1f )
                {
                    camera.adjustHeight ( cameraInputVector.Y );              
                }

                if ( currentGamePadState.Triggers.Left > 0.1f )
                {
                    // The trigger value is passed in as the zoom amount, past a 0.1 dead zone.
                    camera.zoomIn ( currentGamePadState.Triggers.Left );
                }
                
                if (currentGamePadState.Triggers.Right > 0.1f )
                {
                    camera.zoomOut ( currentGamePadState.Triggers.Right );
                } /////////////CAMERA CONTROLS; 

                //jetpack control
                if ( JetpackFuel > 0 && jetpackWaitCounter > JETPACK_LOW_WAIT && Position.Y < Constants.WORLD_MAX_Y && 
                     currentGamePadState.Buttons.A == ButtonState.Pressed  )
                {
                   
                    // From full, continuous thrust lasts 1000 updates, since 100 / 0.1 = 1000.
                    JetpackFuel -= 0.1f;
                    // Upward speed is set directly, overwriting any fall, and UpdatePosition's
                    // gravity then acts on it.
                    Velocity.Y = Constants.UPWARD_SPEED;
                    isFlying = true;
                    // Resetting fallingTime here means fall damage only counts time since the last
                    // thrust.
                    fallingTime = 0;
                    currentAnimationType = PlayerAnimationType.Fly;
                    if ( AvatarMayhemGame.getInstance().mayhemAudio.canPlay(RepeatableSounds.JetpackSound) )
                    AudioManager.Play ( AvatarMayhemAudio.JetpackEngine, AvatarMayhemAudio.Player );
                    // Above the warning height the beep plays as often as the audio throttle
                    // allows.
                    if ( Position.Y > Constants.WORLD_WARN_Y )
                    {
                        if ( AvatarMayhemGame.getInstance().mayhemAudio.canPlay ( RepeatableSounds.JetpackBeep) )
                        AudioManager.Play ( AvatarMayhemAudio.JetpackBeep, AvatarMayhemAudio.Player );
                    }
                                                   
                }
                else
                {
                    // The wait counter only grows while the jetpack is not firing.
                    jetpackWaitCounter += gameTime.ElapsedGameTime.Milliseconds;
                    // With fuel under 2 or at the ceiling, the exhausted sound plays once the wait
                    // has passed. The counter then resets, which also blocks thrust for another
                    // 2100 ms.
                    if ( ( JetpackFuel < 2f  || Position.Y >= Constants.WORLD_MAX_Y ) && jetpackWaitCounter > JETPACK_LOW_WAIT )
                    { 
                        AudioManager.Play( AvatarMayhemAudio.JetpackExausted,AvatarMayhemAudio.Player);
                        jetpackWaitCounter = 0f;
                    }
                    // Refills 0.07 per update while below the maximum.
                    if ( JetpackFuel < MAX_JETPACK_FUEL ) { JetpackFuel += 0.07f; }
                    isFlying = false;
                }
            }
        }

        /// <summary>
        /// Marks the player as hit, bursts stars at the head, removes 10 health and vibrates the
        /// pad.
        /// </summary>
        public void hit()
        {
            Hit = true;
            stars();
            Health -= 10;
            InputManager.setVibration ( 0f, 1f , 240 );
        }

        public void stars()
        {
            // Random.Next with an exclusive upper bound gives 16 to 35 particles.
            int particleCount = random.Next ( 16, 36 );
            for ( int i = 0; i < particleCount; i++ )
            {
               ParticleSystemManager.particleSystems [ ParticleSystemType.Stars ].AddParticle ( HeadPosition, Vector3.Zero ); 
            }
        }

        public void BonesToWorldSpace()
        {
            if ( avatarRenderer != null )
            {
                // The bone matrices are only updated once the renderer exists and reports Ready.
                // Until then bonesWorldSpace keeps its previous values.
                if ( avatarRenderer.State == AvatarRendererState.Ready )
                {
                    BonesToWorldSpace ( avatarRenderer, getCurrentAnimation(), bonesWorldSpace );
                }
            }
        }

        private void BonesToWorldSpace ( AvatarRenderer renderer, IAvatarAnimation animation, List < Matrix > boneToUpdate )
        {
             IList<Matrix> bindPose = renderer.BindPose;
             IList<Matrix> boneTransforms = animation.BoneTransforms;

            IList<int> parentBones = renderer.ParentBones;

            for ( int index = 0; index < 71; index++ )
            {
                // A parent's matrix from this pass is used only if its index is below the child's
                // index. Otherwise the value left from the previous call is used. Root bones,
                // whose parent is -1, take the renderer's World matrix.
                Matrix parentBone = ( parentBones[index] != -1 ) ? boneToUpdate[parentBones[index]] : renderer.World;
                // The local animation transform is applied first, then the bind pose, then the
                // parent's world matrix, following XNA's row-vector multiplication order.
                boneToUpdate[index] = Matrix.Multiply ( Matrix.Multiply ( boneTransforms[index], bindPose[index] ), parentBone );
            }
        }

        public void PlayRandomIdle()
        {
            // Picks enum value 0, 1 or 2. A fragged player keeps its current animation.
            if (!fragged) PlayAnimation ( (PlayerAnimationType) random.Next ( 3 ) );
        }

        public void PlayAnimation ( PlayerAnimationType animation )
        {
            if ( animation == PlayerAnimationType.SwingHammer )
            {
                // The hammer animation starts 0.65 s in rather than at zero.
                getAnimations()[ ( byte ) animation ].CurrentPosition = TimeSpan.FromSeconds ( 0.65f ); //right at swing point
            }
            else
            {
                getAnimations()[ ( byte ) animation ].CurrentPosition = TimeSpan.Zero;
            }
            currentAnimationType = animation;
        }
        #region Avatar and Player Profiles
        public void LoadAvatar ( Gamer gamer )
        {
            // A real gamer's avatar loads asynchronously, and LoadAvatarDescription finishes the
            // load. A null gamer gets a random avatar at once.
            if ( gamer != null )
            {
               this.gamer = gamer; //User controlled
               AvatarDescription.BeginGetFromGamer ( gamer, LoadAvatarDescription, null );
            }
            else
            {
                avatarDescription = AvatarDescription.CreateRandom(); //Bot or Remote controlled gamer creator
                // In this branch the renderer's Projection is not set.
                avatarRenderer = new AvatarRenderer ( avatarDescription );
                
            }
            
        }

        /// <summary>
        /// Async callback for BeginGetFromGamer. No renderer is created when the returned
        /// description is invalid.
        /// </summary>
        public void LoadAvatarDescription ( IAsyncResult result )
        {
            avatarDescription = AvatarDescription.EndGetFromGamer( result );
            if ( avatarDescription.IsValid )
            {
                 avatarRenderer = new AvatarRenderer ( avatarDescription );
                 avatarRenderer.Projection = AvatarMayhemGame.defaultProjection;
            }
            
            
        }
        #endregion
        #region Physics and Controls
        public void UpdatePosition ( GameTime gameTime, TechCraftEngine.WorldEngine.World blockWorld )
        {
            // Counts up every update and is reset on any ground contact or by jetpack thrust.
            fallingTime += gameTime.ElapsedGameTime.Milliseconds;
            // Gravity is added only while Velocity.Y is above TERMINAL_VELOCITY, which caps the
            // fall speed.
            if ( Velocity.Y > Constants.TERMINAL_VELOCITY ) Velocity.Y += Constants.GRAVITY;
            

            HeadPosition = Position + HeadPositionOffset; //updating the players head and foot offsets
            FootPosition = Position + FootPositionOffset;

            // Ground contact means a solid block at the feet or head, or being at or below the
            // zero floor.
            if ( blockWorld.SolidAtPoint ( FootPosition ) || blockWorld.SolidAtPoint ( HeadPosition ) || Position.Y <= 0f)
            {
                if ( Position.Y <= 0f ) 
                {
                    if ( Velocity.Y < 0f ) { Velocity.Y = 0f; }
                }
                if ( blockWorld.SolidAtPoint ( FootPosition ) ) //Block underneath our feet
                {
                    if ( Velocity.Y < 0 )
                    {
                        Velocity.Y = 0;
                        PositionTestPoint = Position;
                        // Steps up one unit at a time to the first non-solid point, then
                        // truncates. If Y is 3.4 inside a block and 4.4 is empty, Y becomes 4.
                        // This only happens while falling.
                        while ( blockWorld.SolidAtPoint ( PositionTestPoint ) ) { PositionTestPoint.Y += 1; }
                        Position.Y = ( int ) PositionTestPoint.Y;
                    }
                    // A hard landing destroys the block under the feet.
                    if ( fallingTime > Constants.FALL_INJURE_TIME ) { AvatarMayhemGame.getInstance().blockManager.Destruct ( FootPosition, blockWorld, true ); }
                }
                if ( fallingTime > Constants.FALL_INJURE_TIME )
                {
                    // The same hard-landing test applies on the zero floor, so a long fall there
                    // also causes a hit and a splat sound.
                    hit();
                    AudioManager.Play ( AvatarMayhemAudio.Splat, AvatarMayhemAudio.Player );
                }
                fallingTime = 0;
                //////// FALL DAMAGE - HIT - BREAK BLOCK BENEATH US //////

            }

            // Y is applied after the ground checks, so the snap and the velocity zeroing take
            // effect before this move.
            Position.Y += Velocity.Y;                  //add Y velocity to position.

            if ( Position.Y <= 0f ) { Position.Y = 0f; }


            /////////////////MOVEMENT ON X and Z AXIS ////////////////
            if ( !TryToMoveTo ( Velocity, gameTime, blockWorld ) )
            {
                //If we can't move where we want to go, take each axis individually and perform like operations;
                if ( !TryToMoveTo ( new Vector3 ( 0, 0, Velocity.Z ), gameTime,blockWorld ) )
                {

                }
                // The X-only attempt runs whether or not the Z-only attempt moved the player.
                if ( !TryToMoveTo ( new Vector3 ( Velocity.X, 0, 0 ), gameTime, blockWorld ) )
                {

                }
            }
            
        }



        /// <summary>
        /// Probes one point 0.3 units beyond the move, in the move's direction. A move of (0.0909,
        /// 0, 0) tests 0.3909 ahead. The foot-level point and the same point raised by the head
        /// offset must both be free of blocks and of remote players' boxes. Only X and Z are then
        /// applied.
        /// </summary>
        private bool TryToMoveTo ( Vector3 moveVector, GameTime gameTime, TechCraftEngine.WorldEngine.World blockWorld )
        {
            float len = moveVector.Length();
            Vector3 scaled = moveVector;
            scaled.Normalize();
            // In the first call from UpdatePosition, the move vector includes Velocity.Y, so the
            // probe also tilts up or down.
            scaled *= ( len + 0.3f );   /// Simulating the length of our object.
            Vector3 testPoint = Position + scaled; //our Position + the Object Length in our move vector direction
            Vector3 testHead = testPoint + HeadPositionOffset; //our Test point + our Head Position offset
            Vector3 testPosition = testPoint;
            bool playerInWay = false;
            foreach ( Player other in AvatarMayhemGame.getInstance().psm.players.Values )
            {
                // Only players flagged isRemote are tested, so a local player with isRemote false
                // never blocks itself.
                if ( other.isRemote ) 
                { 
                    if ( other.collisionBox.contains ( testPoint.X, testPoint.Y, testPoint.Z ) )
                    {
                        playerInWay = true;
                        break;
                    }
                }
            }

            if ( !blockWorld.SolidAtPoint ( testPoint ) && !blockWorld.SolidAtPoint ( testPosition ) && !blockWorld.SolidAtPoint ( testHead ) && !playerInWay)  
            {
                // Y is left to the callers, which apply Velocity.Y themselves.
                Position.X = Position.X + moveVector.X;
                Position.Z = Position.Z + moveVector.Z;
                return true;
            }
            else
            {
                BlockType bType = blockWorld.BlockAtPoint ( testPosition ); //Good for debugging which 
                BlockType bTypeH = blockWorld.BlockAtPoint ( testHead );    //block we've hit, 
                BlockType bTypeF = blockWorld.BlockAtPoint ( testPoint );     //and why we're not falling thru..
                
                return false;
            }
        }
        #endregion
        #region Player Profile            

        /// <summary>
        /// AsyncState must be the Gamer whose profile request this completes. The picture stream is
        /// disposed once the texture has been created from it.
        /// </summary>
        public void EndGetProfile ( IAsyncResult result )
        {
            profile = ( result.AsyncState as Gamer ).EndGetProfile ( result );
            using ( System.IO.Stream picture = profile.GetGamerPicture() )
                profileImage = Texture2D.FromStream ( AvatarMayhemGame.getInstance().GraphicsDevice, picture );
        }
        #endregion
    }
}
