using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TechCraftEngine.WorldEngine;
using com.dreamwagon.axe;

namespace mayhem
{
    /// <summary>
    /// Projectile is the class for a weapon fired by an Avatar.
    /// </summary>
    public class Projectile
    {
        /// <summary>
        /// Measured in milliseconds, because throwTime adds ElapsedGameTime.Milliseconds.
        /// </summary>
        public const float THROW_DELAY = 130;                           //how long a projectile hits before damaging/colliding with anything else, greater then 50 (dec. the chance of accidental damage),
                                                                        //less then 250 to better be able to collide with aliens who can be fast
        private int id;

        public int Id {
            get { return id; }
            set { id = value; }
        }

        private bool isCompleted = false;

        public bool IsCompleted
        {
            get { return isCompleted; }
            set { isCompleted = value; }
        }

        private bool ignorePool = false;

        public bool IgnorePool
        {
            get { return ignorePool; }
            set { ignorePool = value; }
        }
        
        public Vector3 Position = Vector3.Zero;                         //the draw position of the projectile
        public Vector3 Velocity = Vector3.Zero;                         //the velocity of the projectile
        public Bound3f collisionBoxRef = new Bound3f( -.07f, .07f, .07f, -.07f, -.07f, .07f ); //a reference collision box
        /// <summary>
        /// The flash box is 2.07 in every direction, much larger than the 0.07 collision box, so a
        /// blast can hit targets the projectile itself never touched.
        /// </summary>
        public Bound3f flashPointBoxRef = new Bound3f( -2.07f, 2.07f, 2.07f, -2.07f, -2.07f, 2.07f ); //a reference collision box
        public Bound3f collisionBox = new Bound3f();                    //the collision box during game-play
        public Bound3f flashPointcollisionBox = new Bound3f();          //the flash point collision box  during game-play
        public bool forControllingPlayer = false;                       //whether or not the projectile is for the controlling player
        public float throwTime = 0;                                     //the amount of time since the projectile has been thrown
        public bool collidedWithPlayer = false;                         //any player

        public virtual void hasCollided()                               //overridable on what to do if a projectile has collided with a block
        {
            this.isCompleted = true;
        }

        /// <summary>
        /// Pooled projectiles are reused, so every per-throw flag must be cleared here or the next
        /// throw would start out completed or already hit.
        /// </summary>
        public virtual void Reset()                                     //when it is needed for a projectile pool, we want to reset certain properties
        {
            forControllingPlayer = false;
            throwTime = 0;
            isCompleted = false;
            collidedWithPlayer = false;
        }

        /// <summary>
        /// Initialize the projectile
        /// </summary>
        /// <param name="gameTime">current snapshot of time</param>
        /// <param name="player">thrower of the projectile (to ensure that the projectile doesn't hit that player right away)</param>
        public virtual void Init( GameTime gameTime, Player player )
        {
            Position = player.Position;
        }

        /// <summary>
        /// Projectile draw update
        /// </summary>
        /// <param name="gameTime">snap shot of time</param>
        /// <param name="view">the view from the camera/eyes (for basic effects)</param>
        /// <param name="projection">the matrix projection of current game-space (for basic effects)</param>
        public virtual void Update( GameTime gameTime, Matrix view, Matrix projection, World blockWorld )
        {
             
        }

        /// <summary>
        /// Projectile draw
        /// </summary>
        /// <param name="gameTime">snap shot of time (for basic effects)</param>
        /// <param name="view">the view from the camera/eyes (for basic effects)</param>
        /// <param name="projection">the matrix projection of current game-space (for basic effects)</param>
        public virtual void Draw( GameTime gameTime, Matrix view, Matrix projection )
        {
            
        }

        /// <summary>
        /// update the bounds of the projectile, so we can tell what it is colliding with
        /// USE: used alot for collision detection
        /// </summary>
        protected void UpdateBounds() //just update wherever there is probably going to be a collision...
        {
            collisionBox.l = collisionBoxRef.l + this.Position.X; //update the left boundary
            collisionBox.r = collisionBoxRef.r + this.Position.X; //update the right boundary
            collisionBox.n = collisionBoxRef.n + this.Position.Z; //update the near boundary
            collisionBox.f = collisionBoxRef.f + this.Position.Z; //update the far boundary
            collisionBox.t = collisionBoxRef.t + this.Position.Y; //update the top boundary
            collisionBox.b = collisionBoxRef.b + this.Position.Y; //update the bottom boundary
        }

