/*
 * Checks that map height grids become block actors at the right heights and that the ball comes to
 * rest on them. It also checks that menu input reports a held key only on its first frame. Cells
 * counts the non-zero heights in one grid layer, which should each give one block.
 */
using BradaDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BradaDex.Tests
{
    [Collection("Game")]
    public class MapAndInputTests
    {
        private GameFixture mGame;

        public MapAndInputTests(GameFixture game)
        {
            mGame = game;
        }

        private static int Cells(MapLevel level)
        {
            return System.Array.FindAll(level.mData, h => h != 0).Length;
        }

        [Fact]
        public void AMapsBlocksStandWhereItsHeightsSayAndTheBallLandsOnThem()
        {
            mGame.Load(LevelID.GetBig);

            // GetBig1 is two layers over 100 units, so its blocks stand 50 high at 25 or, on its
            // second layer, at 75; GetBig2 is one layer of 60, so its blocks stand at 30.
            MapLevel[] big1 = MapManager.GetMap(MapManager.MapName.GetBig1).mLevels.ToArray();
            MapLevel big2 = MapManager.GetMap(MapManager.MapName.GetBig2).mLevels[0];
            // Only cubes named BLOCK count, which leaves out any other beveled cubes in the level.
            var blocks = ActorManager.GetActorManager().GetActors(ModelManager.ModelType.customBeveledCube).FindAll(a => a.GetName() == "BLOCK");
            Assert.Equal(Cells(big1[0]), blocks.FindAll(a => a.GetPosition().Y == 25f).Count);
            Assert.Equal(Cells(big1[1]), blocks.FindAll(a => a.GetPosition().Y == 75f).Count);
            Assert.Equal(Cells(big2), blocks.FindAll(a => a.GetPosition().Y == 30f).Count);
            Assert.Equal(Cells(big1[0]) + Cells(big1[1]) + Cells(big2), blocks.Count);

            Actor top = blocks.Find(a => a.GetPosition().Y == 75f);
            mGame.Player().Move(top.GetPosition() + new Vector3(0, 100, 0));
            // 90 frames let the ball fall 100 units and settle.
            mGame.Frames(90);
            Assert.True(mGame.Player().mOnGround);
            // The block's centre is at 75 and it is 50 tall, so its top is at 100. The ball's
            // radius of 20 puts the ball's centre at 120, checked to 0 decimals.
            Assert.Equal(100f + 20f, mGame.Player().GetPosition().Y, 0);
        }

        [Fact]
        public void AMenuSeesAPressOnceHowLongItIsHeld()
        {
            mGame.Load(LevelID.Selection);

            mGame.Frame(Keys.B);
            Assert.Equal(MenuManager.MenuAction.ExitLevel, MenuManager.sPauseMenu.HandleInput(null));
            mGame.Frame(Keys.B);
            // The same key still held in the next frame yields no action.
            Assert.Equal(MenuManager.MenuAction.None, MenuManager.sPauseMenu.HandleInput(null));
        }
    }
}
