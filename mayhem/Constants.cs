/*
 * Holds game-wide limits, tuning values, one-byte network message tags and precomputed offset
 * tables for block neighbourhoods. Init must be called before Offsets or any grid offset array is
 * read, because until then every entry is a zero vector. Init fills the top, bottom and
 * surrounding grids first and only then copies from them into the adjacent arrays and into
 * boundingGrid, in that order.
 */
using System;
using Microsoft.Xna.Framework;

namespace mayhem
{
    public class Constants
    {
        public const float POS_LIMIT = 0.8f;

        public enum GameType { TimeLimit, FragCount };
        /// <summary>
        /// Index 0 is the Sandbox name and index 1 the City Defense name; the const strings are
        /// compile-time values, so declaring them after this array still gives it their text.
        /// </summary>
        public static String[] GAME_TYPE_NAMES = new String[] { SANDBOX_NAME, CITY_DEFENSE_NAME };
        public const String SANDBOX_NAME = "Sandbox";
        public const String CITY_DEFENSE_NAME = "City Defense";
        //Constants
        public static Vector3 WORLD_CENTER = new Vector3(64, 0, 64);
        public const float PIOV2 = MathHelper.PiOver2;

        /// <summary>
        /// One Random shared by all callers; Init draws the Offsets values from it.
        /// </summary>
        public static Random rnd = new Random();

        public const int MAX_PLAYERS = 8;
        public const int MAP_NAME_MAX_LENGTH = 64;
        public const int MIN_NETWORK_GAMERS = 2;
        public const int MAX_LOCAL_GAMERS = 1;
        public const int MAX_NETWORK_GAMERS = 8;
        public const int MIN_BOTS = 0;
        public const int MAX_BOTS = 4;
        public const int DEFAULT_BOTS = 4;
        public const int DEFAULT_PLAYERS = 4;
        /// <summary>
        /// 60 * 5 = 300, which lies inside the MIN_TIME_LIMIT to MAX_TIME_LIMIT range of 120 to
        /// 8640.
        /// </summary>
        public const int DEFAULT_TIME_LIMIT = 60 * 5;
        public const int DEFAULT_FRAG_COUNT = 10;

        public const int MIN_TIME_LIMIT = 120;
        public const int MAX_TIME_LIMIT = 8640;
        public const int MIN_FRAG_COUNT = 1;
        public const int MAX_FRAG_COUNT = 100;

        public static int MAX_ENEMIES = 16;
        public static int MAX_SHIPS = 4;

        public static int ALIEN_DROP_DEFAULT = 15000;
        public static int ALIEN_DROP_LIMIT = 7000;

        public const int AVATAR_DESCRIPTION_LENGTH = 1021;

        public static Rectangle SCREEN_RECT = new Rectangle(0, 0, 1280, 720);

        public const float UPWARD_SPEED = 0.11f;
        public const float GRAVITY = -0.0043f;
        /// <summary>
        /// Negative, like GRAVITY, so downward speeds carry a negative sign.
        /// </summary>
        public const float TERMINAL_VELOCITY = -1.2f;
        public const float FALL_INJURE_TIME = 1500.0f;

        public const byte POSITION_SEND_FREQ = 100;
        public const int SCORE_SEND_FREQ = 1200;

        public const int MAX_BLOCK_CHANGE_PER_PACKET = 8;

        public const int ALIEN_MGR_SYNC_FREQ = 5000;

        //Network event types
        public const byte AVATAR_DESC = 1;
        /// <summary>
        /// Each message kind needs its own byte value, because the receiver tells packets apart by
        /// this tag; the values 3, 10 and 13 are not assigned here.
        /// </summary>
        public const byte HOST_MAP_INFO = 2;      
        public const byte BLOCK_WORLD_SEED_REQUEST = 4;
        public const byte BLOCK_WORLD_SEED = 5;
        public const byte BLOCK_WORLD_BUILD = 6;
        public const byte BLOCK_WORLD_DESTRUCT = 7;
        public const byte BLOCK_WORLD_SYNC = 8;
        public const byte AVATAR_REQUESTED = 9;
        public const byte PLAYER_WORLD = 11;
        public const byte ALIEN_SYNC = 12;
        public const byte PLAYER_HIT = 14;
        public const byte PLAYER_SCORE = 15;

        public const float ALT_CONST = 5.75f;

        /// <summary>
        /// State tags use 20 to 23 and the frag tag uses 70, so they never clash with the event
        /// tags above.
        /// </summary>
        public const byte STATE_PLAY_RESUMED = 20;
        public const byte STATE_PLAY_ENDED = 21;
        public const byte STATE_HOST_PAUSED = 22;
        public const byte INFO_PLAYER_PAUSED = 23;

        public const byte PLAYER_FRAGGED = 70;

        public const int WORLD_MAX_Y = 85;
        public const int WORLD_WARN_Y = 60;

        /// <summary>
        /// Players may move in x and z from -32 to 160, while projectiles get the wider range of
        /// -96 to 220.
        /// </summary>
        public const int WORLD_MAX_XZ = 160;
        public const int WORLD_MIN_XZ = -32;

        public const int PROJ_MAX_XZ = 220;
        public const int PROJ_MIN_XZ = -96;

        /// <summary>
        /// Building is held to 0..56 in y and 0..127 in x and z, a smaller box than the world
        /// limits above.
        /// </summary>
        public const int WORLD_BUILD_MAX_Y = 56;
        public const int WORLD_BUILD_MAX_XZ = 127;
        public const int WORLD_BUILD_MIN_XYZ = 0;

        public const float LOADING_TIMEOUT_MILLIS = 1000 * 70; //1000 millis * 70 seconds