        /// <summary>
        /// colliding with player update
        /// </summary>
        /// <param name="gameTime">snapshot of time</param>
        /// <returns>true if projectile is colliding with a player</returns>
        public bool CollidingWithPlayers( GameTime gameTime )
        {
            // throwTime only grows while this method is called, so the alien check relies on this
            // method also running each frame.
            throwTime += gameTime.ElapsedGameTime.Milliseconds; //update the time the projectile has been thrown
            if( throwTime > Projectile.THROW_DELAY ) //check if the projectile has been thrown long enough to collide
            {
                foreach (Player player in AvatarMayhemGame.getInstance().psm.players.Values)
                {
					// collidedWithPlayer is overwritten for each player, so the loop stops at the
					// first hit and the flag stays true.
					collidedWithPlayer = player.collisionBox.intersects( collisionBox ); //check if the projectile is colliding with a player
                    if( collidedWithPlayer ) //if so
                    {
					    // Any player can stop the projectile, but only the controlling player
					    // takes damage here; matching is done by gamertag.
					    if (player.gamer.Gamertag.Equals( AvatarMayhemGame.controllingPlayer.gamer.Gamertag ) ) //if the player it is colliding with is the controlling player
					        player.hit(); //damage the controlling player
					    break;
                    }
                }
            }
            return collidedWithPlayer; //return collided with player
        }

        /// <summary>
        /// Flash point colliding with player update
        /// </summary>
        /// <param name="player"></param>
        public void FlashPointCollidingWithPlayer( Player player )
        {
            flashPointcollisionBox.l = flashPointBoxRef.l + this.Position.X; //update the left boundary
            flashPointcollisionBox.r = flashPointBoxRef.r + this.Position.X; //update the right boundary
            flashPointcollisionBox.n = flashPointBoxRef.n + this.Position.Z; //update the near boundary
            flashPointcollisionBox.f = flashPointBoxRef.f + this.Position.Z; //update the far boundary
            flashPointcollisionBox.t = flashPointBoxRef.t + this.Position.Y; //update the top boundary
            flashPointcollisionBox.b = flashPointBoxRef.b + this.Position.Y; //update the bottom boundary

            // The flash box is recomputed from the current position on every call.
            if( player.collisionBox.intersects( flashPointcollisionBox ) ) //check if the flash point collision box is colliding with a player
            {
				player.hit(); //damage the player
            }
        }

        /// <summary>
        /// check if the projectile is colliding with any ships
        /// </summary>
        public void CollidingWithShips()
        {
            for( int i = 0; i < AlienManager.ships.Length; i++ ) //loop through the ships
            {
                if( AlienManager.ships[i].collisionBox.intersects( collisionBox ) ) //if the projectile is colliding with a ship
                {
                    IsCompleted = true; //inform the pool that this projectile has been completed
                }
            }
        }

        /// <summary>
        /// check if the projectile is colliding with any aliens
        /// </summary>
        public void CollidingWithAliens()
        {
            for( int i = 0; i < AlienManager.aliens.Count; i++ ) //loop through the aliens
            {
                if( throwTime > Projectile.THROW_DELAY ) //delay the projectile, so it doesn't have a big collision box colliding with ships that are immediately next to the player
                {
                    if( AlienManager.aliens[i].collisionBox.intersects( collisionBox ) ) //if the projectile is colliding with an alien
                    {
						// Each frame of overlap takes another 10 health, because completion only
						// takes effect when the pool removes the projectile.
						AlienManager.aliens[i].Health -= 10;						
                        IsCompleted = true; //inform the pool that this projectile has been completed
                    }
                }
            }
        }

        /// <summary>
        /// check if the flash point of the projectile is colliding with any aliens
        /// </summary>
        public void FlashPointCollidingWithAliens()
        {
            for( int i = 0; i < AlienManager.aliens.Count; i++ )
            {
                FlashPointCollidingWithPlayer( AlienManager.aliens[i] );
            }
        }

        /// <summary>
        /// create a rock projectile
        /// </summary>
        /// <returns>a rock projectile</returns>
        public static Projectile CreateRock()
        {
            return new RockProjectile();
        }

        /// <summary>
        /// create a moltov projectile
        /// </summary>
        /// <returns>a moltov projectile</returns>
        public static Projectile CreateMoltov()
        {
            return new MoltovProjectile();
        }

        /// <summary>
        /// create a bomb projectile
        /// </summary>
        /// <returns>a bomb projectile</returns>
        public static Projectile CreateBomb()
        {
            return new BombProjectile();
        }

        /// <summary>
        /// create an energy blast projectile
        /// </summary>
        /// <returns>an energy blast projectile</returns>
        public static Projectile CreateEnergyBlast()
        {
            return new EnergyBlastProjectile();
        }
    }

    /// <summary>
    /// a class containing the draw/update logic for an energy blast
    /// </summary>
    public class EnergyBlastProjectile : Projectile
    {
        private Vector3[] destructPoints = new Vector3[Constants.BOUNDING_BLOCK_COUNT];
        private bool[] destructFlags = new bool[Constants.BOUNDING_BLOCK_COUNT];

