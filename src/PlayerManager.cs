/*
 * Holds per-player data for four gamepad slots, each with its last pad state and a cycle of skin
 * textures.
 */
using Microsoft.Xna.Framework.Input;

namespace BradaDex
{
    public class PlayerManager
    {
        private const int MAX_PLAYERS = 4;
        
        public PlayerData[] mPlayerDatas = new PlayerData[MAX_PLAYERS];

        public PlayerManager() {
            // Filling every slot up front means mPlayerDatas never holds null.
            for (int i = 0; i < MAX_PLAYERS; i++) {
                mPlayerDatas[i] = new PlayerData();
            }

        }
    }

    public class PlayerData {
        
        public GamePadState mLastPadState;

        TextureManager.TextureType[] mSkins = {
            TextureManager.TextureType.laser_orb,
            TextureManager.TextureType.zebra,
            TextureManager.TextureType.lucky,
            TextureManager.TextureType.christmas,
        };

        int mCurrentSkinIndex = 0;
        public void NextSkin() {
            mCurrentSkinIndex++;
            // Wraps to the first skin: from index 3, the next call returns to laser_orb.
            if (mCurrentSkinIndex >= mSkins.Length) {
                mCurrentSkinIndex = 0;
            }
        }
        public TextureManager.TextureType GetCurrentSkin() { 
            return mSkins[mCurrentSkinIndex];
        }

    }

}
