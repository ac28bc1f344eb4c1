/*
 * Defines pooled game objects that fall, roll, hop, spin or walk, collide as spheres or
 * axis-aligned boxes, and grow by absorbing other actors. A static array hands out actors through
 * GetNewActor, and Setup then fills one in from a description, another actor or explicit values,
 * deriving bounds, mass and matrices from the model. Each frame UpdatePhysics dispatches on
 * control and move type, and PostPhysicsUpdate applies deceleration and collision timers.
 * Intersects, IsInside and BounceOff resolve contacts, while SetTransformParent attaches one actor
 * to another and raises the parent's mass and scale. Position and matrices are written through
 * CreateWorldMatrix, and transformed bounds and the render matrix stay cached until
 * MarkTransformsAsDirty clears them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace BradaDex
{
    public class Actor
    {
        /// <summary>
        /// Selects the per-frame routine UpdatePhysics runs for system-controlled actors; Roll and
        /// Bounce both go through UpdateMoveBounce, and Count has no case in the dispatch.
        /// </summary>
        public enum MoveType : int
        {
            Fixed,
            Idle,
            SpinIdle,
            Roll,
            WalkRandom,
            Bounce,
            FlipFall,
            Count,
        };

        /// <summary>
        /// Sphere uses mBoundingSphere and AxisBox uses mBoundingBox for collision, containment,
        /// foot offset and mass; Setup chooses Sphere only for the ball model.
        /// </summary>
        public enum CollisionType : int
        {
            Sphere,
            AxisBox,
        }

        /// <summary>
        /// Kinds of squash-and-stretch scaling; StartSquashAnim gives each its duration and
        /// UpdateSquashAnim shapes its curve, while None leaves the render transform unsquashed.
        /// </summary>
        public enum SquashAnim : int
        {
            None,
            Jump,
            Pickup,
            IgnoreMass,
            Land,
            Poop,
            ChangeSkin,
        };

        /// <summary>
        /// Controller1 actors take the rolling path in UpdatePhysics, get landing squashes and may
        /// pulse with IgnoreMass; System actors follow their MoveType instead.
        /// </summary>
        public enum ControlType : int
        {
            Controller1,
            System,
            Count,
        };

        /// <summary>
        /// Bit flags tested with a bitwise and; Default turns on both shadow casting and clamping
        /// to the stage, and is the value mFlags holds before Setup.
        /// </summary>
        [Flags]
        public enum ActorFlags : int
        {
            None = 0,
            CastsShadow = (1 << 0),
            ClampPositionToStage = (1 << 1),
            Default = CastsShadow | ClampPositionToStage,
        }

        /// <summary>
        /// Fraction of a child's mass added to the parent in AddTransformChild, so absorbing an
        /// actor of mass 16 adds 2.
        /// </summary>
        public const float MASS_GAIN_RATE = .125f;
        /// <summary>
        /// Used twice: as the largest half-side of a random walking square and as the cap on upward
        /// velocity from water buoyancy.
        /// </summary>
        public const float MAX_WALK_DIST = 500;
        /// <summary>
        /// Vertical acceleration in units per second squared, applied as GRAVITY * dt; HitGround
        /// also uses it as the downward speed at which a landing bounces.
        /// </summary>
        public const float GRAVITY = -500;

        /// <summary>
        /// Initial pool length; the pool doubles from here and never shrinks, because ResetPool
        /// reuses the current sMaxSceneActors.
        /// </summary>
        private const int STARTING_ACTOR_COUNT = 512;

        private static int sMaxSceneActors = STARTING_ACTOR_COUNT;
        /// <summary>
        /// Holds a pre-built Actor in every slot up to sMaxSceneActors; it is created on the first
        /// GetNewActor call.
        /// </summary>
        private static Actor[] sActorPool = null;
        /// <summary>
        /// Number of slots handed out; the next GetNewActor returns the actor at index sActorCount.
        /// </summary>
        private static int sActorCount = 0;


        public ActorFlags mFlags = ActorFlags.Default;

        /// <summary>
        /// Model and texture start at their Count values until Setup assigns real ones.
        /// </summary>
        ModelManager.ModelType mModelType = ModelManager.ModelType.Count;
        TextureManager.TextureType mTextureType = TextureManager.TextureType.Count;
        public ControlType mControlType = ControlType.System;
        public MoveType mMoveType = MoveType.Idle;

        /// <summary>
        /// Holds the actor's world-space position; CreateWorldMatrix is the only place in this
        /// class that writes it, after optional stage clamping.
        /// </summary>
        class PhysicsData
        {
            Vector3 mPosition;

            public Vector3 GetPosition()
            {
                return mPosition;
            }
            public void SetPosition(Vector3 position)
            {
                mPosition = position;
            }
        };
        PhysicsData mPhysicsData = new PhysicsData();

        /// <summary>
        /// Fraction of downward speed returned as upward speed when HitGround registers a hard
        /// landing; zero disables bouncing.
        /// </summary>
        float mBounciness = .5f;

        /// <summary>
        /// mMoveDirection is the normalized heading the rolling path uses; it is taken from the raw
        /// mDesiredMoveDirection only when that is longer than .01.
        /// </summary>
        public Vector3 mMoveDirection = Vector3.Right;
        public Vector3 mDesiredMoveDirection = Vector3.Right;
        public float mScale = 1;        
        /// <summary>
        /// Current speed; the rolling path treats it as a rotation rate, the walking path as units
        /// per second, SetSpeed raises it and PostPhysicsUpdate lowers it.
        /// </summary>
        public float mSpeed = 1;
        /// <summary>
        /// mSpeedMod eases toward the pivot slow-down ratio and mSpeedDashMod toward
        /// mTargetSpeedDashMod, each closing 15% of the gap per UpdatePhysics call.
        /// </summary>
        float mSpeedMod = 1;
        float mSpeedDashMod = 1;
        float mTargetSpeedDashMod = 1;
        public float mMaxSpeed = 1;
        public float mJumpPower = 100;
        /// <summary>
        /// Sideways tilt angle in radians for walking actors; mWalkTiltDirection is +1 or -1 and
        /// flips on each landing.
        /// </summary>
        float mWalkTilt = 0;
        float mWalkTiltDirection = 1;
        /// <summary>
        /// Vertical velocity in units per second, positive upward.
        /// </summary>
        float mYVelocity = 0;

        /// <summary>
        /// Orientation only, without scale or translation; CreateWorldMatrix combines it with
        /// mScale and the position.
        /// </summary>
        Matrix mRotationMatrix;

        /// <summary>
        /// mWorldMatrix includes mScale and mWorldMatrixNoScale does not; for an attached actor
        /// mWorldMatrix is relative to the parent's unscaled world matrix.
        /// </summary>
        Matrix mWorldMatrix;
        Matrix mWorldMatrixNoScale;
        /// <summary>
        /// Extra per-axis model scale applied in the render transform and to custom-model bounds,
        /// but not in the world matrix.
        /// </summary>
        public Matrix mModelScaleMatrix;

        /// <summary>
        /// Horizontal length of the last rolling step taken on the ground; reused while airborne so
        /// the ball keeps its ground speed.
        /// </summary>
        float mLastDeltaMag = 0;
        /// <summary>
        /// Squash-and-stretch scale from UpdateSquashAnim, used by GetRenderTransform only while an
        /// animation runs and the actor has no parent.
        /// </summary>
        Matrix mVisualScaleMatrix = Matrix.Identity;

        Actor mTransformParent = null;

        /// <summary>
        /// Set by a jump started in the air and cleared by HitGround, which allows exactly one
        /// extra jump while airborne.
        /// </summary>
        bool mDidDoubleJump = false;

        /// <summary>
        /// mSquashTime is the current animation's full duration and mSquashAnimTimeLeft counts it
        /// down; their ratio drives the curve.
        /// </summary>
        float mSquashTime = 1;
        float mSquashIntensity = 1;

        SquashAnim mSquashAnim = SquashAnim.None;
        float mSquashAnimTimeLeft = 0;

        public CollisionType mCollisionType = CollisionType.AxisBox;
        /// <summary>
        /// Radius around the position that encloses the actor and, after AddTransformChild, its
        /// children too; Intersects uses it for an early rejection.
        /// </summary>
        public float mOuterRadius;

        /// <summary>
        /// Local-space bounds from the model; the Transformed copies are world-space results cached
        /// until their dirty flags are set.
        /// </summary>
        public BoundingSphere mBoundingSphere;
        public BoundingSphere mTransformedBoundingSphere;
        bool mTransformedBoundingSphereIsDirty = true;

        public BoundingBox mBoundingBox;
        public BoundingBox mTransformedBoundingBox;
        bool mTransformedBoundingBoxIsDirty = true;

        /// <summary>
        /// Final model-to-world matrix for drawing, rebuilt lazily by GetRenderTransform.
        /// </summary>
        private Matrix mRenderTransform;
        bool mRenderTransformIsDirty = true;

        /// <summary>
        /// mOriginalMass comes from the actor's own volume; mMass also includes mass gained from
        /// children and decides pickups and growth.
        /// </summary>
        public float mOriginalMass;
        public float mMass;

        /// <summary>
        /// The actor or sticky child that reaches lowest, as chosen by UpdatePivotActor; Setup
        /// points it at the actor itself.
        /// </summary>
        public Actor mPivotActor = null;
        /// <summary>
        /// Actors attached through SetTransformParent; this class never removes them, it only marks
        /// them unsticky or free.
        /// </summary>
        List<Actor> mTransformChildren = new List<Actor>();
        public bool mOnGround = false;
        public bool mInWater = false;
        /// <summary>
        /// Set by UpdatePhysics on ground contact or by InWaterUpdate so PostPhysicsUpdate
        /// decelerates; the next UpdatePhysics clears it.
        /// </summary>
        public bool mSlowDown = false;
        /// <summary>
        /// Only sticky children take part in pivot selection and in child collision tests.
        /// </summary>
        public bool mSticky = true;
        private CustomModel mCustomModel = null;
        private string mName = null;
        /// <summary>
        /// Seconds until mIsCollidable is restored; see SetCollisionDelay.
        /// </summary>
        public float mCollisionDelay = 0;

        /// <summary>
        /// Walking state: unit direction toward the current target node, the loop of nodes from
        /// CreateLoopedWalkingPath, the target's index, and seconds until the next node is chosen.
        /// </summary>
        Vector3 mCurrWalkingDir = new Vector3();
        List<Vector3> mWalkingPath = null;
        int mCurrWalkingPathNode = 0;
        float mWalkTime = 0;

        public bool mIsCollidable = true;

        MaterialManager.MaterialID mMaterial = MaterialManager.MaterialID.Default;
        public Color mColor = Color.White;

        public bool mDebugIntersectedThisFrame = false;
        public bool mDebugOuterIntersectedThisFrame = false;

        /// <summary>
        /// mFree marks an actor swallowed by its parent; mUniqueID is the pool index from
        /// GetNewActor; mFaceCamera makes the move routines turn the actor to the camera's yaw.
        /// </summary>
        public bool mFree = false;
        public int mUniqueID = -1;
        public int mTag = 0;
        public bool mCanSwim = true;
        public bool mFaceCamera = false;

        /// <summary>
        /// Base sound ID and the number of consecutive variants GetSound chooses from.
        /// </summary>
        public int mSoundID = (int)SoundManager.SoundType.pickup0;
        public int mSoundCount = 4;

        private float mShininess = .5f;
        private float mVelvet = 1.5f;
        private float mBillboardBoost;

        /// <summary>
        /// List links cleared by Setup; nothing else in this class reads them.
        /// </summary>
        public Actor mXDirNext = null;
        public Actor mXDirPrev = null;
        public Actor mNextChildAdded = null;

        /// <summary>
        /// Private, so actors are only created inside the pool.
        /// </summary>
        private Actor()
        {
        }

        public static int GetNumActors()
        {
            return sActorCount;
        }

        public static int GetActorBufferSize()
        {
            return sMaxSceneActors;
        }

        /// <summary>
        /// Hands out the next unused slot and grows the pool before the count can run past it. With
        /// 512 slots, taking index 511 makes sActorCount 512, so the array doubles to 1024: the
        /// first 512 references are copied, so actors already handed out stay the same objects, and
        /// slots 512 to 1023 get new actors. The actor is not set up here; callers fill it through
        /// Setup.
        /// </summary>
        public static Actor GetNewActor()
        {
            if (sActorPool == null)
            {
                ResetPool();
            }

            int count = sActorCount;
            sActorCount++;

            if (sActorCount == sMaxSceneActors)
            {
                int oldBufferSize = sMaxSceneActors;
                sMaxSceneActors *= 2;
                Actor[] newActorPool = new Actor[sMaxSceneActors];
                int actorIndex;
                for (actorIndex = 0; actorIndex < oldBufferSize; actorIndex++)
                {
                    newActorPool[actorIndex] = sActorPool[actorIndex];
                }
                for (; actorIndex < sMaxSceneActors; actorIndex++)
                {
                    newActorPool[actorIndex] = new Actor();
                }

                sActorPool = newActorPool;
            }

            // mUniqueID equals the pool index, which UpdateMoveFlipFall also uses as a yaw in
            // degrees.
            sActorPool[count].mUniqueID = count;

            return sActorPool[count];
        }

        /// <summary>
        /// Replaces every slot with a new Actor and restarts counting at zero; actors handed out
        /// earlier are no longer in the pool, and the array keeps any grown length.
        /// </summary>
        public static void ResetPool()
        {
            sActorPool = new Actor[sMaxSceneActors];
            for (int i = 0; i < sMaxSceneActors; i++)
            {
                sActorPool[i] = new Actor();
            }
            sActorCount = 0;
        }

        /// <summary>
        /// Builds an actor from a description, multiplying its scale by scaleMod, so 2 times .5
        /// gives 1. The fields set after the main Setup call override its defaults, such as the
        /// bounciness it resets to .5, and SetMoveType runs after the position is set, so a walking
        /// path is centred on it.
        /// </summary>
        public void Setup(ActorDescription desc, Vector3 pos, Vector3 startingRot, float scaleMod)
        {
            float modifiedScale = desc.mScale * scaleMod;

            Setup(desc.mActorFlags, desc.mModelType, desc.mTextureType, ControlType.System, pos, startingRot, modifiedScale, desc.mModelScale, desc.mSpeed, desc.mCollidable, desc.mBoundingSphereModifier, desc.mName, desc.mCustomModel, desc.mMaterial, desc.mColor);

            mSoundID = desc.mSoundID;
            mSoundCount = desc.mSoundCount;

            SetMoveType(desc.mMoveType);
            SetBounciness(desc.mBounciness);
            mBillboardBoost = desc.mBillboardBoost;
            mShininess = desc.mShininess;
            mCanSwim = desc.mCanSwim;

            mFaceCamera = desc.mFaceCamera;
        }

        /// <summary>
        /// Same as the full Setup, with the default material and white color.
        /// </summary>
        public void Setup(ActorFlags actorFlags, ModelManager.ModelType modelType, TextureManager.TextureType textureType, ControlType controlType, Vector3 startingPos, Vector3 startingRot, float scale, Vector3 modelScale, float speed, bool collidable, float boundingSphereModifier, string name, CustomModel customModel)
        {
            Setup(actorFlags, modelType, textureType, controlType, startingPos, startingRot, scale, modelScale, speed, collidable, boundingSphereModifier, name, customModel, MaterialManager.MaterialID.Default, Color.White);
        }

        /// <summary>
        /// Copies another actor's setup. The main Setup gets zero rotation, unit model scale and a
        /// sphere modifier of 1; then the source's model scale matrix, rotation, bounding sphere
        /// and outer radius replace the derived values, and the world matrix is rebuilt so the
        /// copied rotation takes effect. Mass is derived inside the main Setup from the model's
        /// bounds, before the source's sphere is copied.
        /// </summary>
        public void Setup(Actor actor)
        {
            Setup(actor.mFlags, actor.GetModelType(), actor.mTextureType, actor.mControlType, actor.GetPosition(), Vector3.Zero, actor.mScale, Vector3.One, actor.mMaxSpeed, actor.mIsCollidable, 1, actor.mName, actor.mCustomModel, actor.mMaterial, actor.mColor);
            mModelScaleMatrix = actor.mModelScaleMatrix;
            mRotationMatrix = actor.mRotationMatrix;
            CreateWorldMatrix(GetPosition());

            mSoundID = actor.mSoundID;
            mSoundCount = actor.mSoundCount;

            SetMoveType(actor.mMoveType);
            mBounciness = actor.mBounciness;
            mBoundingSphere = actor.mBoundingSphere;
            mOuterRadius = actor.mOuterRadius;
            mBillboardBoost = actor.GetBillboardBoost();
            mShininess = actor.GetShininess();

            MarkTransformsAsDirty();
        }

        /// <summary>
        /// Main initializer, where step order matters: mFlags first so CreateWorldMatrix clamps by
        /// the new flags, mScale before mOuterRadius, rotation and model scale before
        /// CreateWorldMatrix and SetCustomModel, and the bounds before SetCollisionTypeAndMass
        /// derives mass from them.
        /// </summary>
        public void Setup(ActorFlags actorFlags, ModelManager.ModelType modelType, TextureManager.TextureType textureType, ControlType controlType, Vector3 startingPos, Vector3 startingRot, float scale, Vector3 modelScale, float speed, bool collidable, float boundingSphereModifier, string name, CustomModel customModel, MaterialManager.MaterialID material, Color color)
        {
            mFlags = actorFlags;
            mInWater = false;
            mPivotActor = this;
            mModelType = modelType;
            mTextureType = textureType;
            mControlType = controlType;
            mIsCollidable = collidable;
            mScale = scale;
            // Local bounds come from the model; only the sphere radius is scaled by
            // boundingSphereModifier.
            mBoundingSphere = ModelManager.GetModelManager().GetModel(mModelType).mBoundingSphere;
            mBoundingSphere.Radius *= boundingSphereModifier;
            mBoundingBox = ModelManager.GetModelManager().GetModel(mModelType).mBoundingBox;
            // Centre offset plus scaled radius: centre (0,1,0), radius 2 and scale 3 give 1 + 6 =
            // 7; the centre offset itself is not scaled.
            mOuterRadius = mBoundingSphere.Center.Length() + mBoundingSphere.Radius * mScale;

            mRotationMatrix = Matrix.CreateFromYawPitchRoll(startingRot.X, startingRot.Y, startingRot.Z);
            MarkTransformsAsDirty();

            // A zero model scale would collapse the model, so it falls back to 1 on every axis.
            if (Vector3.Zero == modelScale)
                modelScale = new Vector3(1);
            mModelScaleMatrix = Matrix.CreateScale(modelScale);
            CreateWorldMatrix(startingPos);

            mMaxSpeed = speed;
            // Overrides the field default of 100 for every actor that goes through this Setup.
            mJumpPower = 400;

            mLastDeltaMag = 0;
            mDidDoubleJump = false;

            mName = name;

            // Custom models replace the bounds just taken from ModelManager with ones computed
            // from their own vertices.
            if (ModelManager.IsCustomModel(modelType))
            {
                SetCustomModel(customModel);
            }

            // The ball model collides as a sphere and every other model as a box; mass is then
            // recomputed from the chosen shape.
            SetCollisionTypeAndMass((mModelType == ModelManager.ModelType.ball) ? CollisionType.Sphere : CollisionType.AxisBox);
            
            mMaterial = material;
            mColor = color;

            mBounciness = .5f;

            mXDirNext = null;
            mXDirPrev = null;
        }

        public void SetFlags(ActorFlags flags)
        {
            mFlags = flags;
        }

        /// <summary>
        /// Sound IDs are treated as consecutive integers: with fewer than two variants the base ID
        /// is returned, otherwise a random offset from RenroTro.GetRand(mSoundCount) is added;
        /// GetPickupSound casts the result back to SoundType.
        /// </summary>
        public int GetSound()
        {
            if (mSoundCount < 2)
            {
                return mSoundID;
            }
            else
            {
                return mSoundID + RenroTro.GetRand(mSoundCount);
            }
        }

        public void SetSound(int soundID, int soundCount)
        {
            mSoundID = soundID;
            mSoundCount = soundCount;
        }

        /// <summary>
        /// A freed actor never casts a shadow, whatever its flags.
        /// </summary>
        public bool CastsShadow()
        {
            if (IsFree())
                return false;
            return 0 < (mFlags & ActorFlags.CastsShadow);
        }

        /// <summary>
        /// The cached render transform and transformed bounds are recomputed on their next read.
        /// Anything that changes position, rotation, scale or model scale must call this, because
        /// CreateWorldMatrix does not.
        /// </summary>
        public void MarkTransformsAsDirty()
        {
            mRenderTransformIsDirty = true;
            mTransformedBoundingBoxIsDirty = true;
            mTransformedBoundingSphereIsDirty = true;
        }

        public void UpdateModelScale(Vector3 scale)
        {
            MarkTransformsAsDirty();
            mModelScaleMatrix = Matrix.CreateScale(scale);
        }

        public void StartSquashAnim(SquashAnim squashAnim)
        {
            StartSquashAnim(squashAnim, 1);
        }

        /// <summary>
        /// Starts or restarts an animation from its full duration. None and unlisted kinds keep the
        /// previous mSquashTime, so the countdown restarts at whatever duration was used last.
        /// </summary>
        public void StartSquashAnim(SquashAnim squashAnim, float intensity)
        {
            mSquashAnim = squashAnim;
            mSquashIntensity = intensity;
            switch ( squashAnim )
            {
            case SquashAnim.Jump:
                mSquashTime = .25f;
                break;
            case SquashAnim.Poop:
                mSquashTime = .5f;
                break;
            case SquashAnim.Land:
                mSquashTime = .25f;
                break;
            case SquashAnim.Pickup:
                mSquashTime = .5f;
                break;
            case SquashAnim.IgnoreMass:
                mSquashTime = .5f;
                break;
            case SquashAnim.ChangeSkin:
                mSquashTime = 0.25f;
                break;
            default:
                break;
            }

            mSquashAnimTimeLeft = mSquashTime;
        }

        /// <summary>
        /// Computes this frame's visual scale from the remaining fraction, then counts time down.
        /// distFromZero falls from 1 to 0, and the curve intensity * d * sin((d - .5) * PI) equals
        /// intensity at the start, 0 at d = .5, is negative between .5 and 0, and is 0 again at the
        /// end, so the shape overshoots and settles at unit scale.
        /// </summary>
        public void UpdateSquashAnim(float dt)
        {
            // On levels that ignore mass for pickup the player's animation is forced to IgnoreMass
            // every frame, and below it restarts whenever it runs out, so it pulses continuously.
            if (GameManager.GetCurrentLevelData().IgnoreMassForPickup() && mControlType == ControlType.Controller1)
            {
                mSquashAnim = SquashAnim.IgnoreMass;
            }

            if (mSquashAnim == SquashAnim.None)
                return;

            Vector3 visualScale = Vector3.One;
            float distFromZero = mSquashAnimTimeLeft / mSquashTime;

            switch (mSquashAnim)
            {
                // Jump with intensity 1 starts at Y 2 and X, Z .5, a tall stretch; at d = .25 the
                // offset is about -.18, giving Y .82 and X, Z 1.09.
                case SquashAnim.Jump:
                    {
                        float offsetY = mSquashIntensity * distFromZero * (float)Math.Sin((distFromZero - .5f) * Math.PI);
                        visualScale.Y = 1 + offsetY;
                        visualScale.X = 1 - .5f * offsetY;
                        visualScale.Z = 1 - .5f * offsetY;
                    }
                    break;
                // Poop scales every axis by a tenth of the offset: .9 at the start, then a slight
                // swell past 1 before settling.
                case SquashAnim.Poop:
                    {
                        float offsetX = mSquashIntensity * distFromZero * (float)Math.Sin((distFromZero - .5f) * Math.PI);
                        visualScale.Y = 1 - .1f * offsetX;
                        visualScale.X = 1 - .1f * offsetX;
                        visualScale.Z = 1 - .1f * offsetX;
                    }
                    break;
                // ChangeSkin and Land flatten vertically by the offset and widen horizontally by
                // half of it.
                case SquashAnim.ChangeSkin:
                    {
                        float offsetXZ = mSquashIntensity * distFromZero * (float)Math.Sin((distFromZero - .5f) * Math.PI);
                        visualScale.Y = 1 - 1.0f * offsetXZ;
                        visualScale.X = 1 + .5f * offsetXZ;
                        visualScale.Z = 1 + .5f * offsetXZ;
                    }
                    break;
                case SquashAnim.Land:
                    {
                        float offsetXZ = mSquashIntensity * distFromZero * (float)Math.Sin((distFromZero - .5f) * Math.PI);
                        visualScale.Y = 1 - offsetXZ;
                        visualScale.X = 1 + .5f * offsetXZ;
                        visualScale.Z = 1 + .5f * offsetXZ;
                    }
                    break;
                // Pickup grows uniformly by half the offset.
                case SquashAnim.Pickup:
                    {
                        float offsetXZ = mSquashIntensity * distFromZero * (float)Math.Sin((distFromZero - .5f) * Math.PI);
                        visualScale.Y = 1 + .5f * offsetXZ;
                        visualScale.X = 1 + .5f * offsetXZ;
                        visualScale.Z = 1 + .5f * offsetXZ;
                    }
                    break;
                // IgnoreMass uses sin(d * PI) instead, which is 0 at both ends and peaks at d = .5
                // with scale 1.25, so repeated restarts give a smooth pulse.
                case SquashAnim.IgnoreMass:
                    {
                        float offsetXZ = (float)Math.Sin(distFromZero * Math.PI);
                        visualScale.Y = 1 + .25f * offsetXZ;
                        visualScale.X = 1 + .25f * offsetXZ;
                        visualScale.Z = 1 + .25f * offsetXZ;
                    }
                    break;
                default:
                    break;
            }

            mVisualScaleMatrix = Matrix.CreateScale(visualScale);

            // Time is subtracted after the scale is computed, so the last frame can leave the
            // counter negative, which ends the animation below.
            mSquashAnimTimeLeft -= dt;

            if (mSquashAnimTimeLeft < 0)
            {
                if (GameManager.GetCurrentLevelData().IgnoreMassForPickup() && mControlType == ControlType.Controller1)
                {
                    StartSquashAnim(SquashAnim.IgnoreMass);
                }
                else
                {
                    // Ending restores identity visual scale; GetRenderTransform stops using it
                    // anyway once mSquashAnim is None.
                    mSquashAnimTimeLeft = 0;
                    mSquashAnim = SquashAnim.None;
                    mVisualScaleMatrix = Matrix.CreateScale(Vector3.One);
                }
            }
        }

        /// <summary>
        /// Builds bounds from the custom model's vertex positions, transformed by
        /// mModelScaleMatrix, which must already be set. An axis of zero thickness, such as a flat
        /// quad's Z, is widened by 1 on each side so the box has volume. The sphere sits at the box
        /// centre with a radius of half the average side: sides 4, 2 and 6 give radius 2.
        /// mOuterRadius is half the scaled diagonal, sqrt(56) / 2, about 3.74, at scale 1.
        /// </summary>
        public void SetCustomModel(CustomModel model)
        {
            mCustomModel = model;
            mBoundingBox = BoundingBox.CreateFromPoints(mCustomModel.GetPositions());
            mBoundingBox.Min = Vector3.Transform(mBoundingBox.Min, mModelScaleMatrix);
            mBoundingBox.Max = Vector3.Transform(mBoundingBox.Max, mModelScaleMatrix);

            if (mBoundingBox.Max.Z == mBoundingBox.Min.Z)
            {
                mBoundingBox.Min.Z -= 1;
                mBoundingBox.Max.Z += 1;
            }
            if (mBoundingBox.Max.X == mBoundingBox.Min.X)
            {
                mBoundingBox.Min.X -= 1;
                mBoundingBox.Max.X += 1;
            }
            if (mBoundingBox.Max.Y == mBoundingBox.Min.Y)
            {
                mBoundingBox.Min.Y -= 1;
                mBoundingBox.Max.Y += 1;
            }

            mBoundingSphere.Center = (mBoundingBox.Max + mBoundingBox.Min) * .5f;
            Vector3 bboxDimensions = (mBoundingBox.Max - mBoundingBox.Min);
            mBoundingSphere.Radius = .5f * (bboxDimensions.X + bboxDimensions.Y + bboxDimensions.Z) / 3.0f;
            mOuterRadius = bboxDimensions.Length() * mScale * .5f;
            MarkTransformsAsDirty();
        }

        /// <summary>
        /// Sets the shape and derives mass from its scaled volume, then resets mMass to that value,
        /// discarding any mass gained from children.
        /// </summary>
        public void SetCollisionTypeAndMass(CollisionType collisionType)
        {
            mCollisionType = collisionType;
            if (mCollisionType == CollisionType.Sphere)
            {
                float radius = mScale * mBoundingSphere.Radius;
                mOriginalMass = GetMassFromRadius(radius);
            }
            else
            {
                BoundingBox bbox = mBoundingBox;
                bbox.Min *= mScale;
                bbox.Max *= mScale;
                mOriginalMass = GetMassFromBBox(ref bbox);
            }
            mMass = mOriginalMass;
        }

        public void SetName(string name)
        {
            mName = name;
        }

        /// <summary>
        /// Sets both masses directly, bypassing the volume rule.
        /// </summary>
        public void ForceSetMass(float mass)
        {
            mOriginalMass = mass;
            mMass = mass;
        }

        public CustomModel GetCustomModel()
        {
            return mCustomModel;
        }

        /// <summary>
        /// Mass grows with the cube of the radius: radius 2 gives 8 times the constant, about
        /// 33.51. GetRadiusFromMass inverts this with the same constant.
        /// </summary>
        private float GetMassFromRadius(float radius)
        {
            return radius * radius * radius * 4.1887902047864f;
        }

        /// <summary>
        /// Box volume with each non-positive side counted as 1, so a flat or inverted box still
        /// gets a positive mass: sides 2, 3 and 0 give 6.
        /// </summary>
        private float GetMassFromBBox(ref BoundingBox bbox)
        {
            Vector3 dims = bbox.Max - bbox.Min;

            if (dims.X <= 0)
            {
                dims.X = 1;
            }
            if (dims.Y <= 0)
            {
                dims.Y = 1;
            }
            if (dims.Z <= 0)
            {
                dims.Z = 1;
            }

            return dims.X * dims.Y * dims.Z;
        }

        /// <summary>
        /// Cube root computed as exp(log(x) / 3): mass 33.51 gives radius 2, and mass 0 gives 0
        /// because the logarithm is negative infinity.
        /// </summary>
        static private float GetRadiusFromMass(float mass)
        {
            return (float)(Math.Exp(Math.Log(mass / 4.1887902047864) / 3));
        }

        public void SetIsCollidable( bool value )
        {
            mIsCollidable = value;
        }

        public void SetDesiredDirection(Vector3 dir)
        {
            mDesiredMoveDirection = dir;
        }

        /// <summary>
        /// Water and ground always allow a jump; in the air only one jump is allowed until
        /// HitGround resets mDidDoubleJump.
        /// </summary>
        public bool CanJump()
        {
            if (mInWater)
                return true;
            if (mOnGround)
                return true;
            if (!mDidDoubleJump)
                return true;
            return false;
        }

        /// <summary>
        /// Jump strength grows with the square root of scale, capped at 1.25: with the jump power
        /// of 400 from Setup, scale 4 gives 500 and scale .25 gives 200.
        /// </summary>
        public void Jump()
        {
            if (CanJump())
            {
                // A jump started in the air uses up the double jump.
                if (!mOnGround)
                {
                    mDidDoubleJump = true;
                }
                mOnGround = false;
                float forceMod = (float)Math.Sqrt(mScale);
                if (forceMod > 1.25f)
                    forceMod = 1.25f;
                mYVelocity = mJumpPower * forceMod;

                SoundManager.GetSoundManager().Play(SoundManager.SoundType.jump0);

                StartSquashAnim(SquashAnim.Jump);
            }
        }

        /// <summary>
        /// Launches the actor upward at 120 plus 30 times a random factor and adds a light landing
        /// squash; bouncing and walking actors call it on ground contact.
        /// </summary>
        public void Bounce()
        {
            StartSquashAnim(SquashAnim.Land, .3f);

            mOnGround = false;
            mYVelocity = 120 + 30 * RenroTro.GetRandZeroToOne();
        }

        /// <summary>
        /// Finds which part of the actor reaches lowest below its centre: the actor's own radius,
        /// or for each sticky child the distance from this centre down to the bottom of the child's
        /// sphere. Own radius 10 and a child centred 12 below with radius 3 give 15, so the child
        /// becomes the pivot. groundOffset is how far the centre must stay above the ground;
        /// rotationOffset is the rolling radius, which equals the pivot distance only on the
        /// ground.
        /// </summary>
        public void UpdatePivotActor(out bool pivotChanged, out float groundOffset, out float rotationOffset)
        {
            Actor oldPivot = mPivotActor;
            float radius = GetTransformedBoundingSphere().Radius;
            float offset = radius;

            // Reset to the actor itself on each call, so a child that no longer reaches lowest
            // stops being the pivot.
            mPivotActor = this;
            Vector3 position = GetPosition();

            foreach (Actor child in mTransformChildren)
            {
                if (!child.IsSticky())
                    continue;

                BoundingSphere bsphere = child.GetTransformedBoundingSphere();
                float localOffset = position.Y - bsphere.Center.Y + bsphere.Radius;
                if (localOffset > offset)
                {
                    offset = localOffset;
                    mPivotActor = child;
                }
            }

            pivotChanged = (oldPivot != mPivotActor);

            groundOffset = offset;
            if (mOnGround)
                rotationOffset = offset;
            else
                rotationOffset = radius;
        }

        /// <summary>
        /// Mass-weighted average of world positions, using the actor's own mOriginalMass so child
        /// mass already folded into mMass is not counted again. Own mass 10 at the origin and one
        /// child of mass 10 at (4,0,0) give (2,0,0).
        /// </summary>
        public Vector3 GetCenterOfMass()
        {
            float massSum = mOriginalMass;

            foreach (Actor child in mTransformChildren)
            {
                massSum += child.mMass;
            }

            float massSumInv = 1 / massSum;

            Vector3 vec = GetWorldTransform().Translation;
            float fracValue = mOriginalMass * massSumInv;
            Vector3 com = vec * fracValue;

            foreach (Actor child in mTransformChildren)
            {
                vec = child.GetWorldTransform().Translation;
                fracValue = child.mMass * massSumInv;
                com += vec * fracValue;
            }

            return com;
        }

        /// <summary>
        /// After an update that set mSlowDown, speed drops by twice mMaxSpeed per second, halved in
        /// water: max speed 5 and dt .1 remove 1 on the ground or .5 in water, never below 0. Then
        /// the timer from SetCollisionDelay runs and makes the actor collidable again once it
        /// reaches zero.
        /// </summary>
        public void PostPhysicsUpdate( float dt )
        {
            if (mSlowDown)
            {
                float slowDown = mMaxSpeed * 2.0f;
                
                if ( mInWater )
                {
                    slowDown *= .5f;
                }
                
                mSpeed -= dt * slowDown;
                if (mSpeed < 0)
                {
                    mSpeed = 0;
                }
            }

            if (mCollisionDelay > 0)
            {
                mCollisionDelay -= dt;
                if (mCollisionDelay <= 0)
                {
                    mIsCollidable = true;
                }
            }
        }

        /// <summary>
        /// Height of the actor's lowest point relative to its centre, negative when below; callers
        /// place the centre at ground level minus this. A sphere of radius 2 at scale 3 gives -6,
        /// so it rests 6 above the ground.
        /// </summary>
        public float GetFootOffset()
        {
            switch (mCollisionType)
            {
                case CollisionType.Sphere:
                    return -(mBoundingSphere.Radius * mScale);
                case CollisionType.AxisBox:
                    return mBoundingBox.Min.Y * mScale;
                default:
                    return 0;
            };
        }

        /// <summary>
        /// Walking update: waddle tilt, gravity and water, ground contact, then a step toward the
        /// current path node. It needs mWalkingPath, which SetMoveType(WalkRandom) builds.
        /// </summary>
        public void UpdateMoveWalk(float dt)
        {
            Vector3 playerPos = GetPosition();
            mSpeed = mMaxSpeed;

            // Tilt changes at 3π/4 radians per second in the current direction; without water it
            // is held within ±3π/20, and HitGround flips the direction on each landing.
            mWalkTilt += (float)((3 * Math.PI / 4.0f) * dt * mWalkTiltDirection);
            if (!GameManager.GetCurrentLevelData().HasWater())
            {
                if (mWalkTilt < -(float)((3 * Math.PI / 20.0f)))
                {
                    mWalkTilt = -(float)((3 * Math.PI / 20.0f));
                }
                if (mWalkTilt > (float)((3 * Math.PI / 20.0f)))
                {
                    mWalkTilt = (float)((3 * Math.PI / 20.0f));
                }
            }
            mRotationMatrix = Matrix.CreateRotationZ(mWalkTilt);
            if (mFaceCamera)
            {
                mRotationMatrix *= Matrix.CreateRotationY(GameManager.GetCamera().GetYaw());
                RenroTro.CleanUpRotationMatrix(ref mRotationMatrix);
            }

            // Ground and water state are cleared here and found again this frame by HitGround and
            // InWaterUpdate.
            mOnGround = false;
            mInWater = false;
            float offset = GetFootOffset();

            mYVelocity += GRAVITY * dt;
            if (mCanSwim && GameManager.HasWater() && playerPos.Y < GameManager.GetWaterLevel())
            {
                InWaterUpdate(dt, GameManager.GetWaterLevel() - playerPos.Y);
            }

            playerPos.Y += mYVelocity * dt;
            if (playerPos.Y < GameManager.GetGroundLevel() - offset)
            {
                playerPos.Y = GameManager.GetGroundLevel() - offset;
                // HitGround runs only while falling, so an actor clamped up to the ground while
                // rising keeps its velocity.
                if (mYVelocity < 0)
                    HitGround();
            }

            // When the timer runs out the next node is chosen, wrapping to 0, and a new timer of 3
            // plus four times a random factor is drawn. The direction points from the current
            // position to that node; closer than about .03 units it falls back to Vector3.Right
            // instead of normalizing a near-zero vector.
            mWalkTime -= dt;
            if (mWalkTime <= 0)
            {
                mCurrWalkingPathNode++;
                if (mCurrWalkingPathNode >= mWalkingPath.Count)
                {
                    mCurrWalkingPathNode = 0;
                }

                mWalkTime = 3 + RenroTro.GetRandZeroToOne() * 4;

                mCurrWalkingDir = mWalkingPath[mCurrWalkingPathNode] - playerPos;
                if (mCurrWalkingDir.LengthSquared() < .001f)
                {
                    mCurrWalkingDir = Vector3.Right;
                }
                else
                {
                    mCurrWalkingDir.Normalize();
                }
            }

            playerPos += mCurrWalkingDir * mSpeed * dt;
            CreateWorldMatrix(playerPos);
        }

        /// <summary>
        /// Replaces the orientation and rebuilds the world matrix at the current position, which
        /// CreateWorldMatrix may clamp.
        /// </summary>
        public void SetRotation(float yaw, float pitch, float roll)
        {
            mRotationMatrix = Matrix.CreateFromYawPitchRoll(yaw, pitch, roll);
            CreateWorldMatrix(GetPosition());
        }

        /// <summary>
        /// Rebuilds the world matrix at a new position without setting the cached transforms' dirty
        /// flags.
        /// </summary>
        public void Move(Vector3 position)
        {
            CreateWorldMatrix(position);
        }

        /// <summary>
        /// Keeps the actor still; only a camera-facing actor's yaw is refreshed.
        /// </summary>
        public void UpdateMoveFixed(float dt)
        {
            mYVelocity = 0;
            if (mFaceCamera)
            {
                mRotationMatrix = Matrix.CreateRotationY(GameManager.GetCamera().GetYaw());
            }
            CreateWorldMatrix(GetPosition());
        }
        /// <summary>
        /// Falls under gravity and lands only while moving down, settling at rest height through
        /// HitGround.
        /// </summary>
        public void UpdateMoveIdle(float dt)
        {
            Vector3 playerPos = GetPosition();
            mYVelocity += GRAVITY * dt;

            playerPos.Y += mYVelocity * dt;
            float offset = GetFootOffset();

            if (playerPos.Y < GameManager.GetGroundLevel() - offset && mYVelocity < 0)
            {
                playerPos.Y = GameManager.GetGroundLevel() - offset;
                HitGround();
            }
            if (mFaceCamera)
            {
                mRotationMatrix = Matrix.CreateRotationY(GameManager.GetCamera().GetYaw());
            }
            CreateWorldMatrix(playerPos);
        }
        /// <summary>
        /// Spins about the vertical axis at mMaxSpeed radians per second by appending a small
        /// rotation each frame; the accumulated matrix goes through RenroTro.CleanUpRotationMatrix
        /// every time.
        /// </summary>
        public void UpdateSpinIdle(float dt)
        {
            mYVelocity = 0;
            mRotationMatrix = mRotationMatrix * Matrix.CreateRotationY(mMaxSpeed * dt);
            RenroTro.CleanUpRotationMatrix(ref mRotationMatrix);
            CreateWorldMatrix(GetPosition());
        }
        /// <summary>
        /// Like UpdateMoveIdle, but landing calls Bounce, so the actor keeps hopping.
        /// </summary>
        public void UpdateMoveBounce(float dt)
        {
            Vector3 playerPos = GetPosition();
            mYVelocity += GRAVITY * dt;

            playerPos.Y += mYVelocity * dt;
            float offset = GetFootOffset();

            if (playerPos.Y < GameManager.GetGroundLevel() - offset && mYVelocity < 0)
            {
                playerPos.Y = GameManager.GetGroundLevel() - offset;
                Bounce();
            }
            if (mFaceCamera)
            {
                mRotationMatrix = Matrix.CreateRotationY(GameManager.GetCamera().GetYaw());
            }
            CreateWorldMatrix(playerPos);
        }


        /// <summary>
        /// Falls at GameManager.GetFallSpeed() with no acceleration and rests 1 unit above the
        /// ground, since the foot offset is fixed at -1. HitGround runs on every frame at or below
        /// that height.
        /// </summary>
        public void UpdateMoveFlipFall(float dt)
        {
            Vector3 playerPos = GetPosition();

            mYVelocity = GameManager.GetFallSpeed();

            playerPos.Y += mYVelocity * dt;
            float offset = -1;

            if (playerPos.Y < GameManager.GetGroundLevel() - offset)
            {
                playerPos.Y = GameManager.GetGroundLevel() - offset;
                HitGround();
            }

            // Pitch starts at 90 degrees at rest and rises 5 degrees per unit of height, so 18
            // units above rest gives 180. Yaw is the pool index in degrees, so actors face
            // different ways.
            float pitchDeg = 90 + (playerPos.Y - (GameManager.GetGroundLevel() - offset)) * 5;

            SetRotation(mUniqueID * RenroTro.DegToRad, pitchDeg * RenroTro.DegToRad, 0);

            // SetRotation already built a matrix at the old position; this rebuild uses the new
            // one.
            CreateWorldMatrix(playerPos);
        }

        /// <summary>
        /// Per-frame movement: system actors dispatch on mMoveType, while player actors roll like a
        /// ball whose contact point is the pivot from UpdatePivotActor.
        /// </summary>
        public void UpdatePhysics(float dt)
        {
            // Cleared every frame; ground contact or water sets it again for PostPhysicsUpdate.
            mSlowDown = false;

            if (mMoveType == MoveType.Fixed 
                && mTransformParent == null
                && mFaceCamera == false // billlboarding: need to check for direction changes!
                )
                return;

            // Attached actors follow their parent through GetWorldTransform, so their cached
            // bounds are dirtied even though they do not move by themselves.
            MarkTransformsAsDirty();

            if (mTransformParent != null)
                return;
            
            // System actors finish here after their squash update; the rest of the method is the
            // player's rolling path.
            if (mControlType == ControlType.System)
            {
                 switch (mMoveType)
                 {
                     case MoveType.Fixed:
                         UpdateMoveFixed(dt);
                         break;
                     case MoveType.Idle:
                         UpdateMoveIdle(dt);
                         break;
                     case MoveType.SpinIdle:
                         UpdateSpinIdle(dt);
                         break;
                     case MoveType.Roll:
                         UpdateMoveBounce(dt);
                         break;
                     case MoveType.WalkRandom:
                         UpdateMoveWalk(dt);
                         break;
                     case MoveType.Bounce:
                         UpdateMoveBounce(dt);
                         break;
                     case MoveType.FlipFall:
                         UpdateMoveFlipFall(dt);
                         break;
                 }

                UpdateSquashAnim(dt);

                return;
            }

            bool pivotChanged;
            float rollOffset, groundOffset;
            UpdatePivotActor(out pivotChanged, out groundOffset, out rollOffset);

            // Inputs shorter than .01 keep the previous heading, so the ball keeps rolling the
            // same way.
            Vector3 desiredMove = mDesiredMoveDirection;

            if (desiredMove.Length() > .01f)
            {
                desiredMove.Normalize();
                mMoveDirection = desiredMove;
            }

            // A pivot reaching beyond the actor's own radius slows rotation in proportion: radius
            // 10 and pivot offset 15 give .67. In the air the ratio is 1.
            float slowDown = GetTransformedBoundingSphere().Radius / rollOffset;
            if (!mOnGround)
            {
                slowDown = 1;
            }

            // Larger actors rotate more slowly: scale 4 gives sqrt 2, capped at 1.35, so sizeMod
            // is about .74, while scale .25 gives 2.
            float sizeMod = (float)Math.Sqrt(mScale);
            if (sizeMod > 1.35f)
                sizeMod = 1.35f;
            sizeMod = 1 / sizeMod;

            // Combined multiplier, reduced to 70% in water and capped at 2; adjustedSpeed is then
            // a rotation rate in radians per second.
            float modSum = mSpeedMod * mSpeedDashMod * sizeMod;
            if (mInWater)
            {
                modSum *= .7f;
            }
            if (modSum > 2)
            {
                modSum = 2;
            }
            float adjustedSpeed = mSpeed * modSum;
            // Both modifiers close 15% of the gap to their target per call, independent of dt.
            mSpeedMod += (slowDown - mSpeedMod) * .15f;
            mSpeedDashMod += (mTargetSpeedDashMod - mSpeedDashMod) * .15f;
            // The rotation axis is the move direction turned 90 degrees in the horizontal plane:
            // moving along +X gives the axis (0,0,-1).
            Matrix mat = Matrix.CreateFromAxisAngle(new Vector3() { X = mMoveDirection.Z, Y = 0, Z = -mMoveDirection.X }, 
                                                                    adjustedSpeed * dt);
            mRotationMatrix = mRotationMatrix * mat;
            RenroTro.CleanUpRotationMatrix(ref mRotationMatrix);
            
            // Rotating a point rollOffset above the contact by the same angle and keeping its
            // horizontal part gives how far a ball of that radius rolls without sliding, about
            // rollOffset times the sine of the angle: 10 * sin(.05) is about .5.
            Vector3 shift = new Vector3(0, rollOffset, 0);
            Vector3 newMove = Vector3.Transform(shift, mat);
            newMove.Y = 0;
            float deltaMagExtra = newMove.Length();
            // In the air the step keeps the length of the last ground step, so leaving the ground
            // does not change horizontal speed.
            if (!mOnGround && deltaMagExtra > 0 && mLastDeltaMag > 0)
            {
                newMove = newMove / deltaMagExtra;
                newMove = newMove * mLastDeltaMag;
            }

            Vector3 playerPos = GetPosition();
            playerPos.X += newMove.X;
            playerPos.Z += newMove.Z;

            mInWater = false;
            mYVelocity += GRAVITY * dt;
            if ( mCanSwim && GameManager.HasWater() && playerPos.Y < GameManager.GetWaterLevel() )
            {
                InWaterUpdate( dt, GameManager.GetWaterLevel() - playerPos.Y );
            }

            playerPos.Y += mYVelocity * dt;
            // The centre is held groundOffset above the ground, so the lowest part, possibly a
            // stuck child, touches it.
            if (playerPos.Y < groundOffset + GameManager.GetGroundLevel() && mYVelocity < 0)
            {
                playerPos.Y = groundOffset + GameManager.GetGroundLevel();
                HitGround();
            }
            // mLastDeltaMag is recorded only on the ground, which is what the airborne branch
            // above reuses.
            if (mOnGround)
            {
                mSlowDown = true;
                mLastDeltaMag = deltaMagExtra;
            }

            CreateWorldMatrix(playerPos);
            UpdateSquashAnim(dt);
        }

        /// <summary>
        /// Buoyancy grows with depth: 20 units under water with dt .1 adds 20 to the upward
        /// velocity, which is capped at 500.
        /// </summary>
        private void InWaterUpdate( float dt, float underWaterAmount )
        {
            mSlowDown = true;
            mInWater = true;
            mYVelocity += dt * 10 * underWaterAmount;
            if (mYVelocity > MAX_WALK_DIST)
            {
                mYVelocity = MAX_WALK_DIST;
            }
        }

        /// <summary>
        /// Resolves a ground contact. A player landing from the air gets a squash scaled by impact,
        /// velocity -600 giving 1.2, capped at 1.5. Falling at 500 or faster with nonzero
        /// bounciness reflects the velocity: -600 with bounciness .5 becomes 300 and the actor
        /// stays airborne. Otherwise downward motion stops and the actor is on the ground, except
        /// walkers, which always hop again.
        /// </summary>
        private void HitGround()
        {
            mDidDoubleJump = false;
            bool prevOnGround = mOnGround;
            float downward = (mYVelocity / GRAVITY); // landed with force
            if (!prevOnGround && mControlType == ControlType.Controller1)
            {
                if (downward > 1.5f)
                {
                    downward = 1.5f;
                }
                StartSquashAnim(SquashAnim.Land, downward);
            }

            if (mYVelocity <= GRAVITY && mBounciness != 0)
            {
                mYVelocity = -mYVelocity * mBounciness;
                mOnGround = false;
            }
            else
            {
                if (mYVelocity < 0)
                {
                    mYVelocity = 0;
                    mOnGround = true;
                }

                if (mMoveType == MoveType.WalkRandom)
                {
                    Bounce();
                    mOnGround = false;
                }
            }

            // A walker's first contact adds a light squash and reverses its tilt direction,
            // producing the side-to-side waddle.
            if (mMoveType == MoveType.WalkRandom && !prevOnGround)
            {
                StartSquashAnim(SquashAnim.Land, .3f);
                mWalkTiltDirection *= -1;
            }
        }

        public void ForceStop()
        {
            mSpeed = 0;
        }

        public void SetMaxSpeed(float maxSpeed)
        {
            mMaxSpeed = maxSpeed;
        }
        /// <summary>
        /// Only raises the speed, then caps it: speed 3 with max 5 stays 3 for SetSpeed(2) and
        /// becomes 5 for SetSpeed(8). The cap also applies when mSpeed already exceeds a lowered
        /// maximum.
        /// </summary>
        public void SetSpeed(float speed)
        {
            if (speed > mSpeed)
            {
                mSpeed = speed;
            }
            if (mSpeed > mMaxSpeed)
            {
                mSpeed = mMaxSpeed;
            }
        }

        /// <summary>
        /// Sets the dash target; UpdatePhysics eases mSpeedDashMod toward it.
        /// </summary>
        public void SetSpeedDashMod(float dashBoost)
        {
            mTargetSpeedDashMod = dashBoost;
        }

        /// <summary>
        /// Attaches this actor to a parent. Multiplying by the inverse of the parent's unscaled
        /// world matrix turns the current world matrix into a parent-relative one, so
        /// GetWorldTransform, which multiplies back by that matrix, places the actor where it was.
        /// The parent's scale is left out, so later parent growth does not move attached actors.
        /// The parent then registers the child and grows.
        /// </summary>
        public void SetTransformParent(Actor actor)
        {
            mTransformParent = actor;
            Matrix mat = actor.GetWorldTransformNoScale();
            Matrix matInv = new Matrix();
            Matrix.Invert(ref mat, out matInv);

            mWorldMatrix *= matInv;

            actor.AddTransformChild(this);
        }

        /// <summary>
        /// Extends the outer radius to cover the new child: outer radius 10 and a child 12 away
        /// with outer radius 3 give 15. The parent gains an eighth of the child's mass.
        /// </summary>
        public void AddTransformChild(Actor actor)
        {
            float dist = (GetPosition() - actor.GetPosition()).Length() + actor.mOuterRadius;
            if (mOuterRadius < dist)
                mOuterRadius = dist;

            mTransformChildren.Add(actor);
            mMass += (actor.mMass * (MASS_GAIN_RATE));
            // Scale is the mass-derived radius divided by the unscaled sphere radius, and the
            // world matrix is rebuilt with it.
            mScale = GetRadiusFromMass(mMass) / mBoundingSphere.Radius;
            CreateWorldMatrix(GetPosition());

            // Each child is re-tested with the actor temporarily 1.5 times larger. Children
            // touching that enlarged body stay sticky unless they lie fully inside the actor at
            // its real size, in which case they are freed; children out of reach become unsticky.
            // Freed children are skipped on later calls.
            float oldScale = mScale;
            float stickyScale = mScale * 1.5f;

            foreach (Actor child in mTransformChildren)
            {
                if (child.IsFree())
                    continue;

                mScale = stickyScale;
                MarkTransformsAsDirty();
                if (this == Actor.Intersects(this, child, false))
                {
                    mScale = oldScale;
                    MarkTransformsAsDirty();
                    if (IsInside(this, child))
                    {
                        child.SetSticky(false);
                        child.SetFree();
                    }
                    else
                        child.SetSticky(true);
                }
                else
                {
                    child.SetSticky(false);
                }
            }

            // Restores the real scale and invalidates bounds that were computed at the enlarged
            // scale.
            mScale = oldScale;
            MarkTransformsAsDirty();
        }

        public void SetSticky(bool value)
        {
            mSticky = value;
        }

        /// <summary>
        /// Disables collision for value seconds, after which PostPhysicsUpdate restores it. A value
        /// of zero or less leaves the actor non-collidable, since the countdown only runs while
        /// positive.
        /// </summary>
        public void SetCollisionDelay(float value)
        {
            mIsCollidable = false;
            mCollisionDelay = value;
        }

        public bool IsSticky()
        {
            return mSticky;
        }

        public Actor GetTransformParent()
        {
            return mTransformParent;
        }


        /// <summary>
        /// A non-collidable target can never be picked up; otherwise the level may ignore mass, or
        /// the picker must be strictly heavier, so equal masses fail.
        /// </summary>
        public bool CanPickup(Actor actor)
        {
            if (!actor.mIsCollidable)
                return false;
            return GameManager.IgnoreMassForPickup() || mMass > actor.mMass;
        }

        /// <summary>
        /// Pushes this actor out of another along the least penetrating direction and updates its
        /// position. Returns false only when the other actor is not collidable; every other case
        /// returns true, even when no push was applied.
        /// </summary>
        public bool BounceOff(Actor actor, Actor intersectingChild)
        {
            Vector3 playerPos = GetPosition();
            if (!actor.mIsCollidable)
                return false;
            mDebugIntersectedThisFrame = true;
            actor.mDebugIntersectedThisFrame = true;

            // Box actors compare world boxes; a sphere target is treated as the cube around it.
            if (mCollisionType == CollisionType.AxisBox)
            {
                BoundingBox bboxThis = GetTransformedBoundingBox();
                BoundingBox bboxOther = new BoundingBox();
                if (actor.mCollisionType == CollisionType.AxisBox)
                {
                    bboxOther = actor.GetTransformedBoundingBox();
                }
                else
                {
                    BoundingSphere bsphereOther = actor.GetTransformedBoundingSphere();
                    Vector3 dims = new Vector3(bsphereOther.Radius, bsphereOther.Radius, bsphereOther.Radius);
                    bboxOther = new BoundingBox(bsphereOther.Center - dims, bsphereOther.Center + dims);
                }

                // Each entry is the overlap along one direction; Y_POS is how far the other's top
                // reaches above this actor's bottom. This box spanning Y 9 to 11 and X, Z 0 to 2
                // against one spanning -5 to 5 with Y 0 to 10 gives Y_POS 1, Y_NEG 11, X and Z 5
                // and 7, so Y_POS wins and the actor rises 1.1 and lands.
                float[] overlapTests = new float[(int)Globals.CollisionDir.NUM_DIRECTIONS];

                overlapTests[(int)Globals.CollisionDir.Y_POS] = bboxOther.Max.Y - bboxThis.Min.Y;
                overlapTests[(int)Globals.CollisionDir.Y_NEG] = bboxThis.Max.Y - bboxOther.Min.Y;

                overlapTests[(int)Globals.CollisionDir.X_POS] = bboxOther.Max.X - bboxThis.Min.X;
                overlapTests[(int)Globals.CollisionDir.X_NEG] = bboxThis.Max.X - bboxOther.Min.X;

                overlapTests[(int)Globals.CollisionDir.Z_POS] = bboxOther.Max.Z - bboxThis.Min.Z;
                overlapTests[(int)Globals.CollisionDir.Z_NEG] = bboxThis.Max.Z - bboxOther.Min.Z;


                int correctionDir = -1;
                float correction = float.MaxValue;

                for (int i = 0; i < (int)Globals.CollisionDir.NUM_DIRECTIONS; i++)
                {
                    // take only the smallest overlap, and only if it's 
                    // in the positive direction
                    if (overlapTests[i] > 0 && overlapTests[i] < correction)
                    {
                        correctionDir = i;
                        correction = overlapTests[i];
                    }
                }
                // The .1 margin pushes slightly past contact. When no overlap is positive,
                // correctionDir stays -1 and the default case applies no shift.
                correction += .1f;

                switch ((Globals.CollisionDir)correctionDir)
                {
                    // Being pushed up onto the other actor counts as landing; being pushed down
                    // stops upward motion.
                    case Globals.CollisionDir.Y_POS:
                        playerPos.Y += correction;
                        HitGround();
                        break;
                    case Globals.CollisionDir.Y_NEG:
                        playerPos.Y -= correction;
                        if (mYVelocity > 0)
                            mYVelocity = 0;
                        break;
                    case Globals.CollisionDir.X_POS:
                        playerPos.X += correction;
                        if (mMoveDirection.X < 0)
                            break;
                        break;
                    case Globals.CollisionDir.X_NEG:
                        playerPos.X -= correction;
                        if (mMoveDirection.X > 0)
                            break;
                        break;
                    case Globals.CollisionDir.Z_POS:
                        playerPos.Z += correction;
                        if (mMoveDirection.Z < 0)
                            break;
                        break;
                    case Globals.CollisionDir.Z_NEG:
                        playerPos.Z -= correction;
                        if (mMoveDirection.Z > 0)
                            break;
                        break;
                    default:
                        break;
                }

                // The position is rewritten even without a shift, so stage clamping still applies.
                CreateWorldMatrix(playerPos);
            }
            else
            {
                    // Sphere actors measure overlap with the part that actually touched, which may
                    // be a stuck child returned by Intersects, but move the whole actor. Box
                    // targets attached to a parent get no push.
                    BoundingSphere bsphereThis = intersectingChild.GetTransformedBoundingSphere();
                    
                    if (actor.mCollisionType == CollisionType.AxisBox && actor.GetTransformParent() == null)
                    {
                        BoundingBox bboxOther = actor.GetTransformedBoundingBox();
                        float radius = bsphereThis.Radius;
                        float[] overlapTests = new float[(int)Globals.CollisionDir.NUM_DIRECTIONS];

                        // Same smallest-positive-overlap rule, with the sphere's extent taken as
                        // its centre plus or minus its radius on each axis.
                        overlapTests[(int)Globals.CollisionDir.Y_POS] = bboxOther.Max.Y - (bsphereThis.Center.Y - radius);
                        overlapTests[(int)Globals.CollisionDir.Y_NEG] = bsphereThis.Center.Y + radius - bboxOther.Min.Y;

                        overlapTests[(int)Globals.CollisionDir.X_POS] = bboxOther.Max.X - (bsphereThis.Center.X - radius);
                        overlapTests[(int)Globals.CollisionDir.X_NEG] = bsphereThis.Center.X + radius - bboxOther.Min.X;

                        overlapTests[(int)Globals.CollisionDir.Z_POS] = bboxOther.Max.Z - (bsphereThis.Center.Z - radius);
                        overlapTests[(int)Globals.CollisionDir.Z_NEG] = bsphereThis.Center.Z + radius - bboxOther.Min.Z;


                        int correctionDir = -1;
                        float correction = float.MaxValue;

                        for (int i = 0; i < (int)Globals.CollisionDir.NUM_DIRECTIONS; i++)
                        {
                            // take only the smallest overlap, and only if it's 
                            // in the positive direction
                            if (overlapTests[i] > 0 && overlapTests[i] < correction)
                            {
                                correctionDir = i;
                                correction = overlapTests[i];
                            }
                        }
                        correction += .1f;

                        switch ((Globals.CollisionDir)correctionDir)
                        {
                            case Globals.CollisionDir.Y_POS:
                                playerPos.Y += correction;
                                HitGround();
                                break;
                            case Globals.CollisionDir.Y_NEG:
                                playerPos.Y -= correction;
                                if (mYVelocity > 0)
                                    mYVelocity = 0;
                                break;
                            case Globals.CollisionDir.X_POS:
                                playerPos.X += correction;
                                if (mMoveDirection.X < 0)
                                    break;
                                break;
                            case Globals.CollisionDir.X_NEG:
                                playerPos.X -= correction;
                                if (mMoveDirection.X > 0)
                                    break;
                                break;
                            case Globals.CollisionDir.Z_POS:
                                playerPos.Z += correction;
                                if (mMoveDirection.Z < 0)
                                    break;
                                break;
                            case Globals.CollisionDir.Z_NEG:
                                playerPos.Z -= correction;
                                if (mMoveDirection.Z > 0)
                                    break;
                                break;
                            default:
                                break;
                        }

                        CreateWorldMatrix(playerPos);

                    }
                    else if (actor.mCollisionType == CollisionType.Sphere)
                    {
                        // Sphere pairs separate along the line between centres by the overlap plus
                        // .1: radii 3 and 2 with centres 4 apart give 1.1. A push pointing upward
                        // by more than .1 counts as landing.
                        BoundingSphere other = actor.GetTransformedBoundingSphere();
                        Vector3 shift = bsphereThis.Center - other.Center;
                        float length = shift.Length();
                        float overlap = bsphereThis.Radius + other.Radius + .1f - length;
                        if (overlap > .01f)
                        {
                            shift /= length;
                            playerPos += shift * overlap;
                            if (shift.Y > .1f)
                            {
                                HitGround();
                            }

                            CreateWorldMatrix(playerPos);
                        }
                    }
                }

            return true;
        }

        /// <summary>
        /// True only when the first actor's world volume fully contains the second's; touching or
        /// partial overlap gives false.
        /// </summary>
        public static bool IsInside(Actor actor1, Actor actor2)
        {
            if (actor1.mCollisionType == CollisionType.AxisBox)
            {
                BoundingBox bboxThis = actor1.GetTransformedBoundingBox();
                if (actor2.mCollisionType == CollisionType.AxisBox)
                {
                    BoundingBox bboxOther = actor2.GetTransformedBoundingBox();
                    if (bboxThis.Contains(bboxOther) == ContainmentType.Contains)
                        return true; 
                }
                else
                {
                    BoundingSphere other = actor2.GetTransformedBoundingSphere();
                    if (bboxThis.Contains(other) == ContainmentType.Contains)
                        return true;
                }
            }
            else if (actor1.mCollisionType == CollisionType.Sphere)
            {
                BoundingSphere bsphereThis = actor1.GetTransformedBoundingSphere();
                if (actor2.mCollisionType == CollisionType.AxisBox)
                {
                    BoundingBox bboxOther = actor2.GetTransformedBoundingBox();
                    if (bsphereThis.Contains(bboxOther) == ContainmentType.Contains)
                        return true;
                }
                else
                {
                    BoundingSphere other = actor2.GetTransformedBoundingSphere();
                    if (bsphereThis.Contains(other) == ContainmentType.Contains)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports which part of actor1 touches actor2: actor1 itself, one of its sticky children,
        /// or null. When several touch, the one whose centre is nearest actor2's centre wins;
        /// minOverlap holds that distance.
        /// </summary>
        public static Actor Intersects(Actor actor1, Actor actor2, bool checkChildren)
        {
            actor1.mDebugOuterIntersectedThisFrame = true;
            actor2.mDebugOuterIntersectedThisFrame = true;
            Globals.gDebugIntersectionTestCount++;
            float minOverlap = float.MaxValue;
            Actor bestActor = null;

            // A box actor1 gets a plain test of its own box; its children are never checked.
            if (actor1.mCollisionType == CollisionType.AxisBox)
            {
                BoundingBox bboxThis = actor1.GetTransformedBoundingBox();
                if (actor2.mCollisionType == CollisionType.AxisBox)
                {
                    BoundingBox bboxOther = actor2.GetTransformedBoundingBox();
                    if (bboxThis.Intersects(bboxOther))
                        return actor1;
                }
                else
                {
                    BoundingSphere other = actor2.GetTransformedBoundingSphere();
                    if (bboxThis.Intersects(other))
                        return actor1;
                }
                return null;
            }


            // Quick rejection for actors with children: outer radii 15 and 3 with centres 20 apart
            // give 400 > 324, so nothing can touch.
            if (actor1.mTransformChildren.Count > 0)
            {
                if (checkChildren)
                {
                    float distSum = actor1.mOuterRadius + actor2.mOuterRadius;
                    Vector3 dist = actor2.GetPosition() - actor1.GetPosition();
                    if (dist.LengthSquared() > distSum * distSum)
                        return null;
                }
            }

            BoundingSphere bsphereThis = actor1.GetTransformedBoundingSphere();

            // actor2's box is used only when actor2 is free-standing or attached to actor1.
            bool testAgainstOtherBBox = (actor2.mCollisionType == CollisionType.AxisBox);
            if (actor2.GetTransformParent() != actor1 && actor2.GetTransformParent() != null)
                testAgainstOtherBBox = false; // child of another actor, so skip test

            if (testAgainstOtherBBox)
            {
                BoundingBox otherBBox = actor2.GetTransformedBoundingBox();
                if (bsphereThis.Intersects(otherBBox))
                {
                    Vector3 shift = bsphereThis.Center - (otherBBox.Max + otherBBox.Min) * .5f;
                    float length = shift.Length();
                    if (length < minOverlap)
                    {
                        minOverlap = length;
                        bestActor = actor1;
                    }
                }

                // Without child checks only actor1's own sphere counts.
                if (!checkChildren)
                    return bestActor;

                foreach (Actor child in actor1.mTransformChildren)
                {
                    if (!child.IsSticky())
                        continue;

                    bsphereThis = child.GetTransformedBoundingSphere();
                    if (bsphereThis.Intersects(otherBBox))
                    {
                        Vector3 shift = bsphereThis.Center - (otherBBox.Max + otherBBox.Min) * .5f;
                        float length = shift.Length();
                        if (length < minOverlap)
                        {
                            minOverlap = length;
                            bestActor = child;
                        }
                    }

                    Globals.gDebugIntersectionTestCount++;
                }
            }
            else
            {
                BoundingSphere otherBSphere = actor2.GetTransformedBoundingSphere();
                if (bsphereThis.Intersects(otherBSphere))
                {
                    Vector3 shift = bsphereThis.Center - otherBSphere.Center;
                    float length = shift.Length();
                    if (length < minOverlap)
                    {
                        minOverlap = length;
                        bestActor = actor1;
                    }
                }

                if (!checkChildren)
                    return bestActor;

                foreach (Actor child in actor1.mTransformChildren)
                {
                    if (!child.IsSticky())
                        continue;

                    bsphereThis = child.GetTransformedBoundingSphere();
                    if (bsphereThis.Intersects(otherBSphere))
                    {
                        float length = (bsphereThis.Center - otherBSphere.Center).Length();
                        if (length < minOverlap)
                        {
                            minOverlap = length;
                            bestActor = child;
                        }
                    }
                }
            }

            return bestActor;
        }

        public Actor Intersects(Actor actor2, bool checkChildren)
        {
            return Intersects(this, actor2, checkChildren);
        }

        /// <summary>
        /// Axis-aligned and ignoring rotation: the local box is scaled by mScale and moved so its
        /// centre lands where the world transform puts the local centre. A box from (-1,0,-1) to
        /// (1,2,1) at scale 2 and position (10,0,0) with no rotation has its centre mapped to
        /// (10,2,0), a shift of (10,0,0), giving (8,0,-2) to (12,4,2).
        /// </summary>
        public BoundingBox GetTransformedBoundingBox()
        {
            if (mTransformedBoundingBoxIsDirty)
            {
                Vector3 center = (mBoundingBox.Max + mBoundingBox.Min) * .5f;
                Vector3 shift = Vector3.Transform(center, GetWorldTransform()) - center * mScale;
                mTransformedBoundingBox.Max = mBoundingBox.Max * mScale + shift;
                mTransformedBoundingBox.Min = mBoundingBox.Min * mScale + shift;
                mTransformedBoundingBoxIsDirty = false;
            }

            return mTransformedBoundingBox;
        }

        /// <summary>
        /// The centre follows the full world transform, including rotation and any parent, while
        /// the radius is scaled by this actor's mScale alone.
        /// </summary>
        public BoundingSphere GetTransformedBoundingSphere()
        {
            if (mTransformedBoundingSphereIsDirty)
            {
                mTransformedBoundingSphere.Center = Vector3.Transform(mBoundingSphere.Center, GetWorldTransform());
                mTransformedBoundingSphere.Radius = mBoundingSphere.Radius * mScale;
                mTransformedBoundingSphereIsDirty = false;
            }

            return mTransformedBoundingSphere;
        }

        public Matrix GetWorldTransformNoScale()
        {
            return mWorldMatrixNoScale;
        }

        /// <summary>
        /// An attached actor's matrix is relative to its parent, so the parent's unscaled world
        /// matrix is appended; only the direct parent's matrix is applied.
        /// </summary>
        public Matrix GetWorldTransform()
        {
            if (mTransformParent == null)
            {
                return mWorldMatrix;
            }
            else
            {
                return mWorldMatrix * mTransformParent.GetWorldTransformNoScale();
            }
        }

        /// <summary>
        /// While squashing and unattached, the matrix is rebuilt from parts so the visual scale
        /// comes after rotation and before translation, stretching along world axes: the Jump
        /// stretch stays vertical however the actor is rolled.
        /// </summary>
        public Matrix GetRenderTransform()
        {
            if (mRenderTransformIsDirty)
            {
                if (mSquashAnim == SquashAnim.None || mTransformParent != null)
                {
                    mRenderTransform = mModelScaleMatrix * GetWorldTransform();
                }
                else
                {
                    mRenderTransform = mModelScaleMatrix * Matrix.CreateScale(mScale) * mRotationMatrix * mVisualScaleMatrix * Matrix.CreateTranslation(GetPosition());
                }

                mRenderTransformIsDirty = false;
            }
            return mRenderTransform;
        }

        public float GetVelvet()
        {
            return mVelvet;
        }

        public float GetShininess()
        {
            return mShininess;
        }

        public void SetShininess(float shininess)
        {
            mShininess = shininess;
        }

        public float GetBillboardBoost()
        {
            return mBillboardBoost;
        }

        /// <summary>
        /// Only writer of the stored position. Stage clamping happens first when the flag is set,
        /// so the matrices and the stored position agree. The matrices apply scale, then rotation,
        /// then translation; setting the dirty flags is left to callers.
        /// </summary>
        private void CreateWorldMatrix( Vector3 position )
        {
            if ( KeepOnStage() )
            {
                GameManager.ClampPosition(ref position);
            }

            mPhysicsData.SetPosition(position);

            mWorldMatrixNoScale = mRotationMatrix * Matrix.CreateTranslation(position);
            mWorldMatrix = Matrix.CreateScale(mScale) * mWorldMatrixNoScale;
        }

        public string GetName()
        {
            return mName;
        }

        public SoundManager.SoundType GetPickupSound()
        {
            return (SoundManager.SoundType)GetSound();
        }

        /// <summary>
        /// Builds a closed walking loop from the start position and the four corners of a square
        /// around it, visited in the order (+,+), (+,-), (-,-), (-,+). The half-side is
        /// MAX_WALK_DIST times a random factor, with nonzero factors smaller than .1 in size pushed
        /// out to ±.1; factor .3 puts corners 150 away on X and Z. A random starting node and zero
        /// walk time make the first UpdateMoveWalk pick a new target at once.
        /// </summary>
        private void CreateLoopedWalkingPath()
        {
            GameManager.GetCurrentLevelData().GetDepth();
            GameManager.GetCurrentLevelData().GetWidth();

            Vector3 v = GetPosition();
            float randWalkRadiusMod = RenroTro.GetRandZeroToOne();
            if (randWalkRadiusMod < 0 && randWalkRadiusMod > -.1f)
            {
                randWalkRadiusMod = -.1f;
            }
            if (randWalkRadiusMod > 0 && randWalkRadiusMod < .1f)
            {
                randWalkRadiusMod = .1f;
            }
            float randWalkRadius = MAX_WALK_DIST * randWalkRadiusMod;

            mWalkingPath = new List<Vector3>();
            mWalkingPath.Add(v);
            mWalkingPath.Add(v + new Vector3(1 * randWalkRadius, 0, 1 * randWalkRadius));
            mWalkingPath.Add(v + new Vector3(1 * randWalkRadius, 0, -1 * randWalkRadius));
            mWalkingPath.Add(v + new Vector3(-1 * randWalkRadius, 0, -1 * randWalkRadius));
            mWalkingPath.Add(v + new Vector3(-1 * randWalkRadius, 0, 1 * randWalkRadius));

            mCurrWalkingPathNode = RenroTro.GetRand(mWalkingPath.Count);
            mWalkTime = 0;
        }

        public ModelManager.ModelType GetModelType()
        {
            return mModelType;
        }

        public void SetMaterial(MaterialManager.MaterialID material)
        {
            mMaterial = material;
        }

        public MaterialManager.MaterialID GetMaterial()
        {
            return mMaterial;
        }

        /// <summary>
        /// Only WalkRandom has a side effect: each call builds a new walking path around the
        /// current position, so the position must be set first.
        /// </summary>
        public void SetMoveType(MoveType moveType)
        {
            mMoveType = moveType;
            switch (mMoveType)
            {
            case MoveType.WalkRandom:
                CreateLoopedWalkingPath();
                break;
            }
        }

        public void SetBounciness(float bounciness)
        {
            mBounciness = bounciness;
        }

        public bool KeepOnStage()
        {
            return 0 < (mFlags & ActorFlags.ClampPositionToStage);
        }
        
        public void GetPosition(ref Vector3 position)
        {
            position = mPhysicsData.GetPosition();
        }

        public Vector3 GetPosition()
        {
            return mPhysicsData.GetPosition();
        }
        public void SetFree()
        {
            mFree = true;
        }
        public bool IsFree()
        {
            return mFree;
        }

        /// <summary>
        /// Only free-standing, unfreed, collidable actors belong in the list; attached actors are
        /// reached through their parent's child checks in Intersects.
        /// </summary>
        public bool ShouldBeInCollisionList()
        {
            if (mFree)
                return false;
            if (!mIsCollidable)
                return false;
            if (mTransformParent != null)
                return false;

            return true;
        }

        /// <summary>
        /// World-space axis-aligned extent; a sphere reports the cube that encloses it.
        /// </summary>
        public Vector3 GetCollisionMin()
        {
            if (mCollisionType == CollisionType.Sphere)
            {
                BoundingSphere bsphere = GetTransformedBoundingSphere();
                return (bsphere.Center - new Vector3(bsphere.Radius, bsphere.Radius, bsphere.Radius));
            }
            
            return (GetTransformedBoundingBox().Min);
        }
        public Vector3 GetCollisionMax()
        {
            if (mCollisionType == CollisionType.Sphere)
            {
                BoundingSphere bsphere = GetTransformedBoundingSphere();
                return (bsphere.Center + new Vector3(bsphere.Radius, bsphere.Radius, bsphere.Radius));
            }

            return GetTransformedBoundingBox().Max;
        }

        public TextureManager.TextureType GetTextureType()
        {
            return mTextureType;
        }

        public void SetTextureType(TextureManager.TextureType textureType)
        {
            mTextureType = textureType;
        }

        public bool CanMove()
        {
            return !(mMoveType == MoveType.Fixed);
        }

        public bool GetAlphaSort()
        {
            return MaterialManager.GetAlphaSort(mMaterial);
        }
    }
}
