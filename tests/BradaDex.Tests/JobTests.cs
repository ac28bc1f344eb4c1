/*
 * Drives whole game jobs through the shared fixture: menus, rolling, triggers, level endings,
 * medals, audio settings and the countdown. Most checks press keys with mGame.Frame and read the
 * outcome back from GameManager, MenuManager, ActorManager and MediaPlayer. Private state of
 * MainGame and of MonoGame's Game is read by reflection. WaitForLevel steps frames until a level
 * change has finished, because an ending fades and loads over many frames. Several checks write
 * GameManager statics such as time passed, item goal or scores directly, to reach an ending
 * without playing up to it.
 */
using System.Reflection;
using BradaDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BradaDex.Tests
{
    /// <summary>
    /// The game's jobs, each done with the keys a player presses.
    /// </summary>
    [Collection("Game")]
    public class JobTests
    {
        private GameFixture mGame;

        public JobTests(GameFixture game)
        {
            mGame = game;
        }

        /// <summary>
        /// Reads a non-public instance field by name from the owner's runtime type. A misspelt or
        /// missing name makes GetField return null, so the GetValue call throws.
        /// </summary>
        private T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs frames until the level is playing, for at most five seconds.
        /// </summary>
        private void WaitForLevel(LevelID levelID)
        {
            // 300 frames is the five seconds at 60 frames a second. The loop stops early once both
            // the level and the Playing state match.
            for (int i = 0; i < 300 && (GameManager.GetCurrentLevelID() != levelID || GameManager.GetGameState() != GameManager.GameState.Playing); i++)
            {
                mGame.Frame();
            }
            // The asserts come after the loop, so running out of frames fails here rather than
            // hanging.
            Assert.Equal(levelID, GameManager.GetCurrentLevelID());
            Assert.Equal(GameManager.GameState.Playing, GameManager.GetGameState());
        }

        private void PickUp(Actor item)
        {
            item.Move(mGame.Player().GetPosition());
            mGame.Frame();
        }

        [Fact]
        public void StartOpensTheTitleMenuOverTheSelectionMapWithTheTheme()
        {
            // These values were captured by the fixture right after its first frame, since later
            // checks change the game's state.
            Assert.Equal(GameManager.GameState.Menu, mGame.StartState);
            Assert.Equal(LevelID.Selection, mGame.StartLevel);
            Assert.Equal("sunshine", mGame.StartSong);
        }

        [Fact]
        public void EnterLeavesTheTitleMenu()
        {
            mGame.Load(LevelID.Selection);
            // After Load the game is playing, so the start menu and Menu state are set by hand.
            MenuManager.GetMenuManager().LaunchMenu(MenuManager.sStartMenu);
            GameManager.SetState(GameManager.GameState.Menu);
            // A frame with no keys shows that the menu stays without input and makes Enter in the
            // next frame a fresh press.
            mGame.Frame();
            Assert.Equal(GameManager.GameState.Menu, GameManager.GetGameState());

            mGame.Frame(Keys.Enter);
            Assert.Equal(GameManager.GameState.Playing, GameManager.GetGameState());
        }

        [Fact]
        public void KeysRollTheBallTurnTheCameraJumpAndChangeTheSkin()
        {
            mGame.Load(LevelID.Selection);
            Actor player = mGame.Player();
            Vector3 start = player.GetPosition();

            mGame.Frames(30, Keys.Up);
            // Up rolls toward negative Z here, so roll is the distance gained along that axis in
            // 30 frames.
            float roll = start.Z - player.GetPosition().Z;
            Assert.True(roll > 10);

            float yaw = GameManager.GetCamera().GetYaw();
            mGame.Frames(20, Keys.L);
            Assert.NotEqual(yaw, GameManager.GetCamera().GetYaw());

            mGame.Frame(Keys.Space);
            // Space is held for one frame only, then five free frames let the jump lift the ball
            // more than 10 units.
            mGame.Frames(5);
            Assert.True(player.GetPosition().Y > start.Y + 10);

            TextureManager.TextureType skin = player.GetTextureType();
            mGame.Frame(Keys.Y);
            Assert.NotEqual(skin, player.GetTextureType());

            // Holding X dashes: the same roll goes further.
            mGame.Load(LevelID.Selection);
            // Reloading puts the ball back at start, so this roll can be compared with the plain
            // one from the same point.
            mGame.Frames(30, Keys.Up, Keys.X);
            Assert.True(start.Z - mGame.Player().GetPosition().Z > roll);

            // The dash's wider view also comes on a camera that snapped to its view.
            Camera camera = new Camera(1, 1, 1, 100);
            Matrix projection = camera.mProjectionMatrix;
            camera.BoostFov(.5f);
            // The projection is captured before the boost. Two updates of one second each then
            // must leave it changed.
            camera.Update(1);
            camera.Update(1);
            Assert.NotEqual(projection, camera.mProjectionMatrix);

            // Right rolls the ball toward the camera's right.
            mGame.Load(LevelID.Selection);
            // The camera's right is read after the reload and before moving. The displacement
            // projected on it must exceed 10 units.
            Vector3 right = GameManager.GetCamera().GetRight();
            mGame.Frames(30, Keys.Right);
            Assert.True(Vector3.Dot(mGame.Player().GetPosition() - start, right) > 10);
        }

        [Fact]
        public void RollingIntoATriggerLoadsItsLevel()
        {
            mGame.Load(LevelID.Selection);
            // In the selection map, a trigger is an "a" actor whose mTag holds the level it leads
            // to.
            PickUp(ActorManager.GetActorManager().GetActors(ModelManager.ModelType.a).Find(a => a.mTag == (int)LevelID.Letters));
            // One more frame for the queued level load to take effect.
            mGame.Frame();

            Assert.Equal(LevelID.Letters, GameManager.GetCurrentLevelID());
        }

        [Fact]
        public void EveryLevelLoadsAndRunsWithItsOwnSong()
        {
            // Steps the enum from Letters to Random inclusive, so every value between them is
            // loaded in turn.
            for (LevelID levelID = LevelID.Letters; levelID <= LevelID.Random; levelID++)
            {
                mGame.Load(levelID);
                mGame.Frames(30);
                // A frame without SuppressDraw, so each level is also drawn once.
                mGame.Game.RunOneFrame();

                Assert.Equal(levelID, GameManager.GetCurrentLevelID());
                Assert.Equal(GameManager.GameState.Playing, GameManager.GetGameState());
                string song = GameManager.GetCurrentLevelData().GetSongName();
                if (song != null)
                {
                    // xUnit's EndsWith takes the expected end first, so the level's song name must
                    // end with the playing song's name. A level with no song is skipped above.
                    Assert.EndsWith(MediaPlayer.Queue.ActiveSong.Name, song);
                }
            }
        }

        [Fact]
        public void SpaceDropsBallsWhereTheLevelHasThem()
        {
            mGame.Load(LevelID.MegaPoops);
            int balls = Balls();

            mGame.Frame(Keys.Space);

            // A dropped ball is one of the two star kinds: a ball or a cube.
            Assert.Equal(1, GameManager.GetNumBallsPooped());
            // Exactly one drop, seen both in GameManager's count and as one more ball or cube
            // actor.
            Assert.Equal(balls + 1, Balls());
        }

        private int Balls()
        {
            return ActorManager.GetActorManager().GetActors(ModelManager.ModelType.ball).Count
                + ActorManager.GetActorManager().GetActors(ModelManager.ModelType.customBeveledCube).Count;
        }

        [Fact]
        public void OceanWaterLiftsTheBallAndVeggieFallFoodFalls()
        {
            mGame.Load(LevelID.Ocean);
            // Placed 20 up, the ball must end above 40 after half a second in the water.
            mGame.Player().Move(new Vector3(0, 20, 0));
            mGame.Frames(30);
            Assert.True(mGame.Player().GetPosition().Y > 40);

            mGame.Load(LevelID.VeggieFall);
            mGame.Frames(90);
            // The food that moves with FlipFall must be below 200 after one and a half seconds.
            Actor food = ActorManager.GetActorManager().GetActors(ModelManager.ModelType.customBillboard).Find(a => a.mMoveType == Actor.MoveType.FlipFall);
            Assert.True(food.GetPosition().Y < 200);
        }

        [Fact]
        public void ALevelEndsWhenTimeRunsOutAndTheMapShowsItsMedal()
        {
            mGame.Load(LevelID.Letters);
            PickUp(ActorManager.GetActorManager().GetActors(ModelManager.ModelType.a)[0]);
            // Setting elapsed time to the limit makes the next frame end the level. The one item
            // taken above gives a score of 1.
            GameManager.sGameTimePassed = GameManager.GetTimeLimit();
            mGame.Frame();

            Assert.Equal(GameManager.GameState.Complete, GameManager.GetGameState());
            Assert.InRange(GameManager.GetEndScreenImage(), TextureManager.TextureType.win00, TextureManager.TextureType.win05);
            mGame.Frames(100);
            // After 100 frames the fade is fully opaque.
            Assert.Equal(1f, Field<float>(mGame.Game, "mFadeAlpha"));

            WaitForLevel(LevelID.Selection);
            // Back on the map, the score of 1 has earned a bronze medal, and a circle actor shows
            // it in bronze colour.
            Assert.True(GameManager.PlayerProgress.GetHasBronze(LevelID.Letters));
            Assert.Contains(ActorManager.GetActorManager().GetActors(ModelManager.ModelType.circle), a => a.mColor == new Color(205, 127, 50));
        }

        [Fact]
        public void TakingEveryItemEndsALevel()
        {
            mGame.Load(LevelID.Letters);
            // A goal of one item makes the single pickup complete the level.
            GameManager.SetItemGoalCount(1);
            PickUp(ActorManager.GetActorManager().GetActors(ModelManager.ModelType.a)[0]);
            mGame.Frame();

            Assert.Equal(GameManager.GameState.Complete, GameManager.GetGameState());
            WaitForLevel(LevelID.Selection);
        }

        [Fact]
        public void PickingUpTheBigCubeEndsMegaPoops()
        {
            mGame.Load(LevelID.MegaPoops);
            // The big cube is the beveled cube with a non-zero tag.
            Actor cube = ActorManager.GetActorManager().GetActors(ModelManager.ModelType.customBeveledCube).Find(a => a.mTag != 0);
            // At its starting mass the ball can't take the cube, so the mass is forced high
            // enough.
            Assert.False(mGame.Player().CanPickup(cube));
            mGame.Player().ForceSetMass(1e12f);
            PickUp(cube);
            mGame.Frame();

            Assert.Equal(GameManager.GameState.Complete, GameManager.GetGameState());
            WaitForLevel(LevelID.Selection);
        }

        [Fact]
        public void RandomChainsIntoAnotherRandomLevel()
        {
            mGame.Load(LevelID.Random);
            GameManager.sGameTimePassed = GameManager.GetTimeLimit();
            mGame.Frame();

            Assert.Equal(GameManager.GameState.Complete, GameManager.GetGameState());
            // Finishing a Random level waits for Random to be playing again.
            WaitForLevel(LevelID.Random);
        }

        [Fact]
        public void ThePauseMenuResumesGivesUpAndQuits()
        {
            mGame.Load(LevelID.Letters);
            mGame.Frame(Keys.Enter);
            Assert.Equal(GameManager.GameState.Menu, GameManager.GetGameState());
            // Enter opens the pause menu and Space resumes play.
            mGame.Frame(Keys.Space);
            Assert.Equal(GameManager.GameState.Playing, GameManager.GetGameState());

            mGame.Frame(Keys.Enter);
            // Enter then B gives up, showing the lose00 end screen before the map returns.
            mGame.Frame(Keys.B);
            Assert.Equal(GameManager.GameState.GiveUp, GameManager.GetGameState());
            Assert.Equal(TextureManager.TextureType.lose00, GameManager.GetEndScreenImage());
            WaitForLevel(LevelID.Selection);

            mGame.Frame(Keys.Enter);
            mGame.Frame(Keys.B);
            Assert.Equal(GameManager.GameState.Menu, GameManager.GetGameState());
            mGame.Frame(Keys.B, Keys.Enter);
            // Quitting is seen in the private exiting counter of MonoGame's platform object,
            // reached through Game's Platform field.
            object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mGame.Game);
            Assert.True(Field<int>(platform, "_isExiting") > 0);
        }

        [Fact]
        public void RCyclesTheAudioSettingsWithTheirMessages()
        {
            mGame.Load(LevelID.Selection);
            // Four presses walk through all four settings, ending back at everything on. Music
            // volume is 0.2 whenever music is on.
            string[] messages = { "Sound Only", "Music Only", "Music and Sound Off", "Music and Sound On" };
            float[] volumes = { 0, 0.2f, 0, 0.2f };
            for (int i = 0; i < 4; i++)
            {
                mGame.Frame(Keys.R);
                // A frame without keys between presses makes each R a new press.
                mGame.Frame();
                Assert.Equal(messages[i], Field<string>(mGame.Game, "mMessage"));
                Assert.Equal(volumes[i], MediaPlayer.Volume, 2);
            }
        }

        [Fact]
        public void MedalsFollowTheBestScoreAgainstTheGoal()
        {
            mGame.Load(LevelID.Stars);
            // With a goal of 10, a best of 5 earns silver but not gold.
            GameManager.SetItemGoalCount(10);

            GameManager.PlayerProgress.UpdateScore(LevelID.Stars, 5);
            Assert.True(GameManager.PlayerProgress.GetHasSilver(LevelID.Stars));
            Assert.False(GameManager.PlayerProgress.GetHasGold(LevelID.Stars));

            GameManager.PlayerProgress.UpdateScore(LevelID.Stars, 9);
            // A lower score of 2 after 9 leaves the best at 9, so gold stays.
            GameManager.PlayerProgress.UpdateScore(LevelID.Stars, 2);
            Assert.True(GameManager.PlayerProgress.GetHasGold(LevelID.Stars));
            Assert.Equal(9, GameManager.PlayerProgress.GetTopScore(LevelID.Stars));
            // Stored progress is cleared so later checks don't see these medals.
            GameManager.PlayerProgress.ResetScores();
        }

        [Fact]
        public void TheCountdownTicksInTheLastTenSeconds()
        {
            mGame.Load(LevelID.Letters);
            // With 5.5 seconds left, one drawn frame leaves the whole seconds remaining at 5.
            GameManager.sGameTimePassed = GameManager.GetTimeLimit() - 5.5f;
            mGame.Game.RunOneFrame();

            Assert.Equal(5, Field<int>(mGame.Game, "mLastSecs"));
        }
    }
}
