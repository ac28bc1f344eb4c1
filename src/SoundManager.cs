/*
 * Plays sound effects by SoundType index from an array that is filled elsewhere. They play at a
 * shared volume that MuteSound switches between zero and a default. The constructor registers the
 * instance that GetSoundManager returns.
 */
using Microsoft.Xna.Framework.Audio;

namespace BradaDex
{
    public class SoundManager
    {
        private const float DEFAULT_SOUND_VOLUME = 0.5f;
        private float mSoundVolume = DEFAULT_SOUND_VOLUME;

        public string[] mSoundNames;
        /// <summary>
        /// Sized by Count, so the aliases declared after Count take no slots of their own.
        /// </summary>
        public SoundEffect[] mSounds = new SoundEffect[(int)SoundType.Count];
        
        /// <summary>
        /// Each member's position is its index into mSounds, so adding one before Count shifts
        /// every later slot.
        /// </summary>
        public enum SoundType
        {
            a,
            b,
            c,
            d,
            e,
            f,
            g,
            h,
            i,
            j,
            k,
            l,
            m,
            n,
            o,
            p,
            q,
            r,
            s,
            t,
            u,
            v,
            w,
            x,
            y,
            z,
            n0,
            n1,
            n2,
            n3,
            n4,
            n5,
            n6,
            n7,
            n8,
            n9,
            n10,
            argh0,
            ball,
            blub0,
            blub1,
            box,
            circle,
            crunch0,
            crunch1,
            crunch2,
            groan0,
            groan1,
            groan2,
            groan3,
            growl0,
            growl1,
            growl2,
            growl3,
            growl4,
            hoot0,
            hoot1,
            hoot2,
            jaguar0,
            jaguar1,
            jump0,
            kiss0,
            kiss1,
            laugh0,
            laugh1,
            laugh2,
            laugh3,
            laugh4,
            laugh5,
            laugh6,
            meow0,
            meow1,
            oval,
            pickup0,
            pickup1,
            pickup2,
            pickup3,
            princess0,
            princess1,
            princess2,
            princess3,
            rectangle,
            scream0,
            singing0,
            singing1,
            singing2,
            snap0,
            square,
            squeal0,
            stopit0,
            stopit1,
            stopit2,
            triangle,
            vroom0,
            vroom1,
            vroom2,
            whoosh0,
            whoosh1,
            woof0,
            woof1,
            woof2,
            woof3,
            woof4,
            woof5,
            Count,

            // The countdown plays n0..n10, the six win sounds are laugh0..laugh5 and the four
            // dropped-ball sounds groan0..groan3.
            sound_10 = n0,
            win02 = laugh0,
            sound_poop = groan0,
        };

        /// <summary>
        /// Keeps the caller's array reference, not a copy.
        /// </summary>
        public void SetSoundNames(string[] soundNames) {
            mSoundNames = soundNames;
        }

        /// <summary>
        /// Plays at the shared volume with no pitch or pan change; a slot that was never filled is
        /// null and the call throws.
        /// </summary>
        public void Play(SoundType soundType) {
            mSounds[(int)soundType].Play(mSoundVolume,0,0);
        }

        public void Play(SoundType soundType, float volume) {
            // The given volume is used as is, not scaled by the shared volume, except that muting
            // forces it to zero.
            if (mSoundVolume == 0) {
                volume = 0;
            }

            mSounds[(int)soundType].Play(volume, 0, 0);
        }

        public void MuteSound(bool value) {
            if (value) {
                mSoundVolume = 0;
            } else {
                // Unmuting restores 0.5, not any earlier level.
                mSoundVolume = DEFAULT_SOUND_VOLUME;
            }
        }

        private static SoundManager sSoundManager;
        public SoundManager() {
            // The latest constructed manager replaces any earlier one in the static field.
            sSoundManager = this;
        }

        public static SoundManager GetSoundManager()
        {
            return sSoundManager;
        }
    }
}
