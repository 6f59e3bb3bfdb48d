// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics: a renderer that draws nothing. The
// device keeps the strings drawn since the last Clear, with their position, colour and scale,
// so that the screen can be printed in a terminal and read by the tests.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum TextureUsage { None }
	public enum SurfaceFormat { Color }
	public enum CullMode { None }
	public enum PrimitiveType { TriangleStrip }
	public enum SpriteEffects { None }

	public class Viewport
	{
		public int X { get; internal set; }
		public int Y { get; internal set; }
		public int Width { get; internal set; }
		public int Height { get; internal set; }
	}

	public class PresentationParameters
	{
		public int BackBufferWidth { get; internal set; }
		public int BackBufferHeight { get; internal set; }
	}

	public class RenderState
	{
		public bool AlphaBlendEnable { get; set; }
		public CullMode CullMode { get; set; }
	}

	public class GraphicsDevice
	{
		public Viewport Viewport { get; } = new Viewport();
		public PresentationParameters PresentationParameters { get; } = new PresentationParameters();
		public Texture2D[] Textures { get; } = new Texture2D[16];
		public VertexDeclaration VertexDeclaration { get; set; }
		public RenderState RenderState { get; } = new RenderState();

		/// <summary>
		/// The strings drawn since the last Clear, in draw order.
		/// </summary>
		public List<(string Text, Vector2 Position, Color Color, Vector2 Scale)> DrawnStrings { get; } =
			new List<(string Text, Vector2 Position, Color Color, Vector2 Scale)>();

		internal void SetBackBuffer(int width, int height)
		{
			PresentationParameters.BackBufferWidth = width;
			PresentationParameters.BackBufferHeight = height;
			Viewport.Width = width;
			Viewport.Height = height;
		}

		public void Clear(Color color)
		{
			DrawnStrings.Clear();
		}

		public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertices, int vertexOffset, int primitiveCount)
		{
			// A triangle strip of n triangles reads n + 2 vertices.
			if (primitiveCount <= 0 || vertexOffset + primitiveCount + 2 > vertices.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(primitiveCount));
			}
		}
	}

	public class Texture2D
	{
		internal Texture2D()
		{
		}

		public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
		{
		}

		public void SetData<T>(T[] data)
		{
		}
	}

	public class SpriteFont
	{
		readonly float mSize;

		internal SpriteFont(string descriptor)
		{
			mSize = float.Parse(Regex.Match(descriptor, @"<Size>\s*([\d.]+)\s*</Size>").Groups[1].Value,
				System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Each character is taken as half the font size wide and the full size high.
		/// </summary>
		public Vector2 MeasureString(string text)
		{
			return new Vector2(text.Length * mSize / 2, mSize);
		}
	}

	public class SpriteBatch
	{
		readonly GraphicsDevice mDevice;

		public SpriteBatch(GraphicsDevice graphicsDevice)
		{
			mDevice = graphicsDevice;
		}

		public void Begin()
		{
		}

		public void End()
		{
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
		{
		}

		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
			Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
		{
			mDevice.DrawnStrings.Add((text, position, color, scale));
		}
	}

	public struct VertexElement
	{
	}

	public class VertexDeclaration
	{
		public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
		{
		}
	}

	public struct VertexPositionColor
	{
		public Vector3 Position;
		public Color Color;

		public static readonly VertexElement[] VertexElements = new VertexElement[2];
	}

	public class EffectParameter
	{
		public void SetValue(Matrix value)
		{
		}
	}

	public class EffectPass
	{
		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	public class EffectTechnique
	{
		public List<EffectPass> Passes { get; } = new List<EffectPass>();
	}

	/// <summary>
	/// Effect parameters or techniques by name; an unknown name gives null.
	/// </summary>
	public class EffectCollection<T> where T : class
	{
		readonly Dictionary<string, T> mItems = new Dictionary<string, T>();

		public T this[string name]
		{
			get { return mItems.GetValueOrDefault(name); }
			internal set { mItems[name] = value; }
		}
	}

	/// <summary>
	/// Names of parameters and techniques are read from the .fx source: a top-level "type name;"
	/// line is a parameter, and each technique holds the passes written inside it.
	/// </summary>
	public class Effect
	{
		internal Effect(string source)
		{
			foreach (Match match in Regex.Matches(source, @"^\w+\s+(\w+)\s*;", RegexOptions.Multiline))
			{
				Parameters[match.Groups[1].Value] = new EffectParameter();
			}
			string[] techniques = Regex.Split(source, @"\btechnique\s+");
			for (int i = 1; i < techniques.Length; i++)
			{
				EffectTechnique technique = new EffectTechnique();
				foreach (Match match in Regex.Matches(techniques[i], @"\bpass\s+\w+"))
				{
					technique.Passes.Add(new EffectPass());
				}
				Techniques[Regex.Match(techniques[i], @"^\w+").Value] = technique;
			}
		}

		public EffectCollection<EffectParameter> Parameters { get; } = new EffectCollection<EffectParameter>();
		public EffectCollection<EffectTechnique> Techniques { get; } = new EffectCollection<EffectTechnique>();
		public EffectTechnique CurrentTechnique { get; set; }

		public void Begin()
		{
		}

		public void End()
		{
		}
	}
}
