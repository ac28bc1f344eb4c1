/*
 * Spawns actors of one type at a fixed interval around a point. Setup sets the rate, the area and
 * an optional cap. RandomizeStartTime, called after Setup, shifts the first spawn. Update adds
 * frame time and calls ActorManager.AddActor once per elapsed interval.
 */
using Microsoft.Xna.Framework;

namespace BradaDex
{
    public class ActorSpawn
    {
        /// <summary>
        /// Sentinel for mMaxCount meaning no cap; any other value limits the number spawned, and
        /// zero spawns nothing.
        /// </summary>
        private const int NO_MAX_COUNT = -1;

        //position of the center of your spawn area
        public Vector3 mPosition;
        public Vector3 mSpawnVolume;
        public ActorManager.ActorType mActorType;
        public float mSpawnInterval;
        public float mTimeSinceSpawn;
        public int mMaxCount;
        /// <summary>
        /// Actors spawned since the last Setup; only Setup resets it.
        /// </summary>
        private int mCount;
        public void Setup(Vector3 position, ActorManager.ActorType actorType, float spawnInterval, Vector3 spawnVolume)
        {
            Setup(position, actorType, spawnInterval, spawnVolume,NO_MAX_COUNT);
        }

        public void Setup(Vector3 position, ActorManager.ActorType actorType, float spawnInterval, Vector3 spawnVolume,int maxCount)
        {
            mPosition = position;
            mActorType = actorType;
            mSpawnInterval = spawnInterval;
            mTimeSinceSpawn = 0;
            mSpawnVolume = spawnVolume;
            mMaxCount = maxCount;
            mCount = 0;
        }

        public void RandomizeStartTime() {
            // A negative result delays the first spawn by more than one interval. Setup must run
            // first, or mSpawnInterval is still zero and the start time stays zero.
            mTimeSinceSpawn = RenroTro.GetRandNegOneToOne()*mSpawnInterval;
        }

        public void Update(float dt)
        {
            // Once the cap is reached, time stops accumulating, so nothing more spawns until Setup
            // runs again.
            if (mMaxCount != NO_MAX_COUNT && mCount >= mMaxCount) {
                return;
            }
            mTimeSinceSpawn += dt;
            
            // Catches up after a long frame by spawning several actors, up to mMaxCount; a zero
            // or negative interval on an unlimited spawn never ends this loop.
            while (mTimeSinceSpawn > mSpawnInterval && (mMaxCount == NO_MAX_COUNT || mCount < mMaxCount))
            {
                // Subtracting keeps the remainder. With an interval of 2 and 5 seconds accrued,
                // two actors spawn and 1 second carries over.
                mTimeSinceSpawn -= mSpawnInterval;

                Vector3 pos = mPosition;
                //Now add volumn to start position
                if (mSpawnVolume != Vector3.Zero) {
                    // Offsets use half the volume on each axis, so a volume of (10, 0, 4) scales X
                    // by 5 and Z by 2 and leaves Y unchanged.
                    pos.X += RenroTro.GetRandNegOneToOne() * mSpawnVolume.X * 0.5f;
                    pos.Y += RenroTro.GetRandNegOneToOne() * mSpawnVolume.Y * 0.5f;
                    pos.Z += RenroTro.GetRandNegOneToOne() * mSpawnVolume.Z * 0.5f;
                }

                ActorManager.GetActorManager().AddActor(mActorType, pos, Vector3.Zero, 1.0f);
                mCount++;
            }
        }
    }
}
