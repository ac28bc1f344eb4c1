using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BradaDex
{
    /// <summary>
    /// Keeps this frame's and last frame's state of the first game pad, so that a press can be
    /// told from a hold.
    /// </summary>
    public class InputManager
    {
        public static GamePadState sCurrGamePadState;
        public static GamePadState sLastGamePadState;

        public static void UpdateInput()
        {
            sLastGamePadState = sCurrGamePadState;
            sCurrGamePadState = GamePad.GetState(PlayerIndex.One);
            // With no pad plugged in, the keyboard stands in for it.
            if (!sCurrGamePadState.IsConnected)
            {
                sCurrGamePadState = KeyboardGamePad.GetState(Keyboard.GetState());
            }
        }
    }
}
