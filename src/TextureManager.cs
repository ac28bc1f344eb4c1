/*
 * Holds the game's textures: an array indexed by TextureType, a cube map, a normal map and static
 * render targets for color and depth. ShadowMap bundles a render target with its size, clip range
 * and field of view, plus a Camera that Setup builds from them. A single static ShadowMap is
 * shared. Constructing TextureManager allocates the empty array and registers the instance that
 * GetTextureManager returns.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BradaDex
{
    public class TextureManager
    {
        public TextureCube mCubeMap;
        /// <summary>
        /// Every slot starts null until a texture is stored at its TextureType index.
        /// </summary>
        public Texture2D[] mTextures;
        public Texture2D mNormalMap;
        /// <summary>
        /// Static, so the color and depth targets are shared by every TextureManager.
        /// </summary>
        public static RenderTarget2D sColorMap;
        public static RenderTarget2D sDepthMap;
        
        public class ShadowMap {
            /// <summary>
            /// Setup must run before Camera is read, since Camera stays null until then; it also
            /// replaces the default size, clips and field of view.
            /// </summary>
            public void Setup(int width, int height, Vector4 clips, float fov, RenderTarget2D map, DepthFormat depthStencil)
            {
                Width = width;
                Height = height;
                Clips = clips;
                FOV = fov;
                Map = map;
                DepthStencil = depthStencil;

                // Integer division would truncate, so the width is cast; 512 by 512 gives 1.0.
                float aspect = (float)width / height;

                // FOV is stored in degrees and converted here, so the default 30 becomes about
                // 0.52 radians. Clips.X is the near plane and Clips.Y the far plane.
                Camera = new Camera(MathHelper.ToRadians(FOV), aspect, Clips.X, Clips.Y);
            }

            public int Width = 512;
            public int Height = 512;
            /// <summary>
            /// Default near plane 500 and far plane 3000.
            /// </summary>
            public Vector4 Clips = new Vector4(500, 3000, 0, 0);
            public float FOV = 30;

            public RenderTarget2D Map;
            /// <summary>
            /// The format of the depth buffer the map owns.
            /// </summary>
            public DepthFormat DepthStencil;

            /// <summary>
            /// Built with the default view from Camera's constructor; callers can retarget it with
            /// SetTargetView.
            /// </summary>
            public Camera Camera;
        }

        /// <summary>
        /// One shadow map shared through the static field, so calling Setup on it affects every
        /// user.
        /// </summary>
        public static ShadowMap sBroadShadowMap = new ShadowMap();

        public TextureManager() {
            mTextures = new Texture2D[(int)TextureType.Count];
            // The newest manager replaces any earlier one, so GetTextureManager returns null only
            // before the first is built.
            sTextureManager = this;
        }

        private static TextureManager sTextureManager=null;
        public static TextureManager GetTextureManager()
        {
            return sTextureManager;
        }

        /// <summary>
        /// Member order gives each texture's slot in mTextures, and Count sizes the array, so Count
        /// must stay last and new members go before it.
        /// </summary>
        public enum TextureType
        {
            ariel,
            baby_bear,
            ballerina,
            ballerina_bear,
            balloon_selling_girl,
            big_family,
            big_fat_bear,
            big_rainbow_bird,
            black,
            black_and_gray_bear,
            blob,
            blue_bathing_suit_girl,
            blue_girl,
            blue_princess,
            bluish_princess,
            box_of_candy,
            branchless_tree,
            broccoli,
            candy,
            car,
            carrot,
            cat,
            cheddar_cheese,
            cherries,
            chinese_girl,
            christmas,
            claw_owl,
            coat_princess,
            colon,
            colorful_butterfly,
            colorful_hair,
            crab,
            crowned_princess,
            dark_butterfly,
            delicate_cat,
            delicate_dog,
            doll,
            eyelash_bear,
            family,
            fat_tailed_mermaid,
            flower_girl,
            fluffy_circle_tree,
            giant_strawberry,
            giraffe_rider,
            girl,
            girl_owl,
            goldilocks,
            grass03,
            grumpy_king,
            heart_tree,
            hippo_rider,
            honey_princess_pink,
            ice_skating_flashy_cat,
            jaguar,
            june,
            kissy_mermaid,
            laser_orb,
            layered_christmas_cake,
            legless_purple_cousin,
            light_butterfly,
            lose00,
            lucky,
            mermaid,
            mermaid_owl,
            mermaid_under_water,
            multi_target_orb,
            pause_menu,
            pause_menu01,
            pet_turkey,
            pink_bathing_suit_girl,
            pink_beauty,
            pink_eyed_owl,
            pink_girl,
            pink_pajama_girl,
            pink_princess,
            polka_dots,
            pretty_grass,
            prince_philip,
            princess_bed,
            princess_crab,
            princess_mermaid,
            privacy_girl,
            purple_princess,
            push_pin,
            red_princess,
            rn_1,
            rn_2,
            rn_3,
            rn_4,
            rn_5,
            rn_6,
            rn_7,
            rn_8,
            rn_9,
            rn_10,
            rn_11,
            rn_12,
            rn_13,
            rn_14,
            rn_15,
            rolling_girl,
            sand,
            scuttle,
            shelled_mermaid,
            skinny_tailed_mermaid,
            sleeping_beauty,
            sleeping_mermaid,
            sleeping_rock,
            sleeping_rose_princess,
            sleepy_girl,
            sparkle_girl,
            strawberry,
            text_0,
            text_1,
            text_2,
            text_3,
            text_4,
            text_5,
            text_6,
            text_7,
            text_8,
            text_9,
            taped_ear,
            the_prince,
            thunder_storm,
            title,
            tucan_tree,
            turtle_taxi,
            twin_prince,
            walking_fish,
            white,
            winking_butterfly,
            yellow_apple,
            yellow_girl,
            yellow_princess,
            win00,
            win01,
            win02,
            win03,
            win04,
            win05,
            zebra,
            Count
        };
    }
}
