using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BradaDex
{
    //Place Global modules here
    public class Globals
    {
        //Platform Settings				
        public const float NEAR_CLIP = 1.0f;
        /// <summary>
        /// Far-to-near ratio of 10000 limits depth buffer precision.
        /// </summary>
        public const float FAR_CLIP = 10000.0f;

        //Ground box depth
        public const float GROUND_BOX_HEIGHT = 1000.0f;

        public const float DEFAULT_GLASS_SHININESS = 0.3f;

        public static bool gDebugMode = false;
        public static bool gDebugFreeCamera = false;

        //For Profiling
        public static int gDebugIntersectionTestCount = 0;

        //Globals
        public static GraphicsDeviceManager gGraphicsDeviceManager;
        /// <summary>
        /// Menus draw through this reference, so it must be set before any menu Draw.
        /// </summary>
        public static TextureManager gTextureManager;
        
        /// <summary>
        /// Full-screen menus use these as their size, so they must be set before drawing.
        /// </summary>
        public static int gScreenWidth;
        public static int gScreenHeight;

        /// <summary>
        /// The sides an actor can be pushed out of another on; NUM_DIRECTIONS must stay last.
        /// </summary>
        public enum CollisionDir
        {
            Y_POS,
            Y_NEG,
            X_POS,
            X_NEG,
            Z_POS,
            Z_NEG,
            NUM_DIRECTIONS
        }
        
        public Globals()
        {

        }
    }
}
