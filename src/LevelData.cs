/*
 * Holds one level's settings (objective, time limit, song, render, input and HUD flags, lighting
 * and water) together with an axis-aligned box of world bounds. SetBounds, which the constructor
 * calls, stores an outer box and derives an inner actor box from it by shrinking X and Z by the
 * border on each side while leaving Y unchanged. IsInBounds by default, ClampPosition,
 * GetRandomXZPositionInBounds and GetStartPoint all read the inner box. The outer box, with its X
 * and Z limits multiplied by the border box scale, gives a looser check when actor bounds are not
 * requested. Calling SetBounds again recomputes the actor box, so start points and random
 * positions follow it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BradaDex
{
    public class LevelData
    {

        #region Static Variables

        /// <summary>
        /// Relative point in 0-1 per axis; (0.5, 0, 0.5) maps to the centre of the actor box in X
        /// and Z and to its bottom in Y.
        /// </summary>
        private static Vector3 DEFAULT_START_POINT = new Vector3(0.5f,0,0.5f);
        /// <summary>
        /// Multiplier applied to the outer box's X and Z limits in the IsInBounds check that does
        /// not use actor bounds.
        /// </summary>
        public const float DEFAULT_BORDER_SCALE = 1.2f;

        #endregion Static Variables


        #region Instance Variables

        public Color mClearColor = Color.CornflowerBlue;
        public GameManager.GameObjective mObjective = GameManager.GameObjective.Timed;
        public float mTimeLimit = 60;
        public float mFallSpeed = -250;
        public MaterialManager.MaterialID mOverrideRenderStyle;

        private Vector3 mMinBound = new Vector3(); 
        private Vector3 mMaxBound = new Vector3();
        private float mBorder = 100;
        private float mBorderBoxScale = DEFAULT_BORDER_SCALE;
        private Vector3 mPlayerStartPoint = DEFAULT_START_POINT; // relative start point 0 - 1;
        /// <summary>
        /// Count marks "no sky texture", which is what HasSkyPlaneTexture tests for.
        /// </summary>
        private TextureManager.TextureType mSkyPlaneTexture = TextureManager.TextureType.Count;
        private bool mUseSortedCollision = true;
        private bool mShowHUD = true;
        private bool mAllowPlayerInput = true;

        private Vector3 mLightPosition = new Vector3(100, 1200, 500);
        private String mSongName;
        /// <summary>
        /// Zero or below counts as no water, per HasWater.
        /// </summary>
        private float mWaterLevel = 0;
        private bool mIgnoreMassForPickup = false;

        /// <summary>
        /// Inner box written only by SetBounds, as the outer box shrunk by the border on X and Z.
        /// </summary>
        private Vector3 mMinActorBound = new Vector3();
        private Vector3 mMaxActorBound = new Vector3();

        private int mPoopBallCount = 0;

        #endregion

        public LevelData(GameManager.GameObjective objective, float timeLimit, string songName)
        {
            mObjective = objective;
            mTimeLimit = timeLimit;
            mSongName = songName;

            // Arguments run max then min: X and Z span -1000..1000 and Y spans 0..1000, so with
            // border 100 the actor box is -900..900 on X and Z.
            SetBounds(new Vector3(1000, 1000, 1000), new Vector3(-1000f, 0, -1000f), 100f);
            mOverrideRenderStyle = MaterialManager.MaterialID.None;
            mPlayerStartPoint = DEFAULT_START_POINT;
        }

        public bool IsInBounds(Vector3 position)
        {
            return IsInBounds(position, true);
        }

        /// <summary>
        /// Limits are inclusive, so a point exactly on an edge passes. Every max check comes before
        /// the min checks, but each failure returns at once, so the order does not change the
        /// result.
        /// </summary>
        public bool IsInBounds(Vector3 position, bool useActorBounds)
        {
            if (useActorBounds)
            {
                if (position.X > mMaxActorBound.X)
                {
                    return false;
                }
                if (position.Y > mMaxActorBound.Y)
                {
                    return false;
                }
                if (position.Z > mMaxActorBound.Z)
                {
                    return false;
                }
                if (position.X < mMinActorBound.X)
                {
                    return false;
                }
                if (position.Y < mMinActorBound.Y)
                {
                    return false;
                }
                if (position.Z < mMinActorBound.Z)
                {
                    return false;
                }
            }
            else
            {
                // The scale multiplies the limit itself, so it widens about the origin rather than
                // the box centre: with the default -1000..1000 and 1.2 the X range becomes
                // -1200..1200. A positive min limit grows, which moves it inward instead. Y limits
                // are never scaled.
                if (position.X > mMaxBound.X * mBorderBoxScale)
                {
                    return false;
                }
                if (position.Y > mMaxBound.Y)
                {
                    return false;
                }
                if (position.Z > mMaxBound.Z * mBorderBoxScale)
                {
                    return false;
                }
                if (position.X < mMinBound.X * mBorderBoxScale)
                {
                    return false;
                }
                if (position.Y < mMinBound.Y)
                {
                    return false;
                }
                if (position.Z < mMinBound.Z * mBorderBoxScale)
                {
                    return false;
                }
            }
            return true;
        }


        public void SetBorderBoxScale(float scale)
        {
            mBorderBoxScale = scale;
        }

        public float GetBorderBoxScale()
        {
            return mBorderBoxScale;
        }

        /// <summary>
        /// Draws two values from RenroTro.GetRandZeroToOne and maps them linearly across the actor
        /// box; Y is passed through. Example with the default box and draws 0.25 and 0.5: X = 0.25
        /// * 1800 - 900 = -450, Z = 0.
        /// </summary>
        public Vector3 GetRandomXZPositionInBounds(float y)
        {
            float x1 = RenroTro.GetRandZeroToOne();
            float z1 = RenroTro.GetRandZeroToOne();
            Vector3 p = new Vector3()
            {
                X = x1 * (mMaxActorBound.X - mMinActorBound.X) + mMinActorBound.X,
                Y = y,
                Z = z1 * (mMaxActorBound.Z - mMinActorBound.Z) + mMinActorBound.Z
            };
            return p;
        }

        /// <summary>
        /// Pulls each axis into the actor box in place and reports whether any axis moved. Max
        /// checks run before min checks, so if min exceeds max on an axis, the value ends at the
        /// min.
        /// </summary>
        public bool ClampPosition(ref Vector3 position)
        {
            bool clamped = false;
            if (position.X > mMaxActorBound.X)
            {
                clamped = true;
                position.X = mMaxActorBound.X;
            }
            if (position.Y > mMaxActorBound.Y)
            {
                clamped = true;
                position.Y = mMaxActorBound.Y;
            }
            if (position.Z > mMaxActorBound.Z)
            {
                clamped = true;
                position.Z = mMaxActorBound.Z;
            }
            if (position.X < mMinActorBound.X)
            {
                clamped = true;
                position.X = mMinActorBound.X;
            }
            if (position.Y < mMinActorBound.Y)
            {
                clamped = true;
                position.Y = mMinActorBound.Y;
            }
            if (position.Z < mMinActorBound.Z)
            {
                clamped = true;
                position.Z = mMinActorBound.Z;
            }
            return clamped;
        }

        /// <summary>
        /// Width, height and depth measure the outer box, not the actor box or the scaled border
        /// box.
        /// </summary>
        public float GetWidth()
        {
            return mMaxBound.X - mMinBound.X;
        }

        public float GetHeight()
        {
            return mMaxBound.Y - mMinBound.Y;
        }


        public float GetDepth()
        {
            return mMaxBound.Z - mMinBound.Z;
        }


        public void SetOverrideRenderStyle(MaterialManager.MaterialID overrideRenderStyle)
        {
            mOverrideRenderStyle = overrideRenderStyle;
        }


        /// <summary>
        /// Takes max before min. Only X and Z are inset by the border, so the actor box keeps the
        /// outer Y range. A border over half the width leaves the actor min above the actor max on
        /// that axis.
        /// </summary>
        public void SetBounds(Vector3 maxBound, Vector3 minBound, float border)
        {
            mMaxBound = maxBound;
            mMinBound = minBound;
            mBorder = border;
            Vector3 border2 = new Vector3(border, 0, border);
            mMinActorBound = minBound + border2;
            mMaxActorBound = maxBound - border2;
        }

        public bool AllowPlayerInput()
        {
            return mAllowPlayerInput;
        }

        public void SetAllowPlayerInput(bool allow)
        {
            mAllowPlayerInput = allow;
        }

        public void SetShowHUD(bool show)
        {
            mShowHUD = show;
        }


        public bool GetShowHUD()
        {
            return mShowHUD;
        }

        public void SetStartPoint(Vector3 startPoint)
        {
            mPlayerStartPoint = startPoint;
        }

        /// <summary>
        /// Maps the relative point componentwise into the actor box. With the default box and start
        /// point: X = -900 + 0.5 * 1800 = 0, Y = 0 + 0 * 1000 = 0, Z = 0.
        /// </summary>
        public Vector3 GetStartPoint()
        {
            return mMinActorBound + mPlayerStartPoint * (mMaxActorBound - mMinActorBound);
        }

        public void SetIgnoreMassForPickup(bool value)
        {
            mIgnoreMassForPickup = value;
        }

        public bool IgnoreMassForPickup()
        {
            return mIgnoreMassForPickup;
        }

        public void SetUseSortedCollision(bool value)
        {
            mUseSortedCollision = value;
        }

        public bool UseSortedCollision()
        {
            return mUseSortedCollision;
        }

        public void SetSkyPlaneTexture(TextureManager.TextureType texture)
        {
            mSkyPlaneTexture = texture;
        }

        public bool HasSkyPlaneTexture()
        {
            return mSkyPlaneTexture != TextureManager.TextureType.Count;
        }

        public TextureManager.TextureType GetSkyPlaneTexture()
        {
            return mSkyPlaneTexture;
        }

        /// <summary>
        /// The outer min Y, which SetBounds also copies into the actor box's min Y.
        /// </summary>
        public float GetGroundLevel()
        {
            return mMinBound.Y;
        }

        public bool HasWater()
        {
            return mWaterLevel > 0;
        }

        public float GetWaterLevel()
        {
            return mWaterLevel;
        }

        public void SetWaterLevel(float waterLevel)
        {
            mWaterLevel = waterLevel;
        }

        public Vector3 GetMaxActorBound()
        {
            return mMaxActorBound;
        }

        public Vector3 GetMinActorBound()
        {
            return mMinActorBound;
        }

        public String GetSongName()
        {
            return mSongName;
        }

        public void SetLightPosition(Vector3 lightPos)
        {
            mLightPosition = lightPos;
        }

        public Vector3 GetLightPosition()
        {
            return mLightPosition;
        }

        public void SetPoopBallCount(int value)
        {
            mPoopBallCount = value;
        }

        public int GetPoopBallCount()
        {
            return mPoopBallCount;
        }
    }
}
