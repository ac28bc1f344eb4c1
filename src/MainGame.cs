/*
 * Sets up and runs the game: it fixes the back buffer settings when the graphics device is
 * created, builds the managers and camera, fills a per-level settings table indexed by LevelID,
 * and loads levels from that table. Control starts in the constructor, which creates every manager
 * and hooks PrepareDeviceSettings; then Initialize publishes globals, loads data, resets scores,
 * fills the level table, loads the Selection level, plays the theme and opens the start menu.
 * LoadLevel always clears the previous level's actors and spawns before handing the chosen
 * LevelData to GameManager, starting its music and placing actors. A four-step audio toggle
 * switches music and sound effects on and off independently.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BradaDex
{
    /// <summary>
    /// This is the main type for your game. It's purpose is to manage Actors and associated
    /// resources for the purpose of drawing and updating them.
    /// </summary>
    public partial class MainGame : Microsoft.Xna.Framework.Game
    {
        #region Fields

        /// <summary>
        /// Created in the constructor, because XNA needs the device manager to exist before the
        /// game starts running.
        /// </summary>
        GraphicsDeviceManager mGraphicsDeviceManager;

        SpriteBatch mSpriteBatch = null;
        Matrix mOrthoProjection = Matrix.Identity;

        /// <summary>
        /// Sized by ActorManager.ActorType.Count, so there is one slot per actor type.
        /// </summary>
        ActorManager mActorManager;
        MenuManager mMenuManager;
        ActorSpawnManager mActorSpawnManager; // For dynamic spawing.
        ModelManager mModelManager;
        TextureManager mTextureManager;
        PlayerManager mPlayerManager;
        SoundManager mSoundManager;

        Actor mMedalActor = null;
        SpriteFont mHudFont = null;

        Camera mCamera;
        Vector3 mCameraFromPosition;

        // How much time has the gameplay been going on.
        double mGamePhysicsTime = 0;
        double mCurrGameTime = 0;

        // All post shader effects.
        Effect mMainEffect = null;
        /// <summary>
        /// Handles into mMainEffect's parameters; all start null and stay null until assigned.
        /// </summary>
        EffectParameter mMainEffectWorld = null;
        EffectParameter mMainEffectView = null;
        EffectParameter mMainEffectProjection = null;
        EffectParameter mMainEffectShadowView = null;
        EffectParameter mMainEffectShadowProjection = null;
        EffectParameter mMainEffectShadowMap = null;
        EffectParameter mMainEffectShadowMapClips = null;
        EffectParameter mMainEffectBroadShadowView = null;
        EffectParameter mMainEffectBroadShadowProjection = null;
        EffectParameter mMainEffectBroadShadowMap = null;
        EffectParameter mMainEffectBroadShadowMapClips = null;
        EffectParameter mMainEffectDepthMap = null;
        EffectParameter mMainEffectTexture = null;
        EffectParameter mMainEffectEnvironmentMap = null;
        EffectParameter mMainEffectNormalMap = null;
        EffectParameter mMainEffectShadowStrength = null;
        EffectParameter mMainEffectBlurStepSize = null;
        EffectParameter mMainEffectDiffuseColor = null;
        EffectParameter mMainEffectLightPosition = null;
        EffectParameter mMainEffectPlayerPos = null;
        EffectParameter mMainEffectVelvet = null;
        EffectParameter mMainEffectSpecular = null;
        EffectParameter mMainEffectBillboardBoost = null;
        EffectParameter mMainEffectTime = null;
        EffectParameter mMainEffectInvTextureDim = null;

        const float DEFAULT_SHADOW_STRENGTH = 0.75f;

        Vector3 mHudLight = new Vector3(1000, 0, 1000);

        // Screen Alarm fields.
        float mScreenAlarmTime;
        float mFadeAlpha;
        Color mFadeColor = Color.Black;

        /// <summary>
        /// Starts at LevelID.Count, which is not a playable level and marks that nothing is loaded
        /// yet; LoadLevel maps Count to Selection.
        /// </summary>
        LevelID mCurrentLevelID = LevelID.Count;
        /// <summary>
        /// LoadLevel resets this to Selection on every load, except for Random, which sets it to
        /// Random again so random levels follow one another.
        /// </summary>
        LevelID mNextLevelID = LevelID.Selection;
        /// <summary>
        /// One slot for each LevelID value below Count; each slot stays null until
        /// InitializeLevelData fills it, and LoadLevel reads it without a null check.
        /// </summary>
        LevelData[] mLevelDatas = new LevelData[(int)LevelID.Count];

        // The marker shows the user what the next item.
        const int NUMBER_HEIGHT = 64;  // These numbers will scale the numbers. 
        const int NUMBER_WIDTH = 32;

        const float MARKER_SPIN_SPEED = 5f;
        const float MARKER_Y_OFFSET = 70f;

        // Games songs.  
        string[] gSongNames = {"Data/audio/bouncy_bouncy",
                                 "Data/audio/exploring",
                                 "Data/audio/flying",
                                 "Data/audio/goofy_games",
                                 "Data/audio/slippy_slidin",
                                 "Data/audio/the_fat_bears",
                                 "Data/audio/sunshine",
                                 "Data/audio/technotrax",
                                 "Data/audio/big_belly_march"};

        /// <summary>
        /// The same path also appears in gSongNames, so GetRandomSongName can pick the theme as
        /// well.
        /// </summary>
        const string themeSong = "Data/audio/sunshine";

        /// <summary>
        /// The music volume used by PlayMusic and restored by audio settings 0 and 2 in
        /// CycleAudioSettings.
        /// </summary>
        const float MEDIA_PLAYER_VOLUME = 0.2f;

        // The title-safe area, set with the back buffer size in PrepareDeviceSettings.
        static Rectangle sSafeRect;

        static Color BRONZE_COLOR = new Color(205, 127, 50);

        #endregion

        /// <summary>
        /// Builds the device manager and every manager object up front, so each manager exists
        /// before Initialize or LoadLevel uses it, and registers the handler that sets up the back
        /// buffer.
        /// </summary>
        public MainGame() : base()
        {
            mGraphicsDeviceManager = new GraphicsDeviceManager(this);
            // Asset names such as the song paths given to Content.Load are resolved under this
            // folder.
            Content.RootDirectory = "Content";

            mMenuManager = new MenuManager();
            mActorManager = new ActorManager((int)ActorManager.ActorType.Count);
            mActorSpawnManager = new ActorSpawnManager();
            mModelManager = new ModelManager();
            mTextureManager = new TextureManager();
            mPlayerManager = new PlayerManager();
            mSoundManager = new SoundManager();

            // Attached before the device exists, so the handler runs when XNA creates the device
            // and its changes to the presentation parameters take effect.
            mGraphicsDeviceManager.PreparingDeviceSettings +=
               new EventHandler<PreparingDeviceSettingsEventArgs>(
                   PrepareDeviceSettings);
        }

        /// <summary>
        /// Asks for a 1280x720 Color back buffer with 4x multisampling and a 24-bit depth buffer
        /// with an 8-bit stencil, then derives the safe rectangle and the global screen size from
        /// those same numbers.
        /// </summary>
        private void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            PresentationParameters presentParams = e.GraphicsDeviceInformation.PresentationParameters;
            presentParams.MultiSampleCount = 4;
            presentParams.BackBufferWidth = 1280;
            presentParams.BackBufferHeight = 720;
            presentParams.BackBufferFormat = SurfaceFormat.Color;
            presentParams.DepthStencilFormat = DepthFormat.Depth24Stencil8;

            // The safe area is the inner 80% of the back buffer.
            sSafeRect.X = (int)(0.1f * presentParams.BackBufferWidth);
            // With 1280x720 this gives X = 128 and Width = 1024, then Y = 72 and Height = 576, so
            // the margins are equal on opposite sides.
            sSafeRect.Width = (int)(0.8f * presentParams.BackBufferWidth);
            sSafeRect.Y = (int)(0.1f * presentParams.BackBufferHeight);
            sSafeRect.Height = (int)(0.8f * presentParams.BackBufferHeight);

            // Published as soon as the size is chosen, so any code that reads Globals gets the
            // back buffer size.
            Globals.gScreenWidth = presentParams.BackBufferWidth;
            Globals.gScreenHeight = presentParams.BackBufferHeight;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Runs first so that the graphics device and the components are ready before the
            // viewport is read below; in XNA this call also triggers LoadContent, which creates
            // mSpriteBatch.
            base.Initialize();

            float nearPlane = Globals.NEAR_CLIP;
            float farPlane = Globals.FAR_CLIP;

            // Taken from the live viewport; with the requested 1280x720 buffer it is 1280 / 720,
            // about 1.78.
            float aspectRatio = this.mGraphicsDeviceManager.GraphicsDevice.Viewport.AspectRatio;

            // 45 degrees becomes about 0.785 radians; the near and far planes come from Globals.
            mCamera = new Camera(
            MathHelper.ToRadians(45.0f), aspectRatio, nearPlane, farPlane);

            GameManager.SetCamera(mCamera);  // Let the Game have a pointer to the camera.

            // Stored as statics so that code which holds no MainGame reference can reach the
            // device manager and the texture manager.
            Globals.gGraphicsDeviceManager = this.mGraphicsDeviceManager;
            Globals.gTextureManager = this.mTextureManager; // Alas, static pattern may be evil.
            
            // Read Level Datas.
            LoadData();

            // Reset the scores to 0 for replay.
            GameManager.PlayerProgress.ResetScores();

            // Prepare the different level descriptions.
            InitializeLevelData();

            // Must come after InitializeLevelData, because LoadLevel reads the mLevelDatas entry
            // and would fail on a null slot.
            LoadLevel(LevelID.Selection);

            // Play Background Music. The theme replaces the selection map's own song under the
            // title menu.
            PlayMusic(themeSong);

            // Called last, so the game enters the Menu state with the Selection level already set
            // up behind it.
            LaunchMenu(MenuManager.sStartMenu);
        }

        /// <summary>
        /// Hands the menu to MenuManager and then sets the global state to Menu, so the menu and
        /// the game state change together.
        /// </summary>
        void LaunchMenu(Menu menu)
        {
            this.mMenuManager.LaunchMenu(menu);
            GameManager.SetState(GameManager.GameState.Menu);
        }

        /// <summary>
        /// Indexes gSongNames with the value that RenroTro.GetRand returns when given the array
        /// length; LoadLevel uses it for levels that have no song of their own.
        /// </summary>
        public string GetRandomSongName()
        {
            return gSongNames[RenroTro.GetRand(gSongNames.Length)];
        }

        // *****************************************
        #region Level Definitions
        Color[] mColorList = {Color.Red,
                            Color.Green,
                            Color.Blue,
                            Color.Yellow,
                            Color.Purple, 
                            Color.Orange, 
                            Color.YellowGreen, 
                            Color.BlueViolet, 
                            Color.Brown, 
                            Color.Aquamarine, 
                            Color.Chartreuse, 
                            Color.Chocolate, 
                            Color.Cornsilk, 
                            Color.Crimson, 
                            Color.Goldenrod, 
                            Color.DeepPink, 
                            Color.ForestGreen,
                            Color.Honeydew, 
                            Color.HotPink, 
                            Color.IndianRed, 
                            Color.Khaki,
                            Color.Lavender,
                            Color.LightCoral,
                            Color.MistyRose,
                            Color.Olive,
                            Color.Orchid,
                            Color.PeachPuff,
                            Color.PowderBlue,
                            Color.RosyBrown,
                            Color.Salmon,
                            Color.SeaGreen,
                            Color.Tomato,
                            Color.Turquoise};

        /// <summary>
        /// Generates the height maps first, then fills one LevelData per level: each constructor
        /// takes an objective, a number (5 for the welcome screen, -1 for Selection, 60 to 180 for
        /// play levels) and a song path, and the setter calls change only what differs from the
        /// defaults. Actor descriptions are built at the end, once the table is complete.
        /// </summary>
        private void InitializeLevelData()
        {
            MapManager.GenerateHeightMaps();

            #region Welcome Screen
            LevelID levelID = LevelID.WelcomeScreen;

            // The welcome screen is the only level here with both the HUD and player input turned
            // off.
            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 5f, "Data/audio/bouncy_bouncy");
            mLevelDatas[(int)levelID].mClearColor = Color.Black;
            mLevelDatas[(int)levelID].SetShowHUD(false);
            mLevelDatas[(int)levelID].SetAllowPlayerInput(false);
            #endregion

            #region Pick A Level Screen
            levelID = LevelID.Selection;

            // The only level here that uses the PickLevel objective, and the only one with a
            // negative number.
            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.PickLevel, -1f, "Data/audio/technotrax");
            // Every start point in this table has each component between 0 and 1, unlike the
            // SetBounds corners, which use values such as ±800.
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.0f, 0.85f));

            mLevelDatas[(int)levelID].SetShowHUD(false);
            #endregion

            #region Static Test Level
            levelID = LevelID.StaticTestLevel;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, "Data/audio/slippy_slidin");
            // The first vector is the positive corner and the second is the negative one, with y
            // running from 0 to 1000; the last argument varies from 10 to 100 across levels.
            mLevelDatas[(int)levelID].SetBounds(new Vector3(800, 1000, 800), new Vector3(-800, 0, -800), 50);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.5f, 0.5f));
            #endregion

            #region Phase One Level
            levelID = LevelID.PhaseOne;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Matching, 120, "Data/audio/bouncy_bouncy");
            mLevelDatas[(int)levelID].SetBounds(new Vector3(800, 1000, 800), new Vector3(-800, 0, -800), 100);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.0f, 0.75f));
            #endregion

            #region Level A
            levelID = LevelID.Alpha;

            // Alpha sets nothing beyond its constructor, so every other setting keeps the
            // LevelData defaults.
            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 60, "Data/audio/big_belly_march");
            #endregion

            #region Level B.  (Island) 
            levelID =  LevelID.Bravo;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 90, "Data/audio/bouncy_bouncy");
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.6f, 0.85f));
            // Bravo is narrower than the others at ±750, and its last bounds argument is 10, the
            // smallest in the table.
            mLevelDatas[(int)levelID].SetBounds(new Vector3(750, 1000, 750), new Vector3(-750, 0, -750), 10);
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.75f);
            #endregion

            #region Level C
            levelID = LevelID.Charlie;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 60, "Data/audio/bouncy_bouncy");
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);
            #endregion

            #region Level D.
            levelID = LevelID.Delta;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 60, "Data/audio/flying");
            mLevelDatas[(int)levelID].mClearColor = Color.Black;
            mLevelDatas[(int)levelID].SetBorderBoxScale(2.0f);
            #endregion

            #region Level E.
            levelID = LevelID.Echo;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 60, "Data/audio/bouncy_bouncy");
            #endregion

            #region Level F.
            levelID = LevelID.Foxtrot;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 90, "Data/audio/exploring");
            // Foxtrot's bounds are not square: 2000 across in x but only 1000 in z.
            mLevelDatas[(int)levelID].SetBounds(new Vector3(1000, 1000, 500), new Vector3(-1000, 0, -500), 100);
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);

            // Add color background.
            mLevelDatas[(int)levelID].SetSkyPlaneTexture(TextureManager.TextureType.laser_orb);       
            #endregion

            #region Level G
            levelID = LevelID.Golf;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, "Data/audio/the_fat_bears");
            mLevelDatas[(int)levelID].SetBounds(new Vector3(1000, 1000, 1000), new Vector3(-1000, 0, -1000), 100);
            // Golf is the only level that forces a single material on everything, and it pairs it
            // with a light gray clear color.
            mLevelDatas[(int)levelID].SetOverrideRenderStyle(MaterialManager.MaterialID.GrayScale);
            mLevelDatas[(int)levelID].mClearColor = Color.LightGray;
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.5f, 0.95f));
            #endregion

            #region Level H
            levelID = LevelID.Hotel;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 60, "Data/audio/exploring");
            mLevelDatas[(int)levelID].SetBounds(new Vector3(1000, 1000, 1000), new Vector3(-1000, 0, -1000), 100);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.5f, 0.95f));
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);
            #endregion

            #region Level I
            levelID = LevelID.India;

            // India is the only level with the GetTypeofItem objective and the only one that sets
            // SetPoopBallCount.
            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.GetTypeofItem, 120, "Data/audio/bouncy_bouncy");
            mLevelDatas[(int)levelID].SetBorderBoxScale(2.5f);
            mLevelDatas[(int)levelID].SetPoopBallCount(200);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(.5f, 0.02f, 0.75f));
            #endregion

            #region Level J
            levelID = LevelID.Juliett;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, "Data/audio/goofy_games");
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);
            #endregion

            #region Level K
            levelID = LevelID.Kilo;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 180, "Data/audio/the_fat_bears");
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(.5f, 0.02f, 0.75f));
            #endregion

            #region Level L
            levelID = LevelID.Lima;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, "Data/audio/flying");
            mLevelDatas[(int)levelID].SetBorderBoxScale(1.5f);
            // Lima is the only level that calls SetIgnoreMassForPickup.
            mLevelDatas[(int)levelID].SetIgnoreMassForPickup(true);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(.5f, 0.02f, 0.75f));
            #endregion

            #region Level M
            levelID = LevelID.Mexico;

            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, "Data/audio/flying");
            // Mexico is the only level that sets a water level.
            mLevelDatas[(int)levelID].SetWaterLevel(150);
            #endregion

            #region Randomize Scene
            levelID = LevelID.Random;

            // A null song makes LoadLevel choose one with GetRandomSongName each time this level
            // loads.
            mLevelDatas[(int)levelID] = new LevelData(GameManager.GameObjective.Timed, 120, null);
            mLevelDatas[(int)levelID].SetStartPoint(new Vector3(0.5f, 0.5f, 0.95f));
            #endregion

            mActorManager.CreateActorDescriptions();  // Some actors require actors to complete thier descriptions.
            VerifyInit();
        }

        private void VerifyInit()
        {
            foreach (LevelData l in mLevelDatas)
            {
            }
        }
        #endregion  Level Definitions Region
        // *****************************************

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// Reruns LoadLevel on the same ID, so the actors are cleared and built again and
        /// mNextLevelID is reset by the usual rules.
        /// </summary>
        private void ReloadLevel()
        {
            LoadLevel(this.mCurrentLevelID);
        }

        /// <summary>
        /// LoadLevel calls this before anything else, so no actor or pending spawn from the
        /// previous level carries over.
        /// </summary>
        private void ClearLevelData()
        {
            this.mActorManager.ClearAll();
            this.mActorSpawnManager.ClearAll();
        }


        /// <summary>
        /// Clears the old level, picks the current and next IDs, sets up GameManager with that
        /// level's data, starts its music, then places the actors and reports their goal count.
        /// GameManager.Setup runs before SetupActors, and the goal count is set last.
        /// </summary>
        private void LoadLevel(LevelID levelID)
        {
            ClearLevelData();

            this.mCurrentLevelID = levelID;
            this.mNextLevelID = LevelID.Selection;
            // Count is the array size, not a level, so it falls back to Selection; for example,
            // ReloadLevel before any load passes Count and loads Selection.
            if (LevelID.Count == this.mCurrentLevelID)
            {
                this.mCurrentLevelID = LevelID.Selection;
            }
            else if (LevelID.Random == this.mCurrentLevelID)
            {
                mNextLevelID = LevelID.Random;
            }


            // Throws if this slot was never filled, because GetSongName is called on it below.
            LevelData levelData = this.mLevelDatas[(int)this.mCurrentLevelID];

            GameManager.Setup(this.mCurrentLevelID, levelData);

            // Each level plays its own song; one without a song (Random) gets a random one.
            PlayMusic(levelData.GetSongName() != null ? levelData.GetSongName() : GetRandomSongName());

            // Set up any static actors and return the item goal count.
            int itemGoalCount = this.SetupActors();

            // Set after SetupActors, because that call is what produces the count.
            GameManager.SetItemGoalCount(itemGoalCount);
        }

        /// <summary>
        /// Turns on repeat before Play so the new song loops, then sets the volume; this drops any
        /// mute chosen in CycleAudioSettings, since the volume goes back to MEDIA_PLAYER_VOLUME.
        /// </summary>
        private void PlayMusic(string songName)
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Content.Load<Song>(songName));
            MediaPlayer.Volume = MEDIA_PLAYER_VOLUME;
        }

        // stores the last second
        int mLastSecs = 0;
        /// <summary>
        /// Index of the current audio state, kept between 0 and 3 by CycleAudioSettings.
        /// </summary>
        int mCurrentAudioSetting = 0;

        /// <summary>
        /// Steps through four states in order (both on, sound only, music only, both off) and shows
        /// a message for each. For example, from state 3 the counter reaches 4, wraps to 0, and
        /// both music and sound come back on.
        /// </summary>
        private void CycleAudioSettings()
        {
            this.mCurrentAudioSetting++;
            if (this.mCurrentAudioSetting >= 4)
            {
                this.mCurrentAudioSetting = 0;
            }

            switch (this.mCurrentAudioSetting)
            {
                case 0:
                    MediaPlayer.Volume = MEDIA_PLAYER_VOLUME;
                    this.mSoundManager.MuteSound(false);
                    this.PostMessage("Music and Sound On");
                    break;
                case 1:
                    // Setting the volume to 0 silences the music without stopping it, so it can be
                    // heard again without restarting the song.
                    MediaPlayer.Volume = 0;
                    this.mSoundManager.MuteSound(false);
                    this.PostMessage("Sound Only");
                    break;
                case 2:
                    MediaPlayer.Volume = MEDIA_PLAYER_VOLUME;
                    this.mSoundManager.MuteSound(true);
                    this.PostMessage("Music Only");
                    break;
                case 3:
                    MediaPlayer.Volume = 0;
                    this.mSoundManager.MuteSound(true);
                    this.PostMessage("Music and Sound Off");
                    break;
            }
        }

        private float mMessageTimeLeft = 0f;
        private const float MESSAGE_HOLD_TIME = 2.0f;
        private string mMessage = "";
        Color mMessageColor = new Color(255, 240, 220, 255);
        Color mMessageColorShadow = new Color(32, 32, 32, 255);

        private Actor mPreviewActor = Actor.GetNewActor();
        private float mPreviewOccilate = 0;
    }
}
