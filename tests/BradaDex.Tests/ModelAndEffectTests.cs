/*
 * Checks what ModelManager computes for model bounds and which types it maps to custom models. It
 * also checks that the compiled main effect has every parameter and technique name the game looks
 * up, and that the Zoo level draws in gray. The last check reads the drawn frame back from the
 * back buffer.
 */
using BradaDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BradaDex.Tests
{
    [Collection("Game")]
    public class ModelAndEffectTests
    {
        private GameFixture mGame;

        public ModelAndEffectTests(GameFixture game)
        {
            mGame = game;
        }

        [Fact]
        public void PostLoadModelsGivesTheBallItsRadiusAndCustomModelsTheBoundsOfTheirVertices()
        {
            ModelManager.ModelData ball = ModelManager.GetModelManager().GetModel(ModelManager.ModelType.ball);
            // The ball model's sphere has radius 20, centred on the origin to two decimals.
            Assert.Equal(20f, ball.mBoundingSphere.Radius, 2);
            Assert.Equal(0f, ball.mBoundingSphere.Center.Length(), 2);

            CustomModel cube = CustomModel.GetBeveledCube();
            ModelManager.ModelData cubeData = ModelManager.GetModelManager().GetModel(ModelManager.ModelType.customBeveledCube);
            // A custom model's box is built from its own vertex positions. For the beveled cube
            // that is the unit cube centred on the origin.
            Assert.Equal(BoundingBox.CreateFromPoints(cube.GetPositions()), cubeData.mBoundingBox);
            Assert.Equal(new BoundingBox(new Vector3(-.5f), new Vector3(.5f)), cubeData.mBoundingBox);
        }

        [Fact]
        public void OnlyTheThreeCustomTypesAreCustomAndEachGivesItsOwnModel()
        {
            // Every type ordered before customBeveledCube is a loaded model, with no custom model
            // behind it.
            for (ModelManager.ModelType type = 0; type < ModelManager.ModelType.customBeveledCube; type++)
            {
                Assert.False(ModelManager.IsCustomModel(type));
                Assert.Null(ModelManager.GetCustomModel(type));
            }
            Assert.True(ModelManager.IsCustomModel(ModelManager.ModelType.customBeveledCube));
            Assert.True(ModelManager.IsCustomModel(ModelManager.ModelType.customBillboard));
            Assert.True(ModelManager.IsCustomModel(ModelManager.ModelType.customBox));
            // Same checks reference identity: each custom type returns the one shared instance
            // from CustomModel.
            Assert.Same(CustomModel.GetBeveledCube(), ModelManager.GetCustomModel(ModelManager.ModelType.customBeveledCube));
            Assert.Same(CustomModel.GetBillboard(), ModelManager.GetCustomModel(ModelManager.ModelType.customBillboard));
            Assert.Same(CustomModel.GetBox(), ModelManager.GetCustomModel(ModelManager.ModelType.customBox));
        }

        [Fact]
        public void TheWrittenEffectHoldsEveryParameterAndTechniqueTheGameNames()
        {
            // The effect's parameter and technique indexers give null for a name that is absent,
            // which each NotNull catches.
            Effect effect = mGame.Game.Content.Load<Effect>("Data/MainEffect");
            string[] parameters = { "World", "View", "Projection", "ShadowView", "ShadowProjection", "ShadowMap",
                "ShadowMapClips", "BroadShadowView", "BroadShadowProjection", "BroadShadowMap", "BroadShadowMapClips",
                "DepthMap", "Texture", "EnvironmentMap", "NormalMap", "ShadowStrength", "BlurStepSize", "DiffuseColor",
                "LightPosition", "PlayerPosition", "Velvet", "Shininess", "BillboardBoost", "Time", "InvTextureDim" };
            foreach (string name in parameters)
            {
                Assert.NotNull(effect.Parameters[name]);
            }

            Assert.NotNull(effect.Techniques["Depth"]);
            Assert.NotNull(effect.Techniques["FinalComposite"]);
            // Each material's technique is found by the name MaterialManager gives it.
            for (MaterialManager.MaterialID id = MaterialManager.MaterialID.Default; id < MaterialManager.MaterialID.Count; id++)
            {
                Assert.NotNull(effect.Techniques[MaterialManager.GetName(id)]);
            }
        }

        [Fact]
        public void TheGrayScaleLevelDrawsGray()
        {
            mGame.Load(LevelID.Zoo);
            mGame.Frames(100);
            // A frame run with drawing, so the back buffer holds the settled scene.
            mGame.Game.RunOneFrame();

            // The array matches a 1280 by 720 back buffer, since GetBackBufferData fills exactly
            // one colour per pixel.
            Color[] screen = new Color[1280 * 720];
            mGame.Game.GraphicsDevice.GetBackBufferData(screen);
            int colored = 0;
            System.Collections.Generic.HashSet<Color> shades = new System.Collections.Generic.HashSet<Color>();
            foreach (Color c in screen)
            {
                shades.Add(c);
                // A pixel counts as coloured when red and green, or green and blue, differ by more
                // than 8.
                if (System.Math.Abs(c.R - c.G) > 8 || System.Math.Abs(c.G - c.B) > 8)
                    colored++;
            }
            // Lit ground, walls, pens and animals, not a blank screen.
            Assert.True(shades.Count > 20);
            // The HUD (timer, score, bronze medal) is all that may keep its colour.
            Assert.True(colored < screen.Length / 50, colored + " coloured pixels");
        }
    }
}
