/*
 * Turns the first gamepad's state into movement, jumps, ball drops, dashes and skin changes for
 * every controller-driven actor, and orbits a follow camera around them that is pulled in when it
 * leaves the level bounds. Each frame's drawing first renders a shadow map from the light camera,
 * then depth and color maps from the main camera into render targets, then combines them on a
 * full-screen quad and adds overlays and the HUD on top. Effect parameters keep their last value
 * between draws, so the order in DrawScreen matters. The shadow map and its matrices bound by
 * UpdateShadowMap are still bound while the color map is drawn, and the depth and color maps must
 * be filled before the composite samples them. HUD actors reuse the scene path through
 * DrawActorUnbatched with an identity view and an orthographic projection.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BradaDex;

namespace BradaDex
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class MainGame : Game
    {
        /// <summary>
        /// Runs only when level data exists and allows input, and reads only controller slot 0. A,
        /// the right shoulder and Y act once per press, found by comparing against the pad state
        /// stored in that player's data, while X acts for as long as it is held.
        /// </summary>
        void UpdatePlayerBehaviors(GameTime gameTime)
        {
            if ((GameManager.GetCurrentLevelData() != null) &&
                (GameManager.GetCurrentLevelData().AllowPlayerInput()))
            {
                // The camera axes are read once, before any actor moves, so every actor in the
                // loop maps the stick through the same frame.
                Vector3 camForward = mCamera.GetForward();
                Vector3 camRight = mCamera.GetRight();
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                int firstController = 0;
                {
                    PlayerData playerData = mPlayerManager.mPlayerDatas[firstController];

                    // The pad state comes from InputManager's shared snapshot rather than being
                    // read from the pad here.
                    GamePadState gamePadState = InputManager.sCurrGamePadState;

                    Vector3 moveDir = new Vector3();
                    moveDir.X = gamePadState.ThumbSticks.Left.X;
                    // Stick Y is negated into Z, and Z later scales camForward, so pushing the
                    // stick up moves along minus camForward.
                    moveDir.Z = -gamePadState.ThumbSticks.Left.Y;

                    moveDir.Y = 0;

                    // X becomes the yaw and Y the pitch in UpdateCameraPosition, which negates
                    // both.
                    Vector3 rotateAmount = new Vector3();
                    rotateAmount.X = gamePadState.ThumbSticks.Right.X;
                    rotateAmount.Y = gamePadState.ThumbSticks.Right.Y;

                    bool aButtonDown = (gamePadState.Buttons.A == ButtonState.Pressed && playerData.mLastPadState.Buttons.A == ButtonState.Released);
                    bool xButtonDown = gamePadState.Buttons.X == ButtonState.Pressed;
                    bool rightShoulderButtonDown = (gamePadState.Buttons.RightShoulder == ButtonState.Pressed && playerData.mLastPadState.Buttons.RightShoulder == ButtonState.Released);
                    bool yButtonDown = (gamePadState.Buttons.Y == ButtonState.Pressed && playerData.mLastPadState.Buttons.Y == ButtonState.Released);

                    if (rightShoulderButtonDown)
                    {
                        CycleAudioSettings();
                    }

                    // The deflection is measured before remapping and later becomes the speed
                    // factor, while the direction itself is normalized. A half-pushed stick gives
                    // unit direction and half of mMaxSpeed.
                    float varMoveDir = moveDir.Length();
                    // A stick at rest leaves moveDir as the zero vector and skips the normalize,
                    // which would otherwise divide by a zero length.
                    if (varMoveDir > float.Epsilon)
                    {
                        moveDir = (camForward * moveDir.Z + camRight * moveDir.X);

                        moveDir.Normalize();
                    }

                    float varRotateAmount = rotateAmount.Length();
                    // The rate is 1.5 radians per second times the deflection. A full push at 1/60
                    // s gives 1.5 / 60 = 0.025 radians for that frame.
                    if (varRotateAmount > float.Epsilon)
                    {
                        rotateAmount.Normalize();
                        rotateAmount *= elapsed * varRotateAmount * 1.5f;
                    }

                    // This is stored only after all the press tests, so next frame's tests compare
                    // against this frame's buttons.
                    playerData.mLastPadState = gamePadState;

                    // loop over all player controlled actors
                    foreach (Actor actor in mActorManager.GetActors(Actor.ControlType.Controller1))
                    {
                        actor.SetDesiredDirection(moveDir);
                        // The speed scales with stick deflection: 0.5 deflection with mMaxSpeed 10
                        // gives speed 5.
                        actor.SetSpeed(varMoveDir * actor.mMaxSpeed);

                        if (aButtonDown == true)
                        {
                            // While GameManager reports balls to drop, A drops a ball instead of
                            // jumping.
                            if (GameManager.GetHasPoops() == true)
                            {
                                
                                actor.StartSquashAnim(Actor.SquashAnim.Poop);

                                float poopSizeGain = 0.03f;
                                // The size grows 3% per ball already dropped, and the count is
                                // read before PoopBall is called. With 10 earlier balls the size
                                // is 0.95 * (1 + 0.3) = 1.235.
                                float poopSize = 0.95f * (1 + poopSizeGain * GameManager.GetNumBallsPooped());
                                
                                GameManager.PoopBall();

                                Vector3 poopPos = mActorManager.GetMainPlayerPosition();
                                // The ball appears at the main player's position, and GetRand(2)
                                // picks star or star2.
                                Actor ballActor = mActorManager.AddActor(RenroTro.GetRand(2) == 1 ? ActorManager.ActorType.star : ActorManager.ActorType.star2, poopPos, Vector3.Zero, poopSize);

                                ballActor.SetSound((int)SoundManager.SoundType.sound_poop, 4);
                                ballActor.mColor = GetRandomColor();
                                ballActor.SetCollisionDelay(1);
                            }
                            else
                            {
                                actor.Jump();
                            }
                        }

                        if (xButtonDown)
                        {
                            // The modifier is written every frame, so releasing X returns the
                            // speed to normal on the next update.
                            actor.SetSpeedDashMod(2.0f);
                        }
                        else
                        {
                            actor.SetSpeedDashMod(1.0f);
                        }

                        // The view widens only while dashing, on the ground and moving. 20 /
                        // 57.2957795 converts 20 degrees into about 0.349 radians.
                        if (xButtonDown && actor.mOnGround && varMoveDir > float.Epsilon)
                        {
                            mCamera.BoostFov(20.0f / 57.2957795f);
                        }
                        else
                        {
                            mCamera.BoostFov(0.0f);
                        }

                        // The skin index is stored in the player's data, so it is advanced there
                        // first and then applied to the actor.
                        if (yButtonDown)
                        {
                            actor.StartSquashAnim(Actor.SquashAnim.ChangeSkin);

                            playerData.NextSkin();

                            actor.SetTextureType(playerData.GetCurrentSkin());
                        }

                        // The camera is set from inside the actor loop, once for each
                        // controller-driven actor, with SlowIn interpolation.
                        UpdateCameraPosition(actor, rotateAmount, Camera.InterpType.SlowIn);
                    }
                }

            }
        }
        
        /// <summary>
        /// Orbits mCameraFromPosition around a point 50 units above the actor, at 18 times the
        /// actor's bounding radius. With right-stick input the last view direction is yawed, then
        /// pitched. Without input the camera follows while keeping its old height offset. If the
        /// result is out of bounds, a binary search pulls it closer. The main camera and the shadow
        /// camera are then given their targets.
        /// </summary>
        void UpdateCameraPosition(Actor actor, Vector3 rotateAmount, Camera.InterpType interpType)
        {
            // The height offset is measured from the old look-at point before anything changes,
            // and only the no-input branch uses it.
            float camHeight = mCameraFromPosition.Y - mCamera.mTargetAt.Y;

            Vector3 playerPosition = actor.GetWorldTransform().Translation;
            playerPosition.Y += 50;
            // For example, a bounding radius of 10 puts the camera 180 units away.
            float distToTarget = 18.0f * actor.GetTransformedBoundingSphere().Radius;
            // This points from the player toward the camera, not the other way around.
            Vector3 camToTargetDir = mCameraFromPosition - playerPosition;
            camToTargetDir.Normalize();

            // The direction is taken from the camera's previous look-at point, not from the
            // player's new position.
            Vector3 newDir = mCameraFromPosition - mCamera.mTargetAt;
            newDir.Normalize();

            if (rotateAmount.LengthSquared() > 2 * float.Epsilon)
            {

                // The yaw turns about world up by the negated stick X.
                Matrix lRotationMatrix = Matrix.CreateFromYawPitchRoll(-rotateAmount.X, 0.0f, 0.0f);
                newDir = Vector3.Transform(newDir, lRotationMatrix);

                // Axis is horizontal and at right angles to the view direction, so it serves as
                // the pitch axis. perp_vector is the view direction flattened onto the ground
                // plane.
                Vector3 Axis = Vector3.Cross(newDir, Vector3.Up);
                Vector3 perp_vector = Vector3.Cross(Vector3.Up, Axis);

                //Pitch
                float CurrentPitch =
                    (float)Math.Atan2(
                        Vector3.Dot(newDir, Vector3.Up),
                        Vector3.Dot(newDir, perp_vector));

                // CurrentPitch is the elevation above horizontal in radians, found by atan2 of the
                // upward part over the flattened part.
                float PitchDelta = -rotateAmount.Y;

                // Outside free-camera debug mode, the result stays between 0.1 radians and 63
                // degrees (about 1.0996 radians). At pitch 1.0 with a delta of 0.2, the total 1.2
                // is too high, so the delta becomes 0.0996.
                if (!Globals.gDebugFreeCamera)
                {
                    if (CurrentPitch + PitchDelta < 0.1f)
                    {
                        // At pitch 0.15 with a delta of -0.1, the total 0.05 is below 0.1, so the
                        // delta becomes -0.05 and the pitch lands on 0.1.
                        PitchDelta = -(CurrentPitch - 0.1f);
                    }
                    else if (CurrentPitch + PitchDelta > 63.0f / 57.2957795f)
                    {
                        PitchDelta = 63.0f / 57.2957795f - CurrentPitch;
                    }
                }

                lRotationMatrix = Matrix.CreateFromAxisAngle(Axis, PitchDelta);
                newDir = Vector3.Transform(newDir, lRotationMatrix);

                mCameraFromPosition = newDir * distToTarget + playerPosition;
            }
            else
            {
                // The camera keeps its bearing from the player, but Y is overwritten to keep the
                // old height offset. The real distance can therefore differ from distToTarget.
                mCameraFromPosition = camToTargetDir * distToTarget + playerPosition;
                mCameraFromPosition.Y = camHeight + playerPosition.Y;
            }



            // Bisects the distance along newDir between 0 and distToTarget. l holds the farthest
            // distance known to be in bounds and h the nearest known to be out. Starting from 180,
            // it takes 18 halvings for the gap to fall below 0.001, since 180 / 2^18 ≈ 0.00069.
            if (!GameManager.IsInBounds(mCameraFromPosition, false))
            {
                float h = distToTarget;
                float l = 0;


                bool done = false;
                while (!done)
                {
                    float m = (h + l) * 0.5f;
                    if (GameManager.IsInBounds(newDir * m + playerPosition, false))
                    {
                        l = m;
                    }
                    else
                    {
                        h = m;
                    }

                    if (h - l < 0.001f)
                        done = true;
                }

                // The midpoint is used, with a floor of 100 units: a search result of 40 becomes
                // 100.
                distToTarget = (h + l) * 0.5f;
                if (distToTarget < 100.0f)
                    distToTarget = 100.0f;

                mCameraFromPosition = newDir * distToTarget + playerPosition;
            }

            mCamera.SetTargetView(mCameraFromPosition, playerPosition, Vector3.Up, interpType);

            // The shadow camera looks from the level's light position at the world origin, with no
            // interpolation, every time this runs.
            TextureManager.sBroadShadowMap.Camera.SetTargetView(
                GameManager.GetCurrentLevelData().GetLightPosition(),
                Vector3.Zero,
                Vector3.Up,
                Camera.InterpType.None);
        }

        /// <summary>
        /// Opens a pause menu on the frame Start goes from released to pressed, but only while
        /// playing with input allowed. The Selection level gets sPauseMenu01, and every other level
        /// gets sPauseMenu.
        /// </summary>
        private void HandleInput(GameTime gameTime)
        {
            if (GameManager.GetGameState() == GameManager.GameState.Playing)
            {
                GamePadState lastGamePadState = InputManager.sLastGamePadState;
                GamePadState currGamePadState = InputManager.sCurrGamePadState;

                if ((GameManager.GetCurrentLevelData() != null) &&
                    (GameManager.GetCurrentLevelData().AllowPlayerInput()))
                {
                    if (currGamePadState.Buttons.Start == ButtonState.Pressed)
                    {
                        if (lastGamePadState.Buttons.Start == ButtonState.Released)
                        {
                            if (LevelID.Selection == mCurrentLevelID)
                            {
                                LaunchMenu(MenuManager.sPauseMenu01);
                            }
                            else
                            {
                                LaunchMenu(MenuManager.sPauseMenu);
                            }
                        }
                    }

                    lastGamePadState = currGamePadState;
                }

            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The whole frame, HUD included, is drawn before base.Draw runs.
            DrawScreen();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Renders every non-free actor's depth from the main camera into depthMap with the Depth
        /// technique, then restores the back buffer.
        /// </summary>
        void UpdateDepthMap(RenderTarget2D depthMap)
        {
            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(depthMap);

            // Both color and depth are cleared so that no values from the last frame stay in the
            // map.
            base.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            mGraphicsDeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            // The main camera's matrices must be set again, because UpdateShadowMap ran just
            // before and left the light camera's matrices bound.
            mMainEffectView.SetValue(mCamera.mViewMatrix);
            mMainEffectProjection.SetValue(mCamera.mProjectionMatrix);

            mMainEffect.CurrentTechnique = mMainEffect.Techniques["Depth"];

            // All model types are walked. Custom models bind their buffers once per type, and
            // each actor only changes its world matrix and texture.
            for (int modelType = 0; modelType < (int)ModelManager.ModelType.Count; modelType++)
            {
                // The model is fetched for every type, but only the non-custom branch uses it.
                Model model = mModelManager.mModels[modelType].mModel;

                List<Actor> actors = mActorManager.GetActors((ModelManager.ModelType)modelType);

                // A custom model binds its buffers once for its type. Each actor then changes only
                // the world matrix and texture before drawing.
                if (ModelManager.IsCustomModel((ModelManager.ModelType)modelType))
                {
                    CustomModel cModel = ModelManager.GetCustomModel((ModelManager.ModelType)modelType);

                    cModel.SetupForRender();

                    // The pass is applied again after each parameter change, before the draw.
                    EffectPass pass = mMainEffect.CurrentTechnique.Passes[0];

                    foreach (Actor actor in actors)
                    {
                        if (!actor.IsFree())
                        {
                            mMainEffectWorld.SetValue(actor.GetRenderTransform());
                            mMainEffectTexture.SetValue(mTextureManager.mTextures[(int)actor.GetTextureType()]);
                            pass.Apply();
                            cModel.Draw();
                        }
                    }
                }
                else
                {
                    foreach (Actor actor in actors)
                    {
                        if (!actor.IsFree())
                        {
                            mMainEffectWorld.SetValue(actor.GetRenderTransform());
                            mMainEffectTexture.SetValue(mTextureManager.mTextures[(int)actor.GetTextureType()]);

                            foreach (ModelMesh mesh in model.Meshes)
                            {
                                mesh.Draw();
                            }
                        }
                    }
                }
            }

            // Returning to the back buffer lets the composite draw to the screen.
            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(null);
        }
        
        /// <summary>
        /// Sets the per-frame effect constants, then builds the shadow, depth and color maps in
        /// that order, composites them, and draws the overlay and then the HUD on top.
        /// </summary>
        void DrawScreen()
        {
            mGraphicsDeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            mMainEffectShadowStrength.SetValue(DEFAULT_SHADOW_STRENGTH);
            mMainEffectTime.SetValue((float)mGamePhysicsTime);
            // The effect receives one over the screen size. For example, a width of 1280 gives a
            // texel step of 1/1280 ≈ 0.00078.
            mMainEffectInvTextureDim.SetValue(new Vector2(1.0f / Globals.gScreenWidth, 1.0f / Globals.gScreenHeight));

            foreach (Actor actor in mActorManager.GetActors(Actor.ControlType.Controller1))
            {
                Vector3 playerPos = Vector3.Zero;
                actor.GetPosition(ref playerPos);
                // W carries the bounding radius. With several controller-driven actors, the last
                // one written stays bound.
                Vector4 playerPos4 = new Vector4(playerPos.X, playerPos.Y, playerPos.Z, actor.mBoundingSphere.Radius);
                mMainEffectPlayerPos.SetValue(playerPos4);
            }

            UpdateShadowMap(TextureManager.sBroadShadowMap);
            UpdateDepthMap(TextureManager.sDepthMap);
            UpdateColorMap(TextureManager.sColorMap);

            DrawFinalComposite();

            DrawOverlay();

            DrawHUD();
        }
        
        /// <summary>
        /// Only color is cleared, to the level's clear color, before the sky plane and actors are
        /// drawn into the map.
        /// </summary>
        void UpdateColorMap(RenderTarget2D colorMap)
        {
            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(colorMap);

            base.GraphicsDevice.Clear(ClearOptions.Target, GameManager.GetCurrentLevelData().mClearColor, 1.0f, 0);

            DrawActors();

            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Draws the shadow casters into the map from its own camera, then hands the map, that
        /// camera and its clips to the effect.
        /// </summary>
        void UpdateShadowMap(TextureManager.ShadowMap shadowMap)
        {
            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(shadowMap.Map);
            base.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            mMainEffectView.SetValue(shadowMap.Camera.mViewMatrix);
            mMainEffectProjection.SetValue(shadowMap.Camera.mProjectionMatrix);
            mMainEffect.CurrentTechnique = mMainEffect.Techniques["Depth"];

            for (int modelType = 0; modelType < (int)ModelManager.ModelType.Count; modelType++)
            {
                foreach (Actor actor in mActorManager.GetActors((ModelManager.ModelType)modelType))
                {
                    // CastsShadow is false for free actors.
                    if (actor.CastsShadow())
                    {
                        // DrawActorModel keeps the current technique, so shadow casters render
                        // with the Depth technique set above. DrawActor would replace it with the
                        // actor's material.
                        DrawActorModel(actor);
                    }
                }
            }

            mGraphicsDeviceManager.GraphicsDevice.SetRenderTarget(null);

            // The map is bound as a texture only after the render target has been released,
            // because it cannot be sampled while it is being drawn into.
            mMainEffectBroadShadowMap.SetValue(shadowMap.Map);
            mMainEffectBroadShadowView.SetValue(shadowMap.Camera.mViewMatrix);
            mMainEffectBroadShadowProjection.SetValue(shadowMap.Camera.mProjectionMatrix);
            mMainEffectBroadShadowMapClips.SetValue(shadowMap.Clips);
        }

        /// <summary>
        /// Draws the sky plane, then every actor with the main camera: the opaque ones first, then
        /// the alpha-sorted ones blended over them.
        /// </summary>
        void DrawActors()
        {
            // The sky goes first so the actors cover it. SpriteBatch changes the device's depth
            // and blend states, which is why both are set again below.
            DrawSkyPlane();

            GraphicsDevice device = mGraphicsDeviceManager.GraphicsDevice;
            mMainEffectView.SetValue(mCamera.mViewMatrix);
            mMainEffectProjection.SetValue(mCamera.mProjectionMatrix);
            mMainEffectLightPosition.SetValue(GameManager.GetCurrentLevelData().GetLightPosition());
            mMainEffectEnvironmentMap.SetValue(mTextureManager.mCubeMap);
            mMainEffectNormalMap.SetValue(mTextureManager.mNormalMap);

            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;
            DrawActors(false);

            // The second pass tests against the opaque depth without writing its own, and blends
            // over what is already drawn.
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.BlendState = BlendState.AlphaBlend;
            DrawActors(true);
        }

        /// <summary>
        /// Filters on GetAlphaSort to pick the pass. Within a pass, the draw order is model type
        /// order, then the order in the actor manager's lists.
        /// </summary>
        void DrawActors(bool alphaSort)
        {
            for (int modelType = 0; modelType < (int)ModelManager.ModelType.Count; modelType++)
            {
                foreach (Actor actor in mActorManager.GetActors((ModelManager.ModelType)modelType))
                {
                    if (!actor.IsFree() && actor.GetAlphaSort() == alphaSort)
                    {
                        DrawActor(actor);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one actor on its own with the given camera and light, as the HUD does.
        /// </summary>
        void DrawActorUnbatched(Actor actor, Matrix view, Matrix projection, Vector3 lightPosition)
        {
            // View, projection, light and blend state stay changed afterwards, so anything drawn
            // later must set its own.
            mMainEffectView.SetValue(view);
            mMainEffectProjection.SetValue(projection);
            mMainEffectLightPosition.SetValue(lightPosition);
            mGraphicsDeviceManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;

            DrawActor(actor);
        }

        /// <summary>
        /// The technique is the actor's material, unless the level overrides the render style.
        /// </summary>
        void DrawActor(Actor actor)
        {
            // A render style other than None overrides every actor's own material.
            MaterialManager.MaterialID material = GameManager.GetOverrideRenderStyle();
            if (material == MaterialManager.MaterialID.None)
            {
                material = actor.GetMaterial();
            }

            // The technique is looked up by the material's name, so each material name must match
            // a technique in the effect.
            mMainEffect.CurrentTechnique = mMainEffect.Techniques[MaterialManager.GetName(material)];
            mMainEffectDiffuseColor.SetValue(actor.mColor.ToVector4());
            mMainEffectSpecular.SetValue(actor.GetShininess());
            mMainEffectVelvet.SetValue(actor.GetVelvet());
            mMainEffectBillboardBoost.SetValue(actor.GetBillboardBoost());

            DrawActorModel(actor);
        }

        /// <summary>
        /// Sets the world matrix and texture and keeps whatever technique is current. Custom models
        /// apply pass 0 after the parameters are set, so the new values reach the draw.
        /// </summary>
        void DrawActorModel(Actor actor)
        {
            mMainEffectWorld.SetValue(actor.GetRenderTransform());
            mMainEffectTexture.SetValue(mTextureManager.mTextures[(int)actor.GetTextureType()]);

            if (ModelManager.IsCustomModel(actor.GetModelType()))
            {
                CustomModel model = ModelManager.GetCustomModel(actor.GetModelType());
                model.SetupForRender();
                mMainEffect.CurrentTechnique.Passes[0].Apply();
                model.Draw();
            }
            else
            {
                foreach (ModelMesh mesh in mModelManager.GetModel(actor.GetModelType()).mModel.Meshes)
                {
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Shows a centered message. DrawMessage fades it out over the last second of
        /// mMessageTimeLeft, which is not reduced here.
        /// </summary>
        void PostMessage(string message)
        {
            mMessage = message;
            mMessageTimeLeft = MESSAGE_HOLD_TIME;
        }
        
        void DrawFinalComposite()
        {
            // The quad goes to whatever render target is bound, which is the back buffer once
            // UpdateColorMap has released its map.
            CustomModel.GetFullScreenQuad().SetupForRender();

            mMainEffectDepthMap.SetValue(TextureManager.sDepthMap);
            // The color map is passed through the shared Texture parameter, replacing the last
            // actor texture bound.
            mMainEffectTexture.SetValue(TextureManager.sColorMap);

            mMainEffect.CurrentTechnique = mMainEffect.Techniques["FinalComposite"];
            mMainEffect.CurrentTechnique.Passes[0].Apply();

            CustomModel.GetFullScreenQuad().Draw();
        }
        
        void DrawHUD()
        {
            // Clearing only depth and then turning depth testing off makes HUD items draw over the
            // composite in call order.
            base.GraphicsDevice.Clear(ClearOptions.DepthBuffer, Vector4.Zero, 1.0f, 0);

            mGraphicsDeviceManager.GraphicsDevice.DepthStencilState = DepthStencilState.None;

            // All four end states share the end-screen image, and states not listed draw nothing
            // here.
            switch (GameManager.GetGameState())
            {
                case GameManager.GameState.Menu:
                    DrawMenu();
                    break;
                case GameManager.GameState.Won:
                case GameManager.GameState.Lost:
                case GameManager.GameState.GiveUp:
                case GameManager.GameState.Complete:
                    DrawComplete();
                    break;
                case GameManager.GameState.Playing:
                    {
                        if (GameManager.GetCurrentLevelData().GetShowHUD())
                        {
                            DrawPickupMessage();
                            DrawTime();
                            DrawMedals();
                            DrawScore();
                        }
                    }
                    break;
            }

            if (Globals.gDebugMode)
            {
                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                mSpriteBatch.DrawString(
                    mHudFont,
                    "Intersection Tests: " + Globals.gDebugIntersectionTestCount,
                    new Vector2(200, 200),
                    mMessageColorShadow);
                mSpriteBatch.End();
            }

            // The timed message is drawn last, so it sits above the HUD and menus.
            DrawMessage();
        }

        void DrawMessage()
        {
            if (mMessageTimeLeft > 0.0f)
            {
                int messageX = (sSafeRect.Left + sSafeRect.Right) / 2;
                int messageY = (sSafeRect.Top + sSafeRect.Bottom) / 2 - mHudFont.LineSpacing;
                // The alpha falls over the final second: with 0.5 s left, 255 * 0.5 = 127.5 is
                // truncated to 127. This changes the shared message colors that other HUD text
                // also uses.
                mMessageColor.A = (byte)Math.Min(255.0f * mMessageTimeLeft / 1.0f, 255.0f);
                mMessageColorShadow.A = mMessageColor.A; 
                Vector2 messageSize = mHudFont.MeasureString(mMessage);

                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // The shadow copy is offset by one pixel and drawn first, so the main text covers
                // it.
                mSpriteBatch.DrawString(mHudFont, mMessage, new Vector2((messageX + 1) - messageSize.X * 0.5f, (messageY + 1)), mMessageColorShadow);
                mSpriteBatch.DrawString(mHudFont, mMessage, new Vector2(messageX - messageSize.X * 0.5f, (messageY)), mMessageColor);
                mSpriteBatch.End();
            }
        }

        /// <summary>
        /// Does nothing when there is no level or the level has no sky texture. Otherwise the
        /// texture is stretched over the full screen.
        /// </summary>
        private void DrawSkyPlane()
        {
            if (GameManager.GetCurrentLevelData() == null)
            {
                return;
            }

            if (!GameManager.GetCurrentLevelData().HasSkyPlaneTexture())
            {
                return;
            }

            Texture2D skyPlane = mTextureManager.mTextures[(int)GameManager.GetCurrentLevelData().GetSkyPlaneTexture()];
            Rectangle fullScreenRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);

            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            mSpriteBatch.Draw(skyPlane, fullScreenRectangle, Color.White);
            mSpriteBatch.End();
        }
        
        void DrawDepth()
        {
            // Shows the depth map as a 256-pixel square whose top-left corner is at (256, 256).
            int drawSize = 256;
            Rectangle destRect = new Rectangle(drawSize, drawSize, drawSize, drawSize);

            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            mSpriteBatch.Draw(TextureManager.sDepthMap, destRect, Color.White);
            mSpriteBatch.End();
        }
        
        void DrawShadowMap()
        {
            int drawSize = 256;
            // Shows the shadow map as a 256-pixel square at (0, 256), beside the depth preview.
            Rectangle destRect = new Rectangle(0, drawSize, drawSize, drawSize);

            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            mSpriteBatch.Draw(TextureManager.sBroadShadowMap.Map, destRect, Color.White);
            mSpriteBatch.End();
        }

        /// <summary>
        /// The water tint and the fade can both appear. The tint goes first, so the fade covers it.
        /// </summary>
        void DrawOverlay()
        {
            Rectangle fullScreenRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);

            bool underWater = GameManager.CameraIsUnderWater();
            bool hasFade = (mFadeAlpha > 0.0f);

            if (hasFade || underWater)
            {
                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                if (underWater)
                {
                    int waterTexture = (int)TextureManager.TextureType.white;
                    Color waterColor = Color.SkyBlue;
                    // An alpha of 196 out of 255 lets about a quarter of the scene show through
                    // the tint.
                    waterColor.A = 196;
                    mSpriteBatch.Draw(mTextureManager.mTextures[waterTexture], fullScreenRectangle, waterColor);
                }

                if (hasFade)
                {
                    int fadeTexture = (int)TextureManager.TextureType.white;
                    // The fade reuses the white texture tinted by mFadeColor at mFadeAlpha, which
                    // NonPremultiplied blending reads as straight alpha.
                    Color fadeColor = new Color(mFadeColor, mFadeAlpha);
                    mSpriteBatch.Draw(mTextureManager.mTextures[fadeTexture], fullScreenRectangle, fadeColor);
                }

                mSpriteBatch.End();
            }
        }

        void DrawMenu()
        {
            mMenuManager.Draw(mSpriteBatch);
        }
        
        void DrawWon()
        {
            // Uses the same centered layout as DrawMessage, but at full opacity.
            int messageX = (sSafeRect.Left + sSafeRect.Right) / 2;
            int messageY = (sSafeRect.Top + sSafeRect.Bottom) / 2 - mHudFont.LineSpacing;
            string message = "YOU WON!";
            mMessageColor.A = 255;
            mMessageColorShadow.A = 255;
            if (message != null)
            {
                Vector2 messageSize = mHudFont.MeasureString(message);

                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2((messageX + 1) - messageSize.X * 0.5f, (messageY + 1)), mMessageColorShadow);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2(messageX - messageSize.X * 0.5f, (messageY)), mMessageColor);
                mSpriteBatch.End();
            }
        }
        
        void DrawLost()
        {
            // Same layout as DrawWon, with the other text.
            int messageX = (sSafeRect.Left + sSafeRect.Right) / 2;
            int messageY = (sSafeRect.Top + sSafeRect.Bottom) / 2 - mHudFont.LineSpacing;
            string message = "YOU LOST.";
            mMessageColor.A = 255;
            mMessageColorShadow.A = 255;

            if (message != null)
            {
                Vector2 messageSize = mHudFont.MeasureString(message);

                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2((messageX + 1) - messageSize.X * 0.5f, (messageY + 1)), mMessageColorShadow);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2(messageX - messageSize.X * 0.5f, (messageY)), mMessageColor);
                mSpriteBatch.End();
            }
        }

        private void DrawComplete()
        {
            Rectangle fullScreenRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);
            // The end-screen image is tinted white at mFadeAlpha, so it fades in or out with that
            // value.
            Color fadeColor = new Color(Color.White, mFadeAlpha);
            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            mSpriteBatch.Draw(Globals.gTextureManager.mTextures[(int)GameManager.GetEndScreenImage()], fullScreenRectangle, fadeColor);
            mSpriteBatch.End();
        }

        /// <summary>
        /// Draws the pickup text and, when an item was collected, a spinning-free preview of that
        /// item. messageX and messageY are offsets from screen center for the text, and ortho-space
        /// coordinates for the preview.
        /// </summary>
        void DrawPickupMessage()
        {
            float messageAlpha = 1;
            string message = HUDManager.GetPickupMessage(out messageAlpha);
            int messageX = -300;
            int messageY = -200;
            if (message != null)
            {
                byte messageByteAlpha = (byte)(messageAlpha * 255);
                mMessageColor.A = messageByteAlpha;
                mMessageColorShadow.A = messageByteAlpha;

                Vector2 messageSize = mHudFont.MeasureString(message);
                // With a 1280-wide screen and 200-pixel-wide text, textX = 640 + (-300 - 100) =
                // 240.
                int textX = (Globals.gScreenWidth / 2) + (int)(messageX - messageSize.X * 0.5f);
                int textY = (Globals.gScreenHeight / 2) - (messageY) + mHudFont.LineSpacing * 3;

                if (GameManager.GetLastItemCollected() != null)
                {
                    {
                        mPreviewActor.Setup(GameManager.GetLastItemCollected());

                        mPreviewActor.SetFlags(Actor.ActorFlags.None);

                        Vector3 pos = new Vector3(messageX, messageY, -1000);
                        // The preview rises as the message fades: alpha 0.25 clamps to 0.75 and
                        // lifts it 75 units.
                        float occilate = 1 - messageAlpha;
                        occilate = occilate < 0 ? 0 : occilate;
                        occilate = occilate > 1 ? 1 : occilate;

                        pos.Y += (occilate) * 100;

                        mPreviewActor.mScale *= 1.5f;

                        // It bobs by up to 10 units with the sine of mPreviewOccilate.
                        pos.Y += (float)Math.Sin(mPreviewOccilate) * 10;
                        mPreviewActor.Move(pos);

                        mPreviewActor.SetRotation(0, 0, 0);
                        // The preview is three quarters as opaque as the text: 3 * 255 / 4 = 191.
                        mPreviewActor.mColor.A = (byte)(3 * messageByteAlpha / 4);
                        DrawActorUnbatched(mPreviewActor, Matrix.Identity, mOrthoProjection, mHudLight);
                    }
                }

                mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2(textX + 1, textY + 1), mMessageColorShadow);
                mSpriteBatch.DrawString(mHudFont, message, new Vector2(textX, textY), mMessageColor);

                if (GameManager.LookingForMatch())
                {
                    // The extra line goes one line spacing above the message, with the same shadow
                    // offset.
                    mSpriteBatch.DrawString(mHudFont, "Find a match!", new Vector2(textX + 1, textY - mHudFont.LineSpacing + 1), mMessageColorShadow);
                    mSpriteBatch.DrawString(mHudFont, "Find a match!", new Vector2(textX, (textY - mHudFont.LineSpacing)), mMessageColor);
                }

                mSpriteBatch.End();
            }
        }

        void DrawScore()
        {
            int score = GameManager.PlayerProgress.GetCurrScore(mCurrentLevelID);

            // The number is right-aligned to the safe area: a four-digit score starts four digit
            // widths left of its right edge.
            DrawNumber(score, sSafeRect.Right - GetNumTensPlaces(score) * NUMBER_WIDTH, sSafeRect.Top, NUMBER_WIDTH, NUMBER_HEIGHT);
        }

        /// <summary>
        /// Counts decimal digits: 1234 gives 4, and 0 gives 1. A negative score skips the loop and
        /// gives 0.
        /// </summary>
        int GetNumTensPlaces(int score)
        {
            if (score == 0)
            {
                return 1;
            }
            int numTensPlaces = 0;

            while (score > 0)
            {
                ++numTensPlaces;
                score = score / 10;
            }

            return numTensPlaces;
        }

        /// <summary>
        /// Finds the largest power of ten not above the score, then draws one digit per power from
        /// highest to lowest. For 345, the loop reaches 1000 and divides back to 100, giving 3, 4,
        /// 5. For 0 it ends at 1 and draws a single 0. The digit textures are indexed as text_0
        /// plus the digit.
        /// </summary>
        void DrawNumber(int score, int x, int y, int w, int h)
        {
            Rectangle destRect = new Rectangle(x, y, w, h);
            int numTensPlaces = 1;
            do
            {
                numTensPlaces *= 10;
            } while (numTensPlaces <= score);
            numTensPlaces /= 10;


            int remScore = score;

            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            while (numTensPlaces > 0)
            {
                int drawNum = remScore / numTensPlaces;
                remScore -= drawNum*numTensPlaces;

                mSpriteBatch.Draw(mTextureManager.mTextures[(int)TextureManager.TextureType.text_0 + drawNum], destRect, Color.White);
                destRect.X += w;

                if (numTensPlaces == 1)
                {
                    numTensPlaces = 0;
                }
                else
                {
                    numTensPlaces /= 10;
                }
            }

            mSpriteBatch.End();
        }

        void DrawTime(int timeToDraw, int x, int y, int w, int h)
        {

            // Negative time is drawn as 0:00.
            if (timeToDraw < 0)
            {
                timeToDraw = 0;
            }

            // The time is drawn as m:ss with one minute glyph. 125 gives minutes 2, tens 0 and
            // seconds 5, so it shows 2:05.
            int minutes = timeToDraw / 60;
            int tensOfSeconds = (timeToDraw - (minutes*60)) / 10;
            int seconds = timeToDraw - (minutes*60) - (tensOfSeconds*10);

            Rectangle destRect = new Rectangle(x, y, w, h);

            mSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            mSpriteBatch.Draw(mTextureManager.mTextures[(int)TextureManager.TextureType.text_0 + minutes], destRect, Color.White);
            destRect.X += w;
            
            mSpriteBatch.Draw(mTextureManager.mTextures[(int)TextureManager.TextureType.colon], destRect, Color.White);
            destRect.X += w;
            
            mSpriteBatch.Draw(mTextureManager.mTextures[(int)TextureManager.TextureType.text_0 + tensOfSeconds], destRect, Color.White);
            destRect.X += w;
            
            mSpriteBatch.Draw(mTextureManager.mTextures[(int)TextureManager.TextureType.text_0 + seconds], destRect, Color.White);
            destRect.X += w;

            mSpriteBatch.End();
        }

        /// <summary>
        /// Shows the seconds left when the level has a time limit. Below 11 seconds, a countdown
        /// sound plays once each time the whole-second value changes, and the digits pulse.
        /// </summary>
        void DrawTime()
        {
            float secondsLeft = GameManager.GetTimeLimit() - GameManager.sGameTimePassed;

            if (GameManager.GetTimeLimit() <= 0)
            {
                return;
            }

            int secs = (int)secondsLeft;
            float secAnimScale = 1.0f;

            if (secondsLeft < 11)
            {
                if (mLastSecs != secs)
                {
                    // The sound is picked as sound_10 plus the whole seconds left, from 10 down to
                    // 0.
                    SoundManager.GetSoundManager().Play(SoundManager.SoundType.sound_10 + secs, 1.0f);
                }

                // The scale follows the fractional second. At 7.4 s left, secs is 7 and the scale
                // is 1.4, shrinking toward 1 as that second runs out.
                secAnimScale += 1.0f * (secondsLeft - secs);
            }

            mLastSecs = secs;



            // The left edge moves 64 * scale pixels left of the safe-area center, so the digits
            // spread from about the middle as they grow.
            int timeX = (sSafeRect.Left + sSafeRect.Right) / 2 - (int)(64*secAnimScale);
            int timeY = sSafeRect.Top;

            DrawTime(secs, timeX, timeY, (int)(NUMBER_WIDTH*secAnimScale), (int)(NUMBER_HEIGHT*secAnimScale));
        }

        /// <summary>
        /// Skipped for the Random level and for levels without a time limit. A single medal actor
        /// is created on first use and reused for all three draws, with its color, position and
        /// scale changed each time.
        /// </summary>
        void DrawMedals()
        {
            if (mCurrentLevelID == LevelID.Random)
            {
                return;
            }

            if (GameManager.GetTimeLimit() <= 0)
            {
                return;
            }

            if (mMedalActor == null)
            {
                mMedalActor = Actor.GetNewActor();
                mMedalActor.Setup(mActorManager.GetActorDescription(ActorManager.ActorType.circle), Vector3.Zero, Vector3.Zero, 1.0f);
                mMedalActor.SetFlags(Actor.ActorFlags.None);
                mMedalActor.SetMaxSpeed(3);

                mMedalActor.SetMoveType(Actor.MoveType.Fixed);
            }

            float percent = GameManager.GetRankPct();

            // Each medal's scale goes from 1 at its threshold (0, 0.5 or 1 of the rank) up to a
            // cap of 2, half a unit of rank later. At a rank of 0.75, bronze is capped at 2,
            // silver is 1.5 and gold is 0.
            float bronzePercent = percent * 2;
            float silverPercent = (percent - 0.5f) * 2;
            // At a rank of exactly 1.0 gold works out to 0 and is drawn at zero scale. At 1.25 it
            // is 1.5.
            float goldPercent = (percent - 1.0f) * 2;

            if (goldPercent > 0)
            {
                goldPercent += 1;
            }
            else
            {
                goldPercent = 0;
            }

            if (bronzePercent >= 0)
            {
                bronzePercent += 1;
            }

            if (silverPercent > 0)
            {
                silverPercent += 1;
            }
            else
            {
                silverPercent = 0;
            }

            if (bronzePercent > 2)
            {
                bronzePercent = 2;
            }

            if (silverPercent > 2)
            {
                silverPercent = 2;
            }

            if (goldPercent > 2)
            {
                goldPercent = 2;
            }

            // The medals are drawn at three quarters of that scale.
            bronzePercent *= 0.75f;
            silverPercent *= 0.75f;
            goldPercent *= 0.75f;

            if (percent >= 0)
            {
                // Material and shininess are set only here, and silver and gold draw only when
                // bronze has, so they keep the glass settings.
                mMedalActor.SetMaterial(MaterialManager.MaterialID.Glass);
                mMedalActor.SetShininess(Globals.DEFAULT_GLASS_SHININESS);
                mMedalActor.mColor = BRONZE_COLOR;
                mMedalActor.Move(new Vector3(-350, 240, -100));
                mMedalActor.UpdateModelScale(new Vector3(bronzePercent, bronzePercent, bronzePercent));
                DrawActorUnbatched(mMedalActor, Matrix.Identity, mOrthoProjection, mHudLight);
            }

            if (percent >= 0.5f)
            {
                mMedalActor.mColor = Color.Silver;
                mMedalActor.Move(new Vector3(-275, 240, -200));
                mMedalActor.UpdateModelScale(new Vector3(silverPercent, silverPercent, silverPercent));
                DrawActorUnbatched(mMedalActor, Matrix.Identity, mOrthoProjection, mHudLight);
            }

            if (percent >= 1.0f)
            {
                mMedalActor.mColor = Color.Gold;
                mMedalActor.Move(new Vector3(-200, 240, -300));
                mMedalActor.UpdateModelScale(new Vector3(goldPercent, goldPercent, goldPercent));
                DrawActorUnbatched(mMedalActor, Matrix.Identity, mOrthoProjection, mHudLight);
            }
        }

    }
}
