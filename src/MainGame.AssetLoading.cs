/*
 * Loads the game's shaders, models, textures, render targets, sounds and font through the content
 * pipeline and places each into its manager, and also creates the player actor and works out level
 * positions on the map. LoadData builds four name tables, each closed by a "Count" entry that the
 * loading loops stop before. It then loads the main effect and caches its parameters, and loads
 * every non-custom model with each mesh part switched to that one effect. Textures, render
 * targets, the broad shadow map and sounds follow. AddPlayerActor sets the camera around the new
 * actor before registering it, and GetMapPosFromLevelID turns a level number into a world
 * position.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace BradaDex
{
    public partial class MainGame : Game
    {
        #region Asset Loading
        /// <summary>
        ///  Called from LoadContent in order to keep code nice and tidy
        /// </summary>
        private void LoadData()
        {
            #region List of Asset Names
            // * TEXTURE NAMES SHOULD MATCH TEXTURE TYPE ENUM!
            string[] textureNames = new string[]
            {
                "ariel",
                "baby_bear",
                "ballerina",
                "ballerina_bear",
                "balloon_selling_girl",
                "big_family",
                "big_fat_bear",
                "big_rainbow_bird",
                "black",
                "black_and_gray_bear",
                "blob",
                "blue_bathing_suit_girl",
                "blue_girl",
                "blue_princess",
                "bluish_princess",
                "box_of_candy",
                "branchless_tree",
                "broccoli",
                "candy",
                "car",
                "carrot",
                "cat",
                "cheddar_cheese",
                "cherries",
                "chinese_girl",
                "christmas",
                "claw_owl",
                "coat_princess",
                "colon",
                "colorful_butterfly",
                "colorful_hair",
                "crab",
                "crowned_princess",
                "dark_butterfly",
                "delicate_cat",
                "delicate_dog",
                "doll",
                "eyelash_bear",
                "family",
                "fat_tailed_mermaid",
                "flower_girl",
                "fluffy_circle_tree",
                "giant_strawberry",
                "giraffe_rider",
                "girl",
                "girl_owl",
                "goldilocks",
                "grass03",
                "grumpy_king",
                "heart_tree",
                "hippo_rider",
                "honey_princess_pink",
                "ice_skating_flashy_cat",
                "jaguar",
                "june",
                "kissy_mermaid",
                "laser_orb",
                "layered_christmas_cake",
                "legless_purple_cousin",
                "light_butterfly",
                "lose00",
                "lucky",
                "mermaid",
                "mermaid_owl",
                "mermaid_under_water",
                "multi_target_orb",
                "pause_menu",
                "pause_menu01",
                "pet_turkey",
                "pink_bathing_suit_girl",
                "pink_beauty",
                "pink_eyed_owl",
                "pink_girl",
                "pink_pajama_girl",
                "pink_princess",
                "polka_dots",
                "pretty_grass",
                "prince_philip",
                "princess_bed",
                "princess_crab",
                "princess_mermaid",
                "privacy_girl",
                "purple_princess",
                "push_pin",
                "red_princess",
                "rn_1",
                "rn_2",
                "rn_3",
                "rn_4",
                "rn_5",
                "rn_6",
                "rn_7",
                "rn_8",
                "rn_9",
                "rn_10",
                "rn_11",
                "rn_12",
                "rn_13",
                "rn_14",
                "rn_15",
                "rolling_girl",
                "sand",
                "scuttle",
                "shelled_mermaid",
                "skinny_tailed_mermaid",
                "sleeping_beauty",
                "sleeping_mermaid",
                "sleeping_rock",
                "sleeping_rose_princess",
                "sleepy_girl",
                "sparkle_girl",
                "strawberry",
                "text_0",
                "text_1",
                "text_2",
                "text_3",
                "text_4",
                "text_5",
                "text_6",
                "text_7",
                "text_8",
                "text_9",
                "taped_ear",
                "the_prince",
                "thunder_storm",
                "title",
                "tucan_tree",
                "turtle_taxi",
                "twin_prince",
                "walking_fish",
                "white",
                "winking_butterfly",
                "yellow_apple",
                "yellow_girl",
                "yellow_princess",
                "win00",
                "win01",
                "win02",
                "win03",
                "win04",
                "win05",
                "zebra",
                "Count",
            };

            // * THESE NAMES SHOULD MATCH THE MODEL NAMES
            string[] modelNames = new string[]
            {
                "a",
                "b",
                "c",
                "d",
                "e",
                "f",
                "g",
                "h",
                "i",
                "j",
                "k",
                "l",
                "m",
                "n",
                "o",
                "p",
                "q",
                "r",
                "s",
                "t",
                "u",
                "v",
                "w",
                "x",
                "y",
                "z",
                "n0",
                "n1",
                "n2",
                "n3",
                "n4",
                "n5",
                "n6",
                "n7",
                "n8",
                "n9",
                "n10",
                "triangle",
                "circle",
                "square",
                "oval",
                "rectangle",
                "ball",
                "plane",                
                "box",
                "customBeveledCube",
                "customBillboard",
                "customBox",
                "Count",
            };
            // No content is loaded for these names here; the whole array, including its trailing
            // "Count" entry, is handed to the actor manager. Entries such as "_broccoli_", "_i_"
            // and "_x_" are separate strings from "broccoli", "i" and "x" elsewhere in the list,
            // so each keeps its own position.
            string[] actorNames = new string[]
            {
                "a",
                "b",
                "c",
                "d",
                "e",
                "f",
                "g",
                "h",
                "i",
                "j",
                "k",
                "l",
                "m",
                "n",
                "o",
                "p",
                "q",
                "r",
                "s",
                "t",
                "u",
                "v",
                "w",
                "x",
                "y",
                "z",
                "ariel",
                "baby_bear",
                "ball",
                "ballerina",
                "ballerina_bear",
                "balloon_selling_girl",
                "big_family",
                "big_fat_bear",
                "big_rainbow_bird",
                "black_and_gray_bear",
                "blue_bathing_suit_girl",
                "blue_girl",
                "blue_princess",
                "bluish_princess",
                "box_of_candy",
                "branchless_tree",
                "broccoli",
                "candy",
                "car",
                "carrot",
                "cat",
                "cheddar_cheese",
                "cherries", 
                "chinese_girl",
                "circle",
                "claw_owl",
                "coat_princess",
                "colorful_butterfly",
                "colorful_hair",
                "crab",
                "crowned_princess",
                "cube",
                "dark_butterfly",
                "delicate_cat",
                "delicate_dog", 
                "doll", 
                "eyelash_bear", 
                "_broccoli_",
                "_carrot_",
                "_cheddar_cheese_",
                "_cherries_",
                "_giant_strawberry_",
                "_strawberry_",
                "_yellow_apple_",
                "family",
                "fat_tailed_mermaid",
                "flower_girl",
                "fluffy_circle_tree",
                "giant_strawberry",
                "giraffe_rider",
                "girl",
                "girl_owl",
                "goldilocks",
                "grumpy_king",
                "heart_tree",
                "hippo_rider",
                "honey_princess_pink",
                "ice_skating_flashy_cat",
                "jaguar",
                "june",
                "kissy_mermaid",
                "layered_christmas_cake",
                "legless_purple_cousin",
                "light_butterfly",
                "mermaid",
                "mermaid_owl",
                "mermaid_under_water",
                "zero",
                "one",
                "two",
                "three",
                "four",
                "five",
                "six",
                "seven",
                "eight",
                "nine",
                "ten",
                "oval",
                "pet_turkey",
                "pink_bathing_suit_girl",
                "pink_beauty",
                "pink_eyed_owl",
                "pink_girl",
                "pink_pajama_girl",
                "pink_princess",
                "pretty_grass",
                "prince_philip",
                "princess_bed",
                "princess_crab",
                "princess_mermaid",
                "privacy_girl",
                "purple_princess",
                "push_pin",
                "rectangle",
                "red_princess",
                "_i_",
                "ii",
                "iii",
                "iv",
                "_v_",
                "vi",
                "vii",
                "viii",
                "ix",
                "_x_",
                "xi",
                "xii",
                "xiii",
                "xiv",
                "xv",
                "rolling_girl",
                "scuttle",
                "shelled_mermaid",
                "skinny_tailed_mermaid",
                "sleeping_beauty",
                "sleeping_mermaid",
                "sleeping_rock",
                "sleeping_rose_princess",
                "sleepy_girl",
                "sparkle_girl",
                "square",
                "strawberry",
                "taped_ear",
                "the_prince",
                "thunder_storm",
                "triangle",
                "tucan_tree",
                "turtle_taxi",
                "twin_prince",
                "walking_fish",
                "winking_butterfly",
                "yellow_apple",
                "yellow_girl",
                "yellow_princess",
                "Count",
            };

            // Each entry is loaded from the "Data/audio/" folder into the mSounds slot with the
            // same index, so the list's order fixes which slot every sound lands in.
            string[] soundNames = new string[]
            {
                "a",
                "b",
                "c",
                "d",
                "e",
                "f",
                "g",
                "h",
                "i",
                "j",
                "k",
                "l",
                "m",
                "n",
                "o",
                "p",
                "q",
                "r",
                "s",
                "t",
                "u",
                "v",
                "w",
                "x",
                "y",
                "z",
                "n0",
                "n1",
                "n2",
                "n3",
                "n4",
                "n5",
                "n6",
                "n7",
                "n8",
                "n9",
                "n10",
                "argh0",
                "ball",
                "blub0",
                "blub1",
                "box",
                "circle",
                "crunch0",
                "crunch1",
                "crunch2",
                "groan0",
                "groan1",
                "groan2",
                "groan3",
                "growl0",
                "growl1",
                "growl2",
                "growl3",
                "growl4", 
                "hoot0",
                "hoot1",
                "hoot2",
                "jaguar0",
                "jaguar1",
                "jump0",
                "kiss0",
                "kiss1",
                "laugh0",
                "laugh1",
                "laugh2",
                "laugh3",
                "laugh4",
                "laugh5",
                "laugh6",
                "meow0",
                "meow1",
                "oval",
                "pickup0",
                "pickup1",
                "pickup2",
                "pickup3",
                "princess0",
                "princess1",
                "princess2",
                "princess3",
                "rectangle",
                "scream0",
                "singing0",
                "singing1",
                "singing2",
                "snap0",
                "square",
                "squeal0",
                "stopit0",
                "stopit1",
                "stopit2",
                "triangle",
                "vroom0",
                "vroom1",
                "vroom2",
                "whoosh0",
                "whoosh1",
                "woof0",
                "woof1",
                "woof2",
                "woof3",
                "woof4",
                "woof5",
                "Count",
            };
            #endregion

            // The effect has to be loaded before the model loop below, because every mesh part of
            // every loaded model is pointed at this same instance.
            mMainEffect = Content.Load<Effect>("Data/MainEffect");
            // The parameter handles are looked up by name once and kept in fields, so later
            // drawing code can set World, View, Projection and the rest without a string lookup
            // each time.
            mMainEffectWorld = mMainEffect.Parameters["World"];
            mMainEffectView = mMainEffect.Parameters["View"];
            mMainEffectProjection = mMainEffect.Parameters["Projection"];

            // There are two shadow sets, a plain one and a "Broad" one, each with its own view,
            // projection, map and clip values; the broad set is the one backed by sBroadShadowMap,
            // which is created further down.
            mMainEffectShadowView = mMainEffect.Parameters["ShadowView"];
            mMainEffectShadowProjection = mMainEffect.Parameters["ShadowProjection"];

            mMainEffectShadowMap = mMainEffect.Parameters["ShadowMap"];
            mMainEffectShadowMapClips = mMainEffect.Parameters["ShadowMapClips"];

            mMainEffectBroadShadowView = mMainEffect.Parameters["BroadShadowView"];
            mMainEffectBroadShadowProjection = mMainEffect.Parameters["BroadShadowProjection"];

            mMainEffectBroadShadowMap = mMainEffect.Parameters["BroadShadowMap"];
            mMainEffectBroadShadowMapClips = mMainEffect.Parameters["BroadShadowMapClips"];

            // DepthMap has its own handle, separate from both shadow maps, and sDepthMap is
            // created below at back-buffer size.
            mMainEffectDepthMap = mMainEffect.Parameters["DepthMap"];

            mMainEffectTexture = mMainEffect.Parameters["Texture"];
            mMainEffectEnvironmentMap = mMainEffect.Parameters["EnvironmentMap"];
            mMainEffectNormalMap = mMainEffect.Parameters["NormalMap"];

            // These scalar and vector handles cover lighting and material values such as shadow
            // strength, blur step, diffuse colour and shininess.
            mMainEffectShadowStrength = mMainEffect.Parameters["ShadowStrength"];
            mMainEffectBlurStepSize = mMainEffect.Parameters["BlurStepSize"];

            mMainEffectDiffuseColor = mMainEffect.Parameters["DiffuseColor"];
            mMainEffectLightPosition = mMainEffect.Parameters["LightPosition"];

            // Velvet and PlayerPosition are cached alongside the lighting values; the handle for
            // the "Shininess" parameter is stored in mMainEffectSpecular, so the field name and
            // the shader name differ.
            mMainEffectPlayerPos = mMainEffect.Parameters["PlayerPosition"];
            mMainEffectVelvet = mMainEffect.Parameters["Velvet"];
            mMainEffectSpecular = mMainEffect.Parameters["Shininess"];

            mMainEffectBillboardBoost = mMainEffect.Parameters["BillboardBoost"];

            mMainEffectTime = mMainEffect.Parameters["Time"];
            mMainEffectInvTextureDim = mMainEffect.Parameters["InvTextureDim"];

            // The actor names are registered before any model is loaded, so this step does not
            // rely on what the loops below produce.
            mActorManager.SetActorNames(actorNames);

            // Load all of the models
            for(int i=0; i < modelNames.Length - 1; i++)
            {
                // Skip the custom models - these will be potentially generated at runtime
                if (!ModelManager.IsCustomModel((ModelManager.ModelType)i))
                {                    
                    // The loop stops at modelNames.Length - 1, so the closing "Count" entry is
                    // never loaded. The index is cast to ModelType for the custom check, which
                    // means the list's order must match that enum; custom models are skipped here
                    // and their slots stay untouched.
                    Model model = Content.Load<Model>("Data/" + modelNames[i]);
                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        // A model can have several meshes, and each of those several parts, so
                        // both levels are walked to reach every part.
                        foreach (ModelMeshPart meshPart in mesh.MeshParts)
                        {
                            // Replacing the effect the content pipeline built for each part means
                            // all models draw through mMainEffect and use the parameter handles
                            // cached above.
                            meshPart.Effect = mMainEffect;
                        }
                    }
                    // The loaded model goes into the slot at the same index as its name, which is
                    // also its ModelType value.
                    mModelManager.mModels[i].Set(model);
                }
            }
            // The full name array, including "Count", is stored so the model manager can map
            // between names and slots.
            mModelManager.mModelNames = modelNames;
            // This runs only after every non-custom model is set and the names are stored.
            mModelManager.PostLoadModels();

            // Load all of the textures
            for(int i=0; i < textureNames.Length - 1; i++)
            {
                // As with models, the closing "Count" entry is skipped and slot i takes the i-th
                // name. Adding or removing a name without the same change to TextureType moves
                // every later image into a different slot.
                mTextureManager.mTextures[i] = Content.Load<Texture2D>("Data/" + textureNames[i]);
            }
            // The cube map and normal map sit outside the numbered texture table and are held in
            // their own fields.
            mTextureManager.mCubeMap = Content.Load<TextureCube>("Data/cubeMap");
            mTextureManager.mNormalMap = Content.Load<Texture2D>("Data/normalMap");

            // The back-buffer size and multisample count read here set up the render targets
            // below, so they match what the device presents.
            GraphicsDevice device = mGraphicsDeviceManager.GraphicsDevice;
            PresentationParameters pp = device.PresentationParameters;
            // Rgba1010102 gives 10 bits to each colour channel and 2 to alpha. It is shared by the
            // depth map and the broad shadow map, while the colour map uses the plain Color
            // format.
            SurfaceFormat format = SurfaceFormat.Rgba1010102;

            // The colour target matches the back buffer in width, height and multisampling and
            // carries its own 24-bit depth with 8-bit stencil. With DiscardContents, its contents
            // are not kept once another target is bound.
            TextureManager.sColorMap = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false,
                    SurfaceFormat.Color,
                    DepthFormat.Depth24Stencil8, pp.MultiSampleCount,
                    RenderTargetUsage.DiscardContents);

            // The depth target has the same size, depth-stencil and multisampling as the colour
            // map and differs only in using the 10-bit format chosen above.
            TextureManager.sDepthMap = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false,
                    format,
                    DepthFormat.Depth24Stencil8, pp.MultiSampleCount,
                    RenderTargetUsage.DiscardContents);

            // The broad shadow map is a square 1024 by 1024 target, independent of the back-buffer
            // size.
            int shadowSize = 1024;
            // This vector is passed unchanged to Setup as the broad shadow map's clip values, with
            // 500 and 3000 in its first two components and zero in the other two.
            Vector4 clips = new Vector4(500, 3000, 0, 0);
            // The value 90 goes to Setup together with the size and clip values; how Setup uses it
            // is decided there.
            float shadowFOV = 90.0f;
            // The render target owns its depth-stencil buffer, of the same size and
            // multisampling, so the device always binds them together.
            TextureManager.sBroadShadowMap.Setup(shadowSize, shadowSize, clips, shadowFOV,
                new RenderTarget2D(device, shadowSize, shadowSize, false, format, DepthFormat.Depth24Stencil8, pp.MultiSampleCount, RenderTargetUsage.DiscardContents),
                DepthFormat.Depth24Stencil8);

            // Load all of the sounds
            for (int i=0; i < soundNames.Length-1; i++)
            {
                // The closing "Count" entry is skipped here too, so mSounds gets one sound fewer
                // than soundNames has entries.
                mSoundManager.mSounds[i] = Content.Load<SoundEffect>("Data/audio/" + soundNames[i]);
            }
            // The names are handed over after the loop, including "Count", which gives the sound
            // manager the full list alongside the loaded sounds.
            mSoundManager.SetSoundNames(soundNames);

            // The HUD font is loaded last and does not depend on anything loaded before it.
            mHudFont = Content.Load<SpriteFont>("Data/hudFont");
        }

        /// <summary>
        /// Takes a fresh actor from Actor.GetNewActor, sets it up as a ball model with the
        /// laser_orb texture, driven by Controller1 and named "Player 1", places the camera
        /// relative to the starting point, then registers the actor and returns it.
        /// </summary>
        private Actor AddPlayerActor(Vector3 startingPoint)
        {
            Actor toReturn = Actor.GetNewActor();
            // The starting point is the actor's position, and both vector arguments are left at
            // zero. The 4 * Pi value and the other scalars are passed exactly as written.
            toReturn.Setup(Actor.ActorFlags.Default, ModelManager.ModelType.ball, TextureManager.TextureType.laser_orb, 
                Actor.ControlType.Controller1, startingPoint, Vector3.Zero, 1.0f, Vector3.Zero, 
                4 * MathHelper.Pi, true, 1.0f, "Player 1", null);
            // The material is set after Setup, and the glass shininess follows so that the two
            // stay paired for this actor.
            toReturn.SetMaterial(MaterialManager.MaterialID.Glass);
            toReturn.SetShininess(Globals.DEFAULT_GLASS_SHININESS);

            // The camera's from-position is the start point moved 100 along Z and 200 along Y; for
            // a start at (0, 0, 0) that gives (0, 200, 100).
            mCameraFromPosition = startingPoint;
            mCameraFromPosition.Z += 100;
            mCameraFromPosition.Y += 200;
            // Both the target and the from-position are set before UpdateCameraPosition runs, so
            // that call starts from a camera already looking at the player.
            mCamera.mTargetAt = startingPoint;
            // The call passes a zero vector and InterpType.None, together with the new actor, for
            // the camera's first placement.
            UpdateCameraPosition(toReturn, Vector3.Zero, Camera.InterpType.None);

            // The actor is registered with the manager only after its setup and the camera
            // placement are done; the same reference is returned so the caller can keep it.
            mActorManager.AddActor(toReturn);
            return toReturn;
        }

        /// <summary>
        ///  Get a color at random from mColorList in order to colorize the levels
        /// </summary>
        /// <returns>Returns a color at random from mColorList</returns>
        private Color GetRandomColor()
        {
            // The value from GetRand is used directly as the array index, so it must fall from 0
            // to mColorList.Length - 1; the chosen colour is returned as it is.
            return mColorList[RenroTro.GetRand(mColorList.Length)];
        }

        /// <summary>
        ///  Returns the level map position based on what level is passed in
        /// </summary>
        /// <param name="levelID">The LevelID of the level's position to return</param>
        /// <returns>Returns the map position (in actual world space coordinates) of the level</returns>
        private Vector3 GetMapPosFromLevelID(LevelID levelID)
        {
            // The LevelID value is shifted down by one and held as a float for the division below;
            // a level whose value is 1 gets index 0.
            float index = (int)levelID - 1;

            // Width and depth come from the game manager, so level positions scale with the stage
            // size.
            float stageWidth = GameManager.GetStageWidth();
            float stageDepth = GameManager.GetStageDepth();

            // Dividing by 14 turns the index into a fraction along the row: index 0 gives 0, index
            // 7 gives 0.5, and index 14 gives 1.
            float percentage = index / 14.0f;
            Vector3 toReturn = new Vector3();
            // X runs from -0.4 to +0.4 of the stage width. With a width of 1000, index 0 gives
            // (-1000 + 0) * 0.4 = -400, index 7 gives 0, and index 14 gives 400.
            toReturn.X = (-stageWidth + percentage * 2.0f * stageWidth) * (0.4f);
            // Z starts at zero and steps back in a cycle of three, using the float remainder index
            // % 3. Indexes 0, 3, 6 sit at 0, indexes 1, 4, 7 at -0.2 of the depth, and indexes 2,
            // 5, 8 at -0.4.
            toReturn.Z -= stageDepth * 0.2f * (index % 3.0f);

            // Randoms go at the end of a stack
            if (levelID == LevelID.Random)
            {
                // The Random level keeps the X and Z worked out from its own index and is only
                // raised by 100; every other level stays at Y = 0.
                toReturn.Y += 100.0f;
            }

            // The result is in world coordinates, with Y left at zero unless the Random case above
            // applied.
            return toReturn;
        }
        #endregion
    }
}
