// Stand-in for XNA 3.1's Microsoft.Xna.Framework: math types, the game loop and its components.
// The loop runs Update and Draw at a fixed 1/60 s step; Tick steps one frame for the tests.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
	/// <summary>
	/// Imitates XNA's math types, colours and game loop, where Tick runs Initialize and LoadContent
	/// before its first frame and then advances the media player ahead of each Update and Draw.
	/// </summary>
	public enum PlayerIndex { One, Two, Three, Four }

	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float Length()
		{
			return (float)Math.Sqrt(X * X + Y * Y);
		}

		public void Normalize()
		{
			float length = Length();
			X /= length;
			Y /= length;
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float amount)
		{
			return a + (b - a) * amount;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
		public static Vector2 operator *(float s, Vector2 v) { return v * s; }
		public static Vector2 operator /(Vector2 v, float s) { return new Vector2(v.X / s, v.Y / s); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Vector2 && (Vector2)obj == this; }
		public override int GetHashCode() { return HashCode.Combine(X, Y); }
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix m = new Matrix();
			m.M11 = 2 / (right - left);
			m.M22 = 2 / (top - bottom);
			m.M33 = 1 / (zNear - zFar);
			m.M41 = (left + right) / (left - right);
			m.M42 = (top + bottom) / (bottom - top);
			m.M43 = zNear / (zNear - zFar);
			m.M44 = 1;
			return m;
		}
	}

	public struct Rectangle
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}

	public static class MathHelper
	{
		public static float Lerp(float a, float b, float amount)
		{
			return a + (b - a) * amount;
		}
	}

	public struct Color
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color(float r, float g, float b, float a)
		{
			R = ToByte(r);
			G = ToByte(g);
			B = ToByte(b);
			A = ToByte(a);
		}

		static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0.0f, 1.0f) * 255);
		}

		static Color FromBytes(byte r, byte g, byte b)
		{
			return new Color { R = r, G = g, B = b, A = 255 };
		}

		public static readonly Color Black = FromBytes(0, 0, 0);
		public static readonly Color White = FromBytes(255, 255, 255);
		public static readonly Color Gray = FromBytes(128, 128, 128);
		public static readonly Color Red = FromBytes(255, 0, 0);
		public static readonly Color Chartreuse = FromBytes(127, 255, 0);
		public static readonly Color Magenta = FromBytes(255, 0, 255);
		public static readonly Color DarkBlue = FromBytes(0, 0, 139);
		public static readonly Color CornflowerBlue = FromBytes(100, 149, 237);
	}

	public class GameTime
	{
		public TimeSpan ElapsedGameTime { get; internal set; }
	}

	public interface IGameComponent
	{
		void Initialize();
	}

	public class GameComponentCollection : Collection<IGameComponent>
	{
	}

	public class GameComponent : IGameComponent
	{
		/// <summary>
		/// The game argument is ignored and no Game property is kept, unlike XNA, whose components
		/// hold the game they were made with.
		/// </summary>
		public GameComponent(Game game)
		{
		}

		public virtual void Initialize()
		{
		}

		public virtual void Update(GameTime gameTime)
		{
		}
	}

	public class Game : IDisposable
	{
		static readonly TimeSpan sFrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

		GameTime mGameTime = new GameTime { ElapsedGameTime = sFrameTime };
		bool mStarted;
		bool mExit;

		public GameComponentCollection Components { get; } = new GameComponentCollection();
		public ContentManager Content { get; } = new ContentManager();
		public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();

		/// <summary>
		/// Runs the game in real time until Exit. In a terminal, keys press pad one and the strings
		/// on screen are printed whenever they change.
		/// </summary>
		public void Run()
		{
			bool terminal = !Console.IsInputRedirected;
			bool keyRead = false;
			string lastTexts = null;
			DateTime nextFrame = DateTime.Now;
			while (Tick())
			{
				var visible = GraphicsDevice.DrawnStrings.Where(s => s.Color.A > 0 && s.Text != "").ToList();
				string texts = string.Join("|", visible.Select(s => s.Text));
				if (texts != lastTexts || keyRead)
				{
					Console.WriteLine(string.Join("  |  ", visible.Select(s => s.Text + " (" + s.Scale.X.ToString("0.0") + ")")));
					lastTexts = texts;
				}
				nextFrame += sFrameTime;
				TimeSpan wait = nextFrame - DateTime.Now;
				if (wait > TimeSpan.Zero)
				{
					Thread.Sleep(wait);
				}
				keyRead = terminal && GamePad.ReadConsoleKeys((float)sFrameTime.TotalSeconds);
			}
			UnloadContent();
		}

		/// <summary>
		/// Steps one frame at once (initializing and loading on the first); false once the game
		/// has called Exit.
		/// </summary>
		public bool Tick()
		{
			if (!mStarted)
			{
				mStarted = true;
				Initialize();
				LoadContent();
			}
			MediaPlayer.Update(sFrameTime);
			Update(mGameTime);
			Draw(mGameTime);
			return !mExit;
		}

		public void Exit()
		{
			mExit = true;
		}

		public void Dispose()
		{
			MediaPlayer.Reset();
		}

		protected virtual void Initialize()
		{
			foreach (IGameComponent component in Components)
			{
				component.Initialize();
			}
		}

		protected virtual void LoadContent()
		{
		}

		protected virtual void UnloadContent()
		{
		}

		/// <summary>
		/// Every GameComponent is updated in collection order, with no Enabled check and no
		/// UpdateOrder sort, unlike XNA.
		/// </summary>
		protected virtual void Update(GameTime gameTime)
		{
			foreach (GameComponent component in Components.OfType<GameComponent>())
			{
				component.Update(gameTime);
			}
		}

		protected virtual void Draw(GameTime gameTime)
		{
		}
	}

	public class GraphicsDeviceManager
	{
		Game mGame;

		public GraphicsDeviceManager(Game game)
		{
			mGame = game;
		}

		/// <summary>
		/// Both sizes start at 0 here, unlike XNA, where they default to 800 by 600.
		/// </summary>
		public int PreferredBackBufferWidth { get; set; }
		public int PreferredBackBufferHeight { get; set; }

		public GraphicsDevice GraphicsDevice
		{
			get { return mGame.GraphicsDevice; }
		}

		public void ApplyChanges()
		{
			GraphicsDevice.SetBackBuffer(PreferredBackBufferWidth, PreferredBackBufferHeight);
		}
	}
}
