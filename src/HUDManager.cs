/*
 * Shows a short pickup message that fades out. PostPickupMessage sets the text and a two-second
 * timer, Update counts the timer down each frame, and GetPickupMessage returns the text with an
 * alpha, or null once the timer has run out.
 */
using Microsoft.Xna.Framework;

namespace BradaDex
{
    public class HUDManager
    {
        public static void PostPickupMessage(string msg)
        {
            // With the HUD off, the previous message and timer are left untouched.
            if (!GameManager.GetCurrentLevelData().GetShowHUD())
            {
                return;
            }

            mMessageShowTime = MESSAGE_SHOW_TIME;
            sPickupMessage = msg;
        }

        public static string GetPickupMessage(out float alpha)
        {
            // While a Matching level waits for a match, the message stays fully visible regardless
            // of the timer.
            if (GameManager.GetCurrentObjective() == GameManager.GameObjective.Matching && GameManager.LookingForMatch())
            {
                // Always just show this for matching this type
                alpha = 1.0f;
                return sPickupMessage;
            }

            alpha = 1.0f;

            if (mMessageShowTime <= 0.0f)
            {
                return null;
            }

            // The two constants cancel, so alpha equals the seconds left, clamped to 1: 2.0
            // seconds gives 1 and 0.5 seconds gives 0.5, so the message fades over its last
            // second.
            alpha = MESSAGE_SHOW_TIME * mMessageShowTime * INV_MESSAGE_SHOW_TIME;
            if (alpha > 1.0f)
            {
                alpha = 1.0f;
            }

            return sPickupMessage;
        }

        public static void Update(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The timer can end slightly below zero; GetPickupMessage treats any value at or below
            // zero as expired.
            if (mMessageShowTime > 0.0f)
            {
                mMessageShowTime -= timeDelta;
            }
        }

        private const float MESSAGE_SHOW_TIME = 2.0f;
        private const float INV_MESSAGE_SHOW_TIME = 1.0f / MESSAGE_SHOW_TIME;
        private static string sPickupMessage;
        private static float mMessageShowTime = 0.0f;
    }
}
