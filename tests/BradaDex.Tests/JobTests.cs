using BradaDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BradaDex.Tests
{
    [Collection("Game")]
    public class JobTests
    {
        private GameFixture mGame;

        public JobTests(GameFixture game)
        {
            mGame = game;
        }

        [Fact]
        public void StartOpensTheTitleMenuOverTheSelectionMapWithTheTheme()
        {
            Assert.Equal(GameManager.GameState.Menu, mGame.StartState);
            Assert.Equal(LevelID.Selection, mGame.StartLevel);
            Assert.Equal("sunshine", mGame.StartSong);
        }
    }
}