        public static Random random = new Random();
        public const float energySpeed = 3.0f / 9.0f;

        public override void Init( GameTime gameTime, Player player )
        {
            // The pool uses this id to tell the projectile types apart.
            Id = 4;                                                     //this is the unique id in the pool, so the pool can tell what type of projectile this is

            // The blast starts where the player's held energy bone is, not at the player's
            // position.
            Matrix boneWorld = player.bonesWorldSpace[(int)player.energy.BoneBinding];
            Vector3 energyPos = Vector3.Transform(Vector3.Zero, boneWorld);

            this.Position = energyPos;

            Velocity = Vector3.Zero; //the velocity say initially they don't move...
            // Speed is 1/3 unit per frame along the facing direction; a yaw of 0 moves along
            // negative Z.
            Velocity.X = -(float)Math.Sin( player.AvatarYaw ) * energySpeed; //but if there is an avatarYaw change the x velocity based on that avatarYaw
            Velocity.Z = -(float)Math.Cos( player.AvatarYaw ) * energySpeed; //but if there is an avatarYaw change the z velocity based on that avatarYaw
        }

        public override void Update( GameTime gameTime, Matrix view, Matrix projection, World blockWorld )
        {
            Position += Velocity; //update the draw position of the projectile


            ParticleSystemManager.particleSystems[ParticleSystemType.Robosmoke].AddParticle( Position, Vector3.Zero ); //add a smoke particle for effect

            UpdateBounds(); //update the collision bounds

            // Stops on a solid block, the ground or a player hit, but blocks are only blasted when
            // the position is not below 0.
            if (blockWorld.SolidAtPoint(Position) || Position.Y <= 0 || collidedWithPlayer) //before our collisionbox collides with the ground
            {
                if (Position.Y >= 0)
                {
                    destruct(blockWorld);
                }

                IsCompleted = true; //remove it in the pool

                int numParticles = random.Next( 5, 15 ); //spit out a bunch of particles for effect
                for( int i = 0; i < numParticles; i++ )
                {
                    ParticleSystemManager.particleSystems[ParticleSystemType.Explosion].AddParticle( Position, Vector3.Zero );
                }

                // Only the controlling player is checked for splash damage.
                FlashPointCollidingWithPlayer(AvatarMayhemGame.controllingPlayer); //check if the explosion is colliding with the controlling player, even if it isn't colliding with the actual projectile
                if(AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense ) //is if we are in city defense and if we care this projectile towards the controlling player, this blast is dangerous
                        FlashPointCollidingWithAliens(); //check if the explosion is colliding with any aliens
            }

            if (AvatarMayhemGame.getInstance().sessionSettings.gameType == GameType.CityDefense)
            {
                this.CollidingWithShips(); //check if we are colliding with the ship or the aliens, in this case we pass no matter what gametype
                this.CollidingWithAliens();
            }
        }

        public override void Draw( GameTime gameTime, Matrix view, Matrix projection ) //overridable projectile draw
        {
            Energy energy = AvatarMayhemGame.controllingPlayer.energy;
            Matrix world = Matrix.CreateScale( energy.Scale ) * Matrix.CreateTranslation(this.Position); //scale it like the energy ball and move it to the projectile position

            foreach( ModelMesh mesh in energy.model.Meshes )
            {
                foreach( BasicEffect effect in mesh.Effects )
                {
                    effect.EnableDefaultLighting();
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
        }

        private void destruct(World blockWorld)
        {
            int rando = random.Next(6, 21);

            for (int i = 0; i < destructFlags.Length; i++)
            {
                // About half of the 26 neighbouring points are picked at random on each blast, so
                // craters differ.
                destructFlags[i] = random.Next(2) == 0;
            }
            AvatarMayhemGame.getInstance().blockManager.Destruct(this.Position, blockWorld, forControllingPlayer);  //current position no unit multiplication
            // At ground level the first 9 grid offsets are skipped, so nothing below the ground is
            // destroyed.
            int j = (int)this.Position.Y == 0 ? 9 : 0; //(don't destruct below the ground)
            for (int i = j; i < Constants.BOUNDING_BLOCK_COUNT; i++) //yay for sneaky... this case allows us to make the center bomb at the position without undulation... and tends to explode better! (but also limits us to 1 bomb on the ground, which is exactly how we want it!)
            {
                if (destructFlags[i])
                {
                    destructPoints[i] = this.Position + Constants.boundingGrid[i];
                    AvatarMayhemGame.getInstance().blockManager.Destruct(destructPoints[i], blockWorld, forControllingPlayer);
                }
            }
        }

    }
}
