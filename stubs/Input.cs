// Stand-in for XNA 3.1's gamepad (Microsoft.Xna.Framework.Input). Pad one is connected, pads two
// to four are not. While the game runs in a terminal, each key read presses a control of pad one
// for 0.1 s: arrow keys the D-pad, a, b and x those buttons, Enter Start. Tests set a pad's state.
using System;

namespace Microsoft.Xna.Framework.Input
{
	public enum ButtonState { Released, Pressed }

	public struct GamePadThumbSticks
	{
		public Vector2 Left;
		public Vector2 Right;
	}

	public struct GamePadDPad
	{
		public ButtonState Up;
		public ButtonState Down;
		public ButtonState Left;
		public ButtonState Right;
	}

	public struct GamePadButtons
	{
		public ButtonState A;
		public ButtonState B;
		public ButtonState X;
		public ButtonState Start;
	}

	public struct GamePadState
	{
		public bool IsConnected;
		public GamePadThumbSticks ThumbSticks;
		public GamePadDPad DPad;
		public GamePadButtons Buttons;
	}

	public static class GamePad
	{
		const float sKeyPressTime = 0.1f;
		static readonly GamePadState[] sStates = { new GamePadState { IsConnected = true }, default, default, default };
		static readonly ConsoleKey[] sKeys =
		{
			ConsoleKey.UpArrow, ConsoleKey.DownArrow, ConsoleKey.LeftArrow, ConsoleKey.RightArrow,
			ConsoleKey.A, ConsoleKey.B, ConsoleKey.X, ConsoleKey.Enter
		};
		static readonly float[] sKeyTimers = new float[sKeys.Length];

		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			return sStates[(int)playerIndex];
		}

		public static void SetState(PlayerIndex playerIndex, GamePadState state)
		{
			sStates[(int)playerIndex] = state;
		}

		/// <summary>
		/// Reads the keys waiting on the console into pad one; true when a key was read.
		/// </summary>
		internal static bool ReadConsoleKeys(float elapsedTime)
		{
			bool keyRead = false;
			for (int i = 0; i < sKeyTimers.Length; i++)
			{
				sKeyTimers[i] -= elapsedTime;
			}
			while (Console.KeyAvailable)
			{
				int index = Array.IndexOf(sKeys, Console.ReadKey(true).Key);
				if (index >= 0)
				{
					sKeyTimers[index] = sKeyPressTime;
				}
				keyRead = true;
			}

			GamePadState state = sStates[0];
			state.DPad.Up = Pressed(0);
			state.DPad.Down = Pressed(1);
			state.DPad.Left = Pressed(2);
			state.DPad.Right = Pressed(3);
			state.Buttons.A = Pressed(4);
			state.Buttons.B = Pressed(5);
			state.Buttons.X = Pressed(6);
			state.Buttons.Start = Pressed(7);
			sStates[0] = state;
			return keyRead;
		}

		static ButtonState Pressed(int key)
		{
			return sKeyTimers[key] > 0 ? ButtonState.Pressed : ButtonState.Released;
		}
	}
}
