/*
 * Holds the game session as static state: the current level and its data, the game state, clocks,
 * item counts and per-level scores. Setup starts a level by resetting the counters and storing the
 * LevelData that the stage queries forward to, so it must run before them. Update is called once
 * per frame to advance the clocks, pause or resume music, and test the level's objective, which
 * moves the state to Complete or queues a level load. ItemCollected feeds the completion checks
 * and the nested PlayerProgress score table. SetState picks the end screen image and sound on a
 * win.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace BradaDex
{
    public class GameManager
    {
        // This is the total amount of time that the game has been running
        public static float sTotalTimePassed = 0.0f;
        
        // This is the total amount of time the game has been playing (not paused, at menus, etc)
        public static float sGameTimePassed = 0.0f;

        // This enumeration defines the objective of the current level
        public enum GameObjective
        {
            GetAll,
            Timed,
            GetTypeofItem,
            Matching,
            /// <summary>
            /// PickLevel never reaches Complete in Update; the mTag of a collected item queues a
            /// level load instead.
            /// </summary>
            PickLevel
        }

        // Used for transisions
        private static int sLevelToLoad = 0;
        /// <summary>
        /// Set by ItemCollected and cleared by Setup. Update reads its mTag for level picks, and
        /// CanPickup compares its texture type in Matching levels.
        /// </summary>
        private static Actor sLastItemCollected = null;

        // This helps us control whether we've won, or lost, or are paused, or playing
        public enum GameState
        {
            Menu,
            Playing,
            Won,
            Lost,
            GiveUp,
            Complete,
            LoadLevel           // This is a transition, we load a new level after being in this state for one frame
        };

        // They start out playing
        private static GameState sGameState = GameState.Playing;

        /// <summary>
        /// End screen texture chosen by SetState and read through GetEndScreenImage.
        /// </summary>
        private static TextureManager.TextureType sEndScreenImage = TextureManager.TextureType.white;

        /// <summary>
        /// TextureType value of the last win image shown; -1 means none yet, so the next win picks
        /// a random start. Setup does not reset it, so win images keep rotating across levels.
        /// </summary>
        private static int sCurrWinScreen = -1;

        public static void SetState(GameState gameState)
        {
            // Repeating the current state does nothing, so a second Complete in the same run
            // neither rotates the image nor replays the sound.
            if (gameState == sGameState)
            {
                // Nothing to do here
                return;
            }

            // TextureType values from win00 up to, but not including, lose00 are used as win
            // images, and each win steps one forward and wraps. For example, if win00 were 10 and
            // lose00 were 14, a previous image of 13 steps to 14 and wraps back to 10.
            if (GameState.Complete == gameState || GameState.Won == gameState)
            {
                // Set up a new end screen image
                if (sCurrWinScreen < (int)TextureManager.TextureType.win00)
                {
                    // On the first win only, start at win00 plus the value from RenroTro.GetRand;
                    // the increment below still applies.
                    sCurrWinScreen = (int)TextureManager.TextureType.win00 + RenroTro.GetRand((int)TextureManager.TextureType.lose00 - (int)TextureManager.TextureType.win00);
                }

                ++sCurrWinScreen;
                if (sCurrWinScreen >= (int)TextureManager.TextureType.lose00)
                {
                    sCurrWinScreen = (int)TextureManager.TextureType.win00;
                }

                sEndScreenImage = (TextureManager.TextureType)sCurrWinScreen;

                // Play a sound effect
                SoundManager.GetSoundManager().Play(SoundManager.SoundType.win02 + RenroTro.GetRand(6), 1.0f);
            }
            else if (GameState.GiveUp == gameState || GameState.Lost == gameState)
            {
                // Lost and GiveUp both show the lose00 image.
                sEndScreenImage = TextureManager.TextureType.lose00;
            }

            // The intro level overrides any end image with black; a win there still plays its
            // sound above.
            if (LevelID.Intro == GetCurrentLevelID())
            {
                sEndScreenImage = TextureManager.TextureType.black;
            }

            sGameState = gameState;
        }

        public static TextureManager.TextureType GetEndScreenImage()
        {
            return sEndScreenImage;
        }

        /// <summary>
        /// Returns the state after any change made here, so the caller sees Complete or LoadLevel
        /// on the same frame it is set.
        /// </summary>
        public static GameState Update(GameTime gameTime)
        {
            sTotalTimePassed += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Only Menu counts as paused; music is paused or resumed on every frame to match, and
            // game time stops while paused. The total clock always runs.
            if (IsPaused())
            {
                MediaPlayer.Pause();
            }
            else
            {
                MediaPlayer.Resume();

                // Keep track of the total time this game object has been playing
                sGameTimePassed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // Check for game over cases
            switch (GetCurrentObjective())
            {
                // The objective checks below run in every state, including Menu. The Complete
                // guard makes the state change and score update happen once per run.
                case GameObjective.GetAll:
                    // Have we gathered all the items?
                    if (sItemsCollected >= sItemGoalCount && sGameState != GameState.Complete)
                    {
                        SetState(GameState.Complete);
                        // Passes the final count as the level score; UpdateScore keeps only the
                        // higher of this and earlier scores.
                        PlayerProgress.UpdateScore(GetCurrentLevelID(), GetRealTimeScore());
                    }
                    break;

                // Timed and Matching end when game time reaches the level's time limit or the
                // collected count reaches the goal count.
                case GameObjective.Timed:
                case GameObjective.Matching:
                    // Have we run out of time?
                    if (sGameTimePassed >= GetTimeLimit() || GetRealTimeScore() >= GetBestPossibleScore())
                    {
                        if (sGameState != GameState.Complete)
                        {
                            SetState(GameState.Complete);
                            PlayerProgress.UpdateScore(GetCurrentLevelID(), GetRealTimeScore());
                        }
                    }
                    break;

                // Besides the time and count limits, collecting an item with a nonzero mTag ends
                // the level, as long as no level load is queued.
                case GameObjective.GetTypeofItem:
                    // Check to see if we're done gathering.. probably a nicer way to do this, but this should work fine
                    Actor lastItem = GetLastItemCollected();
                        
                    if (sGameTimePassed >= GetTimeLimit() || GetRealTimeScore() >= GetBestPossibleScore() ||
                            (null != lastItem && sLevelToLoad == 0 && lastItem.mTag != 0))
                    {
                        if (sGameState != GameState.Complete)
                        {
                            // We completed the objective...
                            SetState(GameState.Complete);
                            PlayerProgress.UpdateScore(GetCurrentLevelID(), GetRealTimeScore());
                        }
                    }
                    break;

                // The last collected item's mTag is the level to load, and tag 0 picks nothing.
                // Once queued, sLevelToLoad is nonzero, so the same item does not queue again on
                // later frames.
                case GameObjective.PickLevel:
                    // Check to see if we're picking a new level..
                    Actor nextlevel = GetLastItemCollected();

                    if (null != nextlevel && sLevelToLoad == 0 && nextlevel.mTag != 0)
                    {
                        // We completed the objective...
                        QueueLevelToLoad(nextlevel.mTag);
                    }
                    break;
            }

            // Give the client back the current state
            return sGameState;
        }

        /// <summary>
        /// Stores the target and enters LoadLevel; Setup puts the target back to 0.
        /// </summary>
        public static void QueueLevelToLoad(int levelID)
        {
            sLevelToLoad = levelID;
            SetState(GameState.LoadLevel);
        }

        public static int GetLevelToLoad()
        {
            return sLevelToLoad;
        }

        public static GameState GetGameState()
        {
            return sGameState;
        }

        /// <summary>
        /// Writes sGameState directly instead of calling SetState, so no end image or sound is
        /// chosen. The goal count falls back to 1 until SetItemGoalCount runs, and both clocks
        /// restart.
        /// </summary>
        public static void Setup(LevelID levelID, LevelData levelData)
        {
            sGameTimePassed = 0.0f;
            sTotalTimePassed = 0.0f;
            sItemGoalCount = 1;
            sItemsCollected = 0;
            sBallsPooped = 0;
            sGameState = GameState.Playing;
            sLevelToLoad = 0;
            sLastItemCollected = null;
            sCurrentLevelID = levelID;
            sLevelData = levelData;
            PlayerProgress.ResetCurrScore(levelID);
        }

        public static LevelID GetCurrentLevelID()
        {
            return sCurrentLevelID;
        }

        public static LevelData GetCurrentLevelData()
        {
            return sLevelData;
        }

        public static void SetItemGoalCount(int itemGoalCount)
        {
            // Call after Setup, since Setup sets the goal back to 1.
            sItemGoalCount = itemGoalCount;
        }

        ///////////// BEGIN STAGE DATA ///////////
        public static bool ClampPosition(ref Vector3 position)
        {
            // These stage queries forward to the LevelData given to Setup; before the first Setup
            // that reference is null.
            return sLevelData.ClampPosition(ref position);
        }

        public static Vector3 GetRandomXZPositionInBounds(float y)
        {
            return sLevelData.GetRandomXZPositionInBounds(y);
        }

        public static bool IsInBounds(Vector3 position, bool useActorBounds)
        {
            return sLevelData.IsInBounds(position, useActorBounds);
        }

        public static bool IsInBounds(Vector3 position)
        {
            return sLevelData.IsInBounds(position);
        }

        public static bool IgnoreMassForPickup()
        {
            return sLevelData.IgnoreMassForPickup();
        }
            
        ///////////// END STAGE DATA ///////////


        public static bool CanPickup(Actor item)
        {
            // If we're looking for a match, only pickup matching type items.. otherwise, anything goes
            if (GetCurrentObjective() == GameObjective.Matching && OnOddItem() && item.GetTextureType() != sLastItemCollected.GetTextureType())
            {
                // An odd count in Matching means the last item waits for a partner, so only items
                // with its texture type are accepted; OnOddItem also ensures the last item is not
                // null before it is read. After 1 item only a matching texture is allowed; after
                // 2, any item is.
                return false;
            }
    
            return true;
        }

        public static void ItemCollected(Actor item)
        {
            // Records the item for the Matching and mTag checks, then passes the new count to
            // PlayerProgress as the level's current score.
            sLastItemCollected = item;
            ++sItemsCollected;

            PlayerProgress.UpdateScore(GetCurrentLevelID(), sItemsCollected);
        }

        public static Actor GetLastItemCollected()
        {
            return sLastItemCollected;
        }

        public static bool OnOddItem()
        {
            // True after 1, 3, 5 and so on items, while an item still waits for its match.
            return sItemsCollected % 2 == 1 && null != sLastItemCollected;
        }

        public static bool IsPaused()
        {
            // Won, Lost and the other states are not paused, so the game clock keeps running in
            // them.
            return sGameState == GameState.Menu;
        }

        public static bool LookingForMatch()
        {
            return GetCurrentObjective() == GameObjective.Matching && GameManager.OnOddItem();
        }    

        public static int GetMinForBronze()
        {
            // Bronze needs one item, whatever the goal.
            return 1;
        }

        public static int GetMinForSilver()
        {
            // Thresholds come from the goal count with truncation: a goal of 10 gives silver 5 and
            // gold 9; a goal of 3 gives silver 1 and gold 2.
            return (int)(GetBestPossibleScore() * 0.5f);
        }

        public static int GetMinForGold()
        {
            return (int)(GetBestPossibleScore() * 0.9f);
        }

        // Values between zero and one just denote us not having anything yet... 0.0f being no score, 0.5f being at silver medal
        // but not gold, and 1.0f being having gold.. anything greater than 1.0f denotes a score higher than gold, where
        // a max score of 1.5f represents the best possible score..
        public static float GetRankPct()
        {
            int goldScore = GetMinForGold();
            int silverScore = GetMinForSilver();

            // With a goal of 10 (silver 5, gold 9), a score of 7 gives 0.5 + 0.5 * 2 / 4 = 0.75
            // and a score of 10 gives 1.0 + 0.5 * 1 / 1 = 1.5. The multiply by 0.5f comes first,
            // so each division is done in float.
            if (GetRealTimeScore() >= goldScore)
            {
                return 1.0f + 0.5f * (GetRealTimeScore() - goldScore)/(GetBestPossibleScore() - goldScore);
            }
            else if (GetRealTimeScore() >= silverScore)
            {
                return 0.5f + 0.5f * (GetRealTimeScore() - silverScore) / (goldScore - silverScore);
            }

            return 0.5f * GetRealTimeScore() / silverScore;
        }

        public static int GetRealTimeScore()
        {
            // The score is the count of items collected, the same count ItemCollected passes to
            // PlayerProgress.
            return sItemsCollected;
        }

        public static int GetBestPossibleScore()
        {
            // The best score is the goal count, so reaching the goal ends Timed, Matching and
            // GetTypeofItem levels.
            return sItemGoalCount;
        }

        public static GameObjective GetCurrentObjective()
        {
            return sLevelData.mObjective;
        }

        public static float GetTimeLimit()
        {
            return sLevelData.mTimeLimit;
        }

        public static float GetGroundLevel()
        {
            return sLevelData.GetGroundLevel();
        }

        public static float GetWaterLevel()
        {
            return sLevelData.GetWaterLevel();
        }

        public static bool HasWater()
        {
            return sLevelData.HasWater();
        }
        
        public static float GetStageWidth()
        {
            return sLevelData.GetWidth();
        }

        public static float GetStageHeight()
        {
            return sLevelData.GetHeight();
        }

        public static float GetStageDepth()
        {
            return sLevelData.GetDepth();
        }
        
        public static float GetBorderBoxScale()
        {
            return sLevelData.GetBorderBoxScale();
        }

        public static void PoopBall()
        {
            ++sBallsPooped;
        }

        public static int GetNumBallsPooped()
        {
            return sBallsPooped;
        }

        public static int GetPoopBallCount()
        {
            return sLevelData.GetPoopBallCount();
        }
        
        public static bool GetHasPoops()
        {
            // True while fewer balls have been pooped than the level allows; Setup resets the
            // count.
            return sBallsPooped < sLevelData.GetPoopBallCount();
        }

        public static void SetCamera(Camera camera)
        {
            sCurrentMainCamera = camera;
        }

        public static Camera GetCamera()
        {
            return sCurrentMainCamera;
        }

        public static MaterialManager.MaterialID GetOverrideRenderStyle()
        {
            return sLevelData.mOverrideRenderStyle;
        }

        public static float GetFallSpeed()
        {
            return sLevelData.mFallSpeed;
        }

        public static bool CameraIsUnderWater()
        {
            if (!sLevelData.HasWater())
            {
                return false;
            }

            // Compares the camera's mCurrFrom height with the water level, so SetCamera must run
            // first on levels with water.
            return sCurrentMainCamera.mCurrFrom.Y < sLevelData.GetWaterLevel();
        }

        /// <summary>
        /// Per-run counters and references; Setup resets all of them except sCurrentMainCamera.
        /// </summary>
        private static int sItemGoalCount = 1;
        private static int sItemsCollected = 0;
        private static LevelData sLevelData = null;
        /// <summary>
        /// Stays LevelID.Count until Setup stores a level.
        /// </summary>
        private static LevelID sCurrentLevelID = LevelID.Count;
        private static Camera sCurrentMainCamera = null;
        private static int sBallsPooped = 0;

        /// <summary>
        /// Per-level score table indexed by (int)LevelID, with arrays sized LevelID.Count. It keeps
        /// the best score of the current run, the best of all runs, and medal flags for each level.
        /// </summary>
        public class PlayerProgress
        {
            private static int[] mCurrScores = new int[(int)LevelID.Count];
            private static int[] mTopScores = new int[(int)LevelID.Count];
            public static bool[] mHasBronze = new bool[(int)LevelID.Count];
            public static bool[] mHasSilver = new bool[(int)LevelID.Count];
            public static bool[] mHasGold = new bool[(int)LevelID.Count];

            public static void ResetScores()
            {
                for (int i = 0; i < (int)LevelID.Count; ++i)
                {
                    mTopScores[i] = 0;
                    mCurrScores[i] = 0;
                    mHasBronze[i] = false;
                    mHasSilver[i] = false;
                    mHasGold[i] = false;
                }
            }

            public static void ResetCurrScore(LevelID levelID)
            {
                // Clears only this run's score; the top score and medals stay.
                mCurrScores[(int)levelID] = 0;
            }

            public static void UpdateScore(LevelID levelID, int score)
            {
                // The current score only grows within a run.
                if (mCurrScores[(int)levelID] < score)
                {
                    mCurrScores[(int)levelID] = score;
                }

                // Medals are recomputed only when the top score improves, using the thresholds of
                // the level currently loaded in GameManager, not of the levelID passed in.
                if (score > mTopScores[(int)levelID])
                {
                    mTopScores[(int)levelID] = score;
                    
                    mHasBronze[(int)levelID] = score >= GetMinForBronze();
                    mHasSilver[(int)levelID] = score >= GetMinForSilver();
                    mHasGold[(int)levelID] = score >= GetMinForGold();
                }
            }

            public static int GetCurrScore(LevelID levelID)
            {
                return mCurrScores[(int)levelID];
            }

            public static int GetTopScore(LevelID levelID)
            {
                return mTopScores[(int)levelID];
            }

            public static bool GetHasBronze(LevelID levelID)
            {
                return mHasBronze[(int)levelID];
            }

            public static bool GetHasSilver(LevelID levelID)
            {
                return mHasSilver[(int)levelID];
            }

            public static bool GetHasGold(LevelID levelID)
            {
                return mHasGold[(int)levelID];
            }

            public static int GetTotalScore()
            {
                // Sums the best scores over every level.
                int totalScore = 0;

                for (int i = 0; i < mTopScores.Length; ++i)
                {
                    totalScore += mTopScores[i];
                }

                return totalScore;
            }
        }
    }
}
