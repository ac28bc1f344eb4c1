/*
 * Holds the settings Actor.Setup reads to build one kind of actor, as public fields with defaults.
 * ActorManager fills one for each actor type and copies it with Clone.
 */
using Microsoft.Xna.Framework;

namespace BradaDex
{
    /// <summary>
    /// What Actor.Setup needs to make one kind of actor. The defaults are Actor's own.
    /// </summary>
    public class ActorDescription
    {
        public Actor.ActorFlags mActorFlags = Actor.ActorFlags.Default;
        public ModelManager.ModelType mModelType = ModelManager.ModelType.Count;
        public TextureManager.TextureType mTextureType = TextureManager.TextureType.white;
        public float mScale = 1;
        public Vector3 mModelScale = Vector3.One;
        public float mSpeed = 1;
        public bool mCollidable = true;
        public float mBoundingSphereModifier = 1;
        public string mName = null;
        public CustomModel mCustomModel = null;
        public MaterialManager.MaterialID mMaterial = MaterialManager.MaterialID.Default;
        public Color mColor = Color.White;
        /// <summary>
        /// A SoundManager.SoundType value, stored as an int.
        /// </summary>
        public int mSoundID = (int)SoundManager.SoundType.pickup0;
        public int mSoundCount = 4;
        public Actor.MoveType mMoveType = Actor.MoveType.Idle;
        public float mBounciness = .5f;
        public float mBillboardBoost = 0;
        public float mShininess = .5f;
        public bool mCanSwim = true;
        public bool mFaceCamera = false;

        public ActorDescription Clone()
        {
            // MemberwiseClone makes a shallow copy. The value fields are copied, but the copy
            // shares the original's mCustomModel object.
            return (ActorDescription)MemberwiseClone();
        }
    }
}
