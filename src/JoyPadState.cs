/*
 * Holds one controller snapshot: player index, both stick positions, and the A, B, X and Start
 * button states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Jalletro
{
    class JoyPadState
    {
        public PlayerIndex mPlayerIndex;
        public Vector2 LeftStickPos;
        public Vector2 RightStickPos;
        public ButtonState ButtonA;
        public ButtonState ButtonB;
        public ButtonState ButtonX;
        public ButtonState ButtonStart;

        /// <summary>
        /// Sticks start at zero and every button released; mPlayerIndex is left at its default.
        /// </summary>
        public JoyPadState()
        {
            LeftStickPos = new Vector2();
            RightStickPos = new Vector2();
            ButtonA = ButtonState.Released;
            ButtonB = ButtonState.Released;
            ButtonX = ButtonState.Released;
            ButtonStart = ButtonState.Released;            
        }
    }
}
