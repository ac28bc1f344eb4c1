/*
 * Checks how the player's ball takes or refuses other actors, and that actors copy and unload
 * correctly. Each check loads a level through the shared fixture and moves an item onto the ball.
 * It then steps one frame so the game's own collision handling runs. The result is read from the
 * item's transform parent, GameManager's score and the HUD. Every class in the "Game" collection
 * drives the same running game, so anything one check changes in level data it restores in a
 * finally block.
 */
using BradaDex;
using Microsoft.Xna.Framework;
using Xunit;

namespace BradaDex.Tests
{
    /// <summary>
    /// Joining the "Game" collection gives this class the one shared GameFixture, and xUnit runs
    /// the collection's classes one after another rather than in parallel.
    /// </summary>
    [Collection("Game")]
    public class ActorTests
    {
        private GameFixture mGame;

        public ActorTests(GameFixture game)
        {
            mGame = game;
        }

        /// <summary>
        /// Picks the actor of a model type whose scale matches exactly. List.Find returns null when
        /// none does, so a level without such an item fails at the first use.
        /// </summary>
        private Actor Find(ModelManager.ModelType modelType, float scale)
        {
            return ActorManager.GetActorManager().GetActors(modelType).Find(a => a.mScale == scale);
        }

        [Fact]
        public void ALighterItemSticksAndScoresAndAHeavierOneBounces()
        {
            mGame.Load(LevelID.Letters);
            Actor player = mGame.Player();
            // Read before the pickup so the ball's growth can be checked afterwards.
            float mass = player.mMass;
            Actor light = Find(ModelManager.ModelType.a, 1f);

            // Putting the item on the ball's centre makes them overlap, and the pickup itself
            // happens in the following frame.
            light.Move(player.GetPosition());
            mGame.Frame();

            // A taken item is parented to the ball, so it moves with it from then on.
            Assert.Same(player, light.GetTransformParent());
            Assert.Equal(1, GameManager.GetRealTimeScore());
            Assert.True(player.mMass > mass);
            float alpha;
            Assert.Equal("A", HUDManager.GetPickupMessage(out alpha));

            // Type b at scale 1.6 is heavier than the ball, so this one is refused.
            Actor heavy = Find(ModelManager.ModelType.b, 1.6f);
            Vector3 playerPosition = player.GetPosition();
            heavy.Move(playerPosition + new Vector3(10, 0, 0));
            mGame.Frame();

            // The refusal shows both as no parent and as an unchanged score of 1, and the ball is
            // knocked more than one unit from where it stood.
            Assert.Null(heavy.GetTransformParent());
            Assert.Equal(1, GameManager.GetRealTimeScore());
            Assert.True(Vector3.Distance(player.GetPosition(), playerPosition) > 1);
        }

        [Fact]
        public void AChildWithinHalfAgainTheGrownBallStaysSticky()
        {
            mGame.Load(LevelID.Letters);
            Actor player = mGame.Player();
            Actor light = Find(ModelManager.ModelType.a, 1f);
            // The ball's sphere is read, and so cached, this frame before the item is taken.
            float radius = player.GetTransformedBoundingSphere().Radius;
            // At scale 1 the model box's largest X is the item's half width.
            float halfWidth = ModelManager.GetModelManager().GetModel(ModelManager.ModelType.a).mBoundingBox.Max.X;

            // The item's near side lies a fifth of a radius beyond the ball.
            light.Move(player.GetPosition() + new Vector3(1.2f * radius + halfWidth, 0, 0));
            // The transforms are marked for rebuilding so that the stickiness check uses the moved
            // position rather than the one from the last frame.
            light.MarkTransformsAsDirty();
            light.SetTransformParent(player);

            // The item's centre lies at 1.2 radii plus its half width. With a radius of 20 and a
            // half width of 0.5, that is 24.5, leaving its near side 4 units past the ball. This
            // is still inside half again the radius.
            Assert.True(light.IsSticky());
        }

        [Fact]
        public void ACopyOfATurnedActorIsTurnedAsItIs()
        {
            mGame.Load(LevelID.Letters);
            Actor letter = Find(ModelManager.ModelType.a, 1f);
            // A turn of 1 about X gives a world transform other than identity, so an equal
            // transform on the copy shows that Setup carried the rotation over.
            letter.SetRotation(1, 0, 0);

            Actor copy = Actor.GetNewActor();
            copy.Setup(letter);

            Assert.Equal(letter.GetWorldTransform(), copy.GetWorldTransform());
        }

        [Fact]
        public void ALevelThatIgnoresMassPicksUpAnything()
        {
            mGame.Load(LevelID.Letters);
            // The flag lives on the current level's data, so it is cleared in finally whatever the
            // asserts do.
            GameManager.GetCurrentLevelData().SetIgnoreMassForPickup(true);
            try
            {
                Actor heavy = Find(ModelManager.ModelType.b, 1.6f);
                // This precondition makes sure the pickup below can only come from the ignore-mass
                // flag.
                Assert.True(heavy.mMass > mGame.Player().mMass);
                heavy.Move(mGame.Player().GetPosition());
                mGame.Frame();

                Assert.Same(mGame.Player(), heavy.GetTransformParent());
            }
            finally
            {
                GameManager.GetCurrentLevelData().SetIgnoreMassForPickup(false);
            }
        }

        [Fact]
        public void MatchingTakesOnlyTheTwinOfTheFirstItem()
        {
            mGame.Load(LevelID.Twin);
            Actor player = mGame.Player();
            var billboards = ActorManager.GetActorManager().GetActors(ModelManager.ModelType.customBillboard);
            Actor first = billboards[0];
            // The first billboard found whose texture differs from the first item's, so it is not
            // a twin.
            Actor other = billboards.Find(a => a.GetTextureType() != first.GetTextureType());
            // The other billboard sharing the first item's texture.
            Actor twin = billboards.Find(a => a != first && a.GetTextureType() == first.GetTextureType());

            first.Move(player.GetPosition());
            mGame.Frame();
            // Taking the first item starts the search for its match.
            Assert.True(GameManager.LookingForMatch());

            other.Move(player.GetPosition());
            mGame.Frame();
            Assert.Null(other.GetTransformParent());

            twin.Move(player.GetPosition());
            mGame.Frame();
            Assert.Same(player, twin.GetTransformParent());
            // The score counts both the first item and its twin, while the non-matching one was
            // refused.
            Assert.Equal(2, GameManager.GetRealTimeScore());
        }

        [Fact]
        public void LeavingALevelLeavesNoneOfItsActors()
        {
            mGame.Load(LevelID.Letters);
            // A reference is kept to an actor from the old level so that every list can be
            // searched for it after leaving.
            Actor letter = ActorManager.GetActorManager().GetActors(ModelManager.ModelType.q)[0];

            mGame.Load(LevelID.Selection);

            Assert.Empty(ActorManager.GetActorManager().GetActors(ModelManager.ModelType.q));
            // Walks every model type up to the Count sentinel, so no list can still hold the old
            // letter.
            for (ModelManager.ModelType type = 0; type < ModelManager.ModelType.Count; type++)
            {
                Assert.DoesNotContain(letter, ActorManager.GetActorManager().GetActors(type));
            }
            // After the switch, only the new level's ball is driven by the first controller.
            Assert.Single(ActorManager.GetActorManager().GetActors(Actor.ControlType.Controller1));
        }
    }
}
