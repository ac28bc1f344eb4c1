/*
 * Holds a view and projection matrix pair for a perspective camera. SetTargetView either applies a
 * view at once or stores it as a target that Update eases toward on each call. The easing goes
 * through the private SetView, which rebuilds the view matrix and recomputes yaw. BoostFov sets a
 * target widening of the field of view, which Update eases in and back out, rebuilding the
 * projection while the boost is active.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace BradaDex
{
    public class Camera
    {
        /// <summary>
        /// Extra field of view in radians added to mFOV, and the value it is eased toward; when
        /// both are zero the base projection is in use.
        /// </summary>
        private float mFOVBoost = 0;
        private float mFOVBoostTarget = 0;

        public Matrix mViewMatrix;
        public Matrix mProjectionMatrix;

        public float mCurrYaw = 0.0f;

        public Vector3 mCurrFrom;
        public Vector3 mCurrAt;
        public Vector3 mCurrUp;

        public Vector3 mTargetFrom;
        public Vector3 mTargetAt;
        public Vector3 mTargetUp;

        private float mFOV;
        private float mNearClip;
        private float mFarClip;
        private float mAspectRatio;

        private InterpType mInterpType = InterpType.None;

        public Camera(float fov, float aspectRatio, float nearClip, float farClip)
        {
            Vector3 from = new Vector3(0, 60.0f, 160.0f);
            Vector3 at = new Vector3(0, 50.0f, 0);
            SetTargetView(from, at, Vector3.Up,InterpType.None);

            mFOV = fov;
            mNearClip = nearClip;
            mFarClip = farClip;
            mAspectRatio = aspectRatio;

            mProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(fov, aspectRatio, nearClip, farClip);
        }

        public enum InterpType
        {
            SlowIn,
            None
        }

        public Vector3 GetForward()
        {
            // Points from the look-at point back toward the eye, flattened onto the ground plane.
            // The default view from (0, 60, 160) at (0, 50, 0) gives (0, 0, 1).
            Vector3 fwd = mCurrFrom - mCurrAt;
            fwd.Y = 0;
            fwd.Normalize();
            return fwd;
        }

        public Vector3 GetRight()
        {
            // Up crossed with (0, 0, 1) gives (1, 0, 0).
            return Vector3.Cross(Vector3.Up, GetForward());

        }

        public Vector3 GetUp()
        {
            return Vector3.Up;
        }

        public Vector3 GetPosition() {
            return mCurrFrom;
        }

        public float GetYaw()
        {
            return mCurrYaw;
        }

        public void SetTargetView(Vector3 from, Vector3 at, Vector3 up, InterpType interpType)
        {
            mInterpType = interpType;
            mTargetFrom = from;
            mTargetAt = at;
            mTargetUp = up;

            if (mInterpType == InterpType.None)
            {
                //If no interp type, take effect now.
                SetView(from, at, up);
            }
        }

        public void Update(double dt)
        {
            if (InterpType.None == mInterpType && mFOVBoost == 0 && mFOVBoostTarget == 0)
            {
                // With interpolation None and no field-of-view boost there is nothing to advance.
                return;
            }

            switch (mInterpType)
            {
                case InterpType.SlowIn:
                    // Moves 7.5% of the remaining distance on each call, whatever dt is, so the
                    // view approaches the target without reaching it exactly.
                    float lerp = 0.075f;
                    Vector3 from = mCurrFrom + (mTargetFrom - mCurrFrom) * lerp;
                    Vector3 at = mCurrAt + (mTargetAt - mCurrAt) * lerp;
                    Vector3 up = mCurrUp + (mTargetUp - mCurrUp) * lerp;
                    SetView(from, at, up);
                    break;
                default:
                    break;
            }

            if (mFOVBoost > 0 || mFOVBoostTarget > 0) {
                // The projection uses the boost from before this call's easing step, so it trails
                // the eased value by one call.
                mProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(mFOV + mFOVBoost, mAspectRatio, mNearClip, mFarClip);
                mFOVBoost += (mFOVBoostTarget - mFOVBoost) * 0.05f;

                // Snaps a decaying boost to zero so the early return at the top of Update can stop
                // further work.
                if (mFOVBoostTarget == 0 && mFOVBoost < 0.001f) {
                    mFOVBoost = 0;
                }
            }
        }

        public void BoostFov(float fov) {
            mFOVBoostTarget = fov;
        }

        private void SetView(Vector3 from, Vector3 at, Vector3 up)
        {
            mCurrFrom = from;
            mCurrAt = at;
            mCurrUp = up;

            mViewMatrix = Matrix.CreateLookAt(from, at, up);

            Vector3 fwd = GetForward();
            // Yaw about the Y axis in radians; the default view gives atan2(0, 1) = 0.
            mCurrYaw = (float)Math.Atan2(fwd.X, fwd.Z);
        }
    }
}