        public const float OFFSET_CONST = 3;

        /// <summary>
        /// After Init, 25 random vectors whose components each lie in [0, 3), because NextDouble
        /// returns [0, 1) and is scaled by OFFSET_CONST; a draw of 0.5 becomes 1.5.
        /// </summary>
        public static Vector3[] Offsets = new Vector3[25];

        /// <summary>
        /// The assignment order matters: Vector3 is a struct, so the adjacent arrays and
        /// boundingGrid copy values at assignment, and copying before the source arrays are filled
        /// would leave zero vectors behind.
        /// </summary>
        public static void Init(){
            //Generate random offsets for generating blocks
            for (int i = 0; i < Offsets.Length; i++)
            {
                Offsets[i] = new Vector3((float)rnd.NextDouble() * OFFSET_CONST, (float)rnd.NextDouble() * OFFSET_CONST, (float)rnd.NextDouble() * OFFSET_CONST);
            }

            // The 3x3 layer one block above, with its centre (0,1,0) placed last at index 8.
            topGridOffsets[0] = new Vector3(-1.0f, 1.0f, -1.0f);
            topGridOffsets[1] = new Vector3(0.0f, 1.0f, -1.0f);
            topGridOffsets[2] = new Vector3(1.0f, 1.0f, -1.0f);
            topGridOffsets[3] = new Vector3(-1.0f, 1.0f, 0.0f);
            topGridOffsets[4] = new Vector3(1.0f, 1.0f, 0.0f);
            topGridOffsets[5] = new Vector3(-1.0f, 1.0f, 1.0f);
            topGridOffsets[6] = new Vector3(0.0f, 1.0f, 1.0f);
            topGridOffsets[7] = new Vector3(1.0f, 1.0f, 1.0f);
            topGridOffsets[8] = new Vector3(0.0f, 1.0f, 0.0f);

            bottomGridOffsets[0] = new Vector3(-1.0f, -1.0f, -1.0f);
            bottomGridOffsets[1] = new Vector3(0.0f, -1.0f, -1.0f);
            bottomGridOffsets[2] = new Vector3(1.0f, -1.0f, -1.0f);
            bottomGridOffsets[3] = new Vector3(-1.0f, -1.0f, 0.0f);
            bottomGridOffsets[4] = new Vector3(1.0f, -1.0f, 0.0f);
            bottomGridOffsets[5] = new Vector3(-1.0f, -1.0f, 1.0f);
            bottomGridOffsets[6] = new Vector3(0.0f, -1.0f, 1.0f);
            bottomGridOffsets[7] = new Vector3(1.0f, -1.0f, 1.0f);
            bottomGridOffsets[8] = new Vector3(0.0f, -1.0f, 0.0f);

            // The eight blocks in the same layer around the centre, leaving the centre out.
            surroundingGridOffsets[0] = new Vector3(-1.0f, 0.0f, -1.0f);
            surroundingGridOffsets[1] = new Vector3(-1.0f, 0.0f, 0.0f);
            surroundingGridOffsets[2] = new Vector3(-1.0f, 0.0f, 1.0f);
            surroundingGridOffsets[3] = new Vector3(1.0f, 0.0f, -1.0f);
            surroundingGridOffsets[4] = new Vector3(1.0f, 0.0f, 0.0f);
            surroundingGridOffsets[5] = new Vector3(1.0f, 0.0f, 1.0f);
            surroundingGridOffsets[6] = new Vector3(0.0f, 0.0f, -1.0f);
            surroundingGridOffsets[7] = new Vector3(0.0f, 0.0f, 1.0f);

            // The four side neighbours: (-1,0,0), (1,0,0), (0,0,-1) and (0,0,1).
            adjacentOffsets[0] = surroundingGridOffsets[1];
            adjacentOffsets[1] = surroundingGridOffsets[4];
            adjacentOffsets[2] = surroundingGridOffsets[6];
            adjacentOffsets[3] = surroundingGridOffsets[7];

            // Takes surrounding indices 1, 3, 4 and 6, that is (-1,0,0), (1,0,-1), (1,0,0) and
            // (0,0,-1); all four have y equal to 0.
            adjacentBelowOffsets[0] = surroundingGridOffsets[1];
            adjacentBelowOffsets[1] = surroundingGridOffsets[3];
            adjacentBelowOffsets[2] = surroundingGridOffsets[4];
            adjacentBelowOffsets[3] = surroundingGridOffsets[6];

            // Top offsets fill slots 0 to 8 and bottom offsets slots 9 to 17, while surrounding
            // offsets fill 18 to 25; at i = 8 the surrounding copy is skipped, since there is no
            // ninth surrounding entry and slot 26 would be out of range.
            for (int i = 0; i < topGridOffsets.Length; i++)
            {
                boundingGrid[i] = topGridOffsets[i];
                boundingGrid[i + 9] = bottomGridOffsets[i];
                if (i < 8)
                    boundingGrid[i + 18] = surroundingGridOffsets[i];
            }
        }
        public static Vector3[] topGridOffsets = new Vector3[9];

        public static Vector3[] bottomGridOffsets = new Vector3[9];

        public static Vector3[] surroundingGridOffsets = new Vector3[8];

        public static Vector3[] adjacentOffsets = new Vector3[4];

        public static Vector3[] adjacentBelowOffsets = new Vector3[4];

        /// <summary>
        /// 9 + 9 + 8 = 26, the 3x3x3 cube around a block without the block itself.
        /// </summary>
        public const int BOUNDING_BLOCK_COUNT = 26;
        public static Vector3[] boundingGrid = new Vector3[BOUNDING_BLOCK_COUNT];
    }
}
