/*
 * Drives a computer-controlled fighter that wanders the arena, attacks the controlling player when
 * they come close, and trades hits with them. Update is the per-frame entry point. It runs
 * UpdateHealth, then UpdateMovement, then advances the special-meter and animation tweens,
 * re-centres the collision and detection boxes on Position, and samples bone positions for block
 * collisions and strike tests. UpdateMovement reads the uninterruptible-animation tweens that
 * Update advances afterwards, so it sees their state as of the previous frame. botState, Direction
 * and the timers carry the bot's decisions across frames, and createBot supplies the avatar and
 * the name that DrawHud and frag notifications show.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe.Extensions;
using com.dreamwagon.axe;

namespace mayhem
{
    /// <summary>
    /// UpdateMovement picks Kick, Punch and Special only while the player is inside the detection
    /// box; nothing in this class assigns Idle.
    /// </summary>
    public enum BotState
    {
        Idle,
        Kick,
        Punch,
        Run,
        Special
    }

    public class Bot : Player
    {
        /// <summary>
        /// The name index comes from maleNames.Length and is reused for femaleNames, so both arrays
        /// must stay the same length (7 each).
        /// </summary>
        private static string[] maleNames = { "Bobbie", "Mikie", "Randy", "Josh", "Ethan", "Chuck", "Steve" };
        private static string[] femaleNames = { "Jen", "Kristi", "Cassy", "Julie", "Beth", "Dawn", "Jill" };
        private static Random rnd = new Random();

        /// <summary>
        /// Bounds in milliseconds for the random gap between heading changes; rnd.Next excludes the
        /// upper bound, so gaps fall between 2000 and 8999.
        /// </summary>
        private int DIR_CHANGE_MIN_TIME = 2000;
        private int DIR_CHANGE_MAX_TIME = 9000;
        /// <summary>
        /// World units added to Position per update for each unit of Direction; the step is not
        /// scaled by elapsed time.
        /// </summary>
        public const float botSpeed = 0.25f;
        /// <summary>
        /// Milliseconds before the first heading change; each change replaces it with a random gap.
        /// </summary>
        private float dirChangeTime = 5000f;
        private float elapsedDirChangeTime = 0f;
        private BotState botState = BotState.Run;
        /// <summary>
        /// Offsets relative to Position; Update adds Position to each face to build detectionBox,
        /// which triggers attacks when it overlaps the controlling player's collision box.
        /// </summary>
        public Bound3f detectionBoxRef = new Bound3f(-11f, 15f, 11f, 0f, -11f, 11f);
        public Bound3f detectionBox = new Bound3f();

        /// <summary>
        /// Minimum milliseconds between landed hits, applied separately to the bot's strikes
        /// (hitTime) and to the player's strikes on the bot (botHitTime).
        /// </summary>
        public const float BOT_HIT_DELAY = 530;
        public float botHitTime = 0f;

        public Vector3 Direction;


        private string name;


        private int hudIndex = 3;

        private Vector3 target = default(Vector3);

        public Bot()
        {

        }

        /// <summary>
        /// Builds a random avatar and picks a name that matches its body type, then adds a suffix:
        /// index 3 on a male body gives Joshzilla.
        /// </summary>
        public void createBot()
        {
            isBot = true;
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
            int randomIndex = rnd.Next(0, maleNames.Length);
            if (avatarDescription.BodyType == AvatarBodyType.Male)
            {
                name = maleNames[randomIndex];
            }
            else
            {
                name = femaleNames[randomIndex];
            }

            name += "zilla";
            
        }

        public void UpdateMovement(GameTime gameTime)
        {
            bool interrupt = false;
            int animationSwitch;

            // A new roll is made every frame the player stays in range. rnd.Next(0, 10) yields
            // 0-9, so 0-2 gives Run (30%), 3-4 Kick (20%), 5-6 Punch (20%) and 7-9 Special (30%).
            // Only attack rolls set interrupt, which stops the state from being forced back to Run
            // below.
            if (detectionBox.intersects(AvatarMayhemGame.controllingPlayer.collisionBox))
            {
                animationSwitch = rnd.Next(0, 10);
                if (animationSwitch < 3)
                {
                    botState = BotState.Run;
                }
                else if (animationSwitch < 5)
                {
                    botState = BotState.Kick;
                    interrupt = true;
                }
                else if (animationSwitch < 7)
                {
                    botState = BotState.Punch;
                    interrupt = true;
                }
                else if (animationSwitch < 10)
                {
                    botState = BotState.Special;
                    interrupt = true;
                }
            }


            elapsedDirChangeTime += gameTime.ElapsedGameTime.Milliseconds;

            // True only when every uninterruptible tween has finished; an empty collection counts
            // as finished.
            bool animationIsComplete = true;

            foreach (Tween t in uninteruptableAnimations.Values)
            {
                if (!t.IsComplete()) animationIsComplete = false;
            }

            // With nothing playing and no fresh attack roll, a leftover attack state falls back to
            // Run.
            if (animationIsComplete && !interrupt)
            {
                botState = BotState.Run;
            }

            // Starting a punch or kick clears animationIsComplete, so later branches in this frame
            // neither start another move nor walk.
            if (animationIsComplete && botState == BotState.Punch)
            {
                PlayAnimation(PlayerAnimationType.Punch);
                uninteruptableAnimations[PlayerAnimationType.Punch].Reset();
                animationIsComplete = false;
            }

            if (animationIsComplete && botState == BotState.Kick)
            {
                PlayAnimation(PlayerAnimationType.Kick);
                uninteruptableAnimations[PlayerAnimationType.Kick].Reset();
                animationIsComplete = false;
            }

            // usingSpecial is true only on frames where a special actually fires, and the
            // fire-rate tween limits how often that happens.
            usingSpecial = false;
            specialFireRateTween.Update(gameTime);
            if (animationIsComplete && botState == BotState.Special && specialFireRateTween.IsComplete())
            {
                fireSpecial(gameTime);
                specialFireRateTween.Reset();
                usingSpecial = true;
                // animatingSpecial stops consecutive firing frames from restarting Push; any frame
                // that does not fire clears it.
                if (!animatingSpecial)
                {
                    PlayAnimation(PlayerAnimationType.Push);
                    uninteruptableAnimations[PlayerAnimationType.Push].Reset();
                    animationIsComplete = false;
                    animatingSpecial = true;
                }                
            }
            else
            {
                animatingSpecial = false;
            }

            // Heading changes wait until no move is playing, so an overdue timer fires on the
            // first idle frame.
            if (animationIsComplete && elapsedDirChangeTime > dirChangeTime)
            {
                elapsedDirChangeTime = 0f;
                dirChangeTime = rnd.Next(DIR_CHANGE_MIN_TIME, DIR_CHANGE_MAX_TIME);
                botState = BotState.Run;
                GetNewDirection();
            }

            if (botState == BotState.Run && animationIsComplete)
            {
                currentAnimationType = PlayerAnimationType.Run;

                Velocity.X = Direction.X * botSpeed;
                Velocity.Z = Direction.Z * botSpeed;

                // Faces the travel direction plus a half turn: moving along +Z gives Atan2(0, 1) =
                // 0, so yaw is Pi.
                AvatarYaw = (float)(Math.Atan2(Velocity.X, Velocity.Z) + MathHelper.Pi);

                Position += Velocity;
            }
        }

        public void Update(GameTime gameTime, World blockWorld)
        {
            // Health runs first, so the Faint tween it resets is already included in
            // UpdateMovement's completion check this frame.
            UpdateHealth(gameTime);
            UpdateMovement(gameTime);
            

            specialRecoverTween.Update(gameTime);
            // Refills the special meter by one point per recover-tween cycle, up to 60, the
            // maximum DrawHud shows.
            if (Special < 60 && specialRecoverTween.IsComplete())
            {
                Special++;
                specialRecoverTween.Reset();
            }

            // These are advanced after UpdateMovement, so the completion checks there lag these
            // updates by one frame.
            foreach (Tween t in uninteruptableAnimations.Values)
            {
                t.Update(gameTime);
            }


            //attempt to restrict the range of the special animation
            if (currentAnimationType == PlayerAnimationType.Push && getAnimations()[(int)PlayerAnimationType.Push].CurrentPosition > TimeSpan.FromSeconds(0.32d))
            {
                // Holding Push at 0.32 s keeps the special pose from playing out.
                getAnimations()[(int)PlayerAnimationType.Push].CurrentPosition = TimeSpan.FromSeconds(0.32d);
            }

            // Moves the reference offsets to the current Position; this must come after movement
            // so the hit tests below use this frame's location.
            collisionBox.l = collisionBoxRef.l + Position.X;
            collisionBox.r = collisionBoxRef.r + Position.X;
            collisionBox.n = collisionBoxRef.n + Position.Z;
            collisionBox.f = collisionBoxRef.f + Position.Z;
            collisionBox.t = collisionBoxRef.t + Position.Y;
            collisionBox.b = collisionBoxRef.b + Position.Y;

            detectionBox.l = detectionBoxRef.l + Position.X;
            detectionBox.r = detectionBoxRef.r + Position.X;
            detectionBox.n = detectionBoxRef.n + Position.Z;
            detectionBox.f = detectionBoxRef.f + Position.Z;
            detectionBox.t = detectionBoxRef.t + Position.Y;
            detectionBox.b = detectionBoxRef.b + Position.Y;

            // Transforming the origin by a bone's world matrix gives that bone's world position;
            // the left-hand point uses the left forearm bone and the shoulder point uses Spine2.
            Matrix rightHandMatrix = bonesWorldSpace[(int)AvatarBoneIndex.HandRight];
            Vector3 rightHandEnd = Vector3.Transform(Vector3.Zero, rightHandMatrix);

            Matrix rightFootMatrix = bonesWorldSpace[(int)AvatarBoneIndex.FootRight];
            Vector3 rightFootEnd = Vector3.Transform(Vector3.Zero, rightFootMatrix);

            Matrix leftHandMatrix = bonesWorldSpace[(int)AvatarBoneIndex.ForearmLeft];
            Vector3 leftHandEnd = Vector3.Transform(Vector3.Zero, leftHandMatrix);

            Matrix leftFootMatrix = bonesWorldSpace[(int)AvatarBoneIndex.FootLeft];
            Vector3 leftFootEnd = Vector3.Transform(Vector3.Zero, leftFootMatrix);

            Matrix rightForearmMatrix = bonesWorldSpace[(int)AvatarBoneIndex.ForearmRight];
            Vector3 rightForearmEnd = Vector3.Transform(Vector3.Zero, rightForearmMatrix);

            Matrix leftShoulderMatrix = bonesWorldSpace[(int)AvatarBoneIndex.Spine2];
            Vector3 leftShoulderEnd = Vector3.Transform(Vector3.Zero, leftShoulderMatrix);

            Matrix headMatrix = bonesWorldSpace[(int)AvatarBoneIndex.Neck];
            HeadPosition = Vector3.Transform(Vector3.Zero, headMatrix);
            
            checkCollision(rightHandEnd, blockWorld, true);
            checkCollision(rightFootEnd, blockWorld, true);
            checkCollision(leftHandEnd, blockWorld, true);
            checkCollision(leftFootEnd, blockWorld, true);
            checkCollision(Position, blockWorld, true);
            
            checkCollision(FootPosition, blockWorld, true);
            checkCollision(leftShoulderEnd, blockWorld, true);
            checkCollision(rightForearmEnd, blockWorld, true);

            throwTriggerCounter += gameTime.ElapsedGameTime.Milliseconds;

            hitTime += gameTime.ElapsedGameTime.Milliseconds;
            botHitTime += gameTime.ElapsedGameTime.Milliseconds;
            
            // Bot strikes: the right hand or the right foot inside the player's box counts, and
            // the bot's current animation decides whether it lands as a kick or a punch. hitTime
            // restarts only when a hit lands.
            if (hitTime > BOT_HIT_DELAY)
            {
                
                if (AvatarMayhemGame.controllingPlayer.collisionBox.contains(rightHandEnd.X, rightHandEnd.Y, rightHandEnd.Z) || AvatarMayhemGame.controllingPlayer.collisionBox.contains(rightFootEnd.X, rightFootEnd.Y, rightFootEnd.Z))
                {
                    if (currentAnimationType == PlayerAnimationType.Kick)
                    {
                        AvatarMayhemGame.controllingPlayer.hit(this, true, rightFootEnd);
                        hitTime = 0f;
                    }
                    if (currentAnimationType == PlayerAnimationType.Punch)
                    {
                        AvatarMayhemGame.controllingPlayer.hit(this, true, rightHandEnd);
                        hitTime = 0f;
                    }
                }
            }

            // Player strikes on the bot follow the same rule in reverse, using the player's limbs
            // and animation and gated by botHitTime; the bot's own limb points are passed as the
            // hit location.
            if (botHitTime > BOT_HIT_DELAY)
            {
                Vector3 rightHand = AvatarMayhemGame.controllingPlayer.rightHandPosition;
                Vector3 rightFoot = AvatarMayhemGame.controllingPlayer.rightFootPosition;
                if (collisionBox.contains(rightHand.X, rightHand.Y, rightHand.Z) || collisionBox.contains(rightFoot.X, rightFoot.Y, rightFoot.Z))
                {
                    if (AvatarMayhemGame.controllingPlayer.currentAnimationType == PlayerAnimationType.Kick)
                    {
                        hit(AvatarMayhemGame.controllingPlayer, true, rightFootEnd);
                        botHitTime = 0f;
                    }
                    if (AvatarMayhemGame.controllingPlayer.currentAnimationType == PlayerAnimationType.Punch)
                    {
                        hit(AvatarMayhemGame.controllingPlayer, true, rightHandEnd);
                        botHitTime = 0f;
                    }
                }
                
            }  
        }

        public void UpdateHealth(GameTime gameTime)
        {
            // Health at or below 0, or above 120, counts as a frag. Velocity is zeroed and health
            // held at 0 until the faint finishes.
            if (Health <= 0 || Health > 120)
            {
                
                Velocity.X = 0;
                Velocity.Z = 0;

                Health = 0;
                // fragged makes the notification and the Faint start happen once per death.
                if (!fragged)
                {
                    uninteruptableAnimations[PlayerAnimationType.Faint].Reset();
                    fragged = true;

                    AvatarMayhemGame.getInstance().sandbox.notifications.AddNotification(NotifyType.FRAG, name);
                    PlayAnimation(PlayerAnimationType.Faint);
                }
                if (uninteruptableAnimations[PlayerAnimationType.Faint].IsComplete())
                {
                    
                    Health = 120;
                    Position = AvatarMayhemGame.getInstance().sandbox.randomPosition();
                    ResetTweens();
                }
            }
        }

        /// <summary>
        /// Opens and closes its own sprite batch, so it must not be called inside another Begin/End
        /// pair. The name is drawn twice in the same spot: a black outline first, then the coloured
        /// text on top.
        /// </summary>
        public void DrawHud(GameTime gameTime)
        {
            SpriteBatch sb = AvatarMayhemGame.getInstance().spriteBatch;
            sb.Begin();

            sb.Draw(AssetLibrary.Square, Hud.playerStatBGRects[hudIndex], null, Hud.miniMapColors[hudIndex]);
            sb.Draw(AssetLibrary.BotProfileImage, Hud.playerStatPositions[hudIndex], null, Color.White, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 1f);
            healthBar.Draw(sb, Health, 120, Hud.playerHealthBarPositions[hudIndex]);
            specialBar.Draw(sb, Special, 60, Hud.playerSpecialBarPositions[hudIndex]);
            Fonts.DrawTextOutline(sb,Fonts.Orion18 , name, Hud.playerGamertagPositions[hudIndex], Color.Black, 0.66f, 1.5f);
            sb.DrawString(Fonts.Orion18, name, Hud.playerGamertagPositions[hudIndex], Hud.miniMapColors[hudIndex], 0f, Vector2.Zero, .66f, SpriteEffects.None, 1f);
            sb.End();
        }

        public void GetNewDirection()
        {
            // Outside the margin around the 0-256 arena, the bot heads for a random point inside
            // it. From (300, y, 100) toward (128, y, 128), Direction is (-172, 0, 28), normalised
            // to about (-0.987, 0, 0.161).
            if (Position.X < -3f || Position.X > 258f || Position.Z < -3f || Position.Z > 258f)
            {
                target.X = RandomExtensions.NextFloat(rnd, 0f, 256f);
                target.Z = RandomExtensions.NextFloat(rnd, 0f, 256f);
                target.Y = Position.Y;
                Direction = -(Position - target);
                Direction.Normalize();
            }
            else
            {
                // Inside the arena, X and Z are random and not normalised, so speed reaches about
                // 0.35 (0.25 times root 2); Direction.Y keeps its previous value.
                Direction.X = RandomExtensions.NextFloat(rnd, -1f, 1f);
                Direction.Z = RandomExtensions.NextFloat(rnd, -1f, 1f);
            }
        }

        /// <summary>
        /// Returns the yaw from target to source, and as a side effect overwrites Direction with
        /// source minus target, which UpdateMovement then walks along.
        /// </summary>
        public float GetRotation(Vector3 source, Vector3 target)
        {
            Direction = source - target;
            return (float)Math.Atan2(Direction.X, Direction.Z);
        }

    }
}
