// Stand-in for the Xbox 360 game pad, which these machines do not have: builds the pad state
// the game reads from the keyboard. Arrow keys = left stick, I/J/K/L = right stick (camera),
// Space or A = A, B = B, X = X, Y = Y, Enter = Start, R = right shoulder.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BradaDex
{
    public class KeyboardGamePad
    {
        public static GamePadState GetState(KeyboardState keys)
        {
            Vector2 leftStick = GetStick(keys, Keys.Left, Keys.Right, Keys.Down, Keys.Up);
            Vector2 rightStick = GetStick(keys, Keys.J, Keys.L, Keys.K, Keys.I);

            Buttons buttons = 0;
            if (keys.IsKeyDown(Keys.Space) || keys.IsKeyDown(Keys.A))
                buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B))
                buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X))
                buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y))
                buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.Enter))
                buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.R))
                buttons |= Buttons.RightShoulder;

            return new GamePadState(leftStick, rightStick, 0, 0, buttons);
        }

        private static Vector2 GetStick(KeyboardState keys, Keys left, Keys right, Keys down, Keys up)
        {
            Vector2 stick = Vector2.Zero;
            if (keys.IsKeyDown(left))
                stick.X -= 1;
            if (keys.IsKeyDown(right))
                stick.X += 1;
            if (keys.IsKeyDown(down))
                stick.Y -= 1;
            if (keys.IsKeyDown(up))
                stick.Y += 1;
            return stick;
        }
    }
}
