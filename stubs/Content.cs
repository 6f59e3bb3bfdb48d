// Stand-in for XNA 3.1's content pipeline (Microsoft.Xna.Framework.Content): loads an asset from
// its source file under RootDirectory, whatever the file's extension, and reads from it only
// what the game uses: a font's size, an effect's parameter and technique names, a song's length.
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message) : base(message)
		{
		}
	}

	public class ContentManager
	{
		public string RootDirectory { get; set; } = "";

		public T Load<T>(string assetName)
		{
			string asset = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName.Replace('\\', '/'));
			string folder = Path.GetDirectoryName(asset);
			string file = Directory.Exists(folder)
				? Directory.GetFiles(folder, Path.GetFileName(asset) + ".*").FirstOrDefault()
				: null;
			if (file == null)
			{
				throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
			}

			object content;
			if (typeof(T) == typeof(Effect))
			{
				content = new Effect(File.ReadAllText(file));
			}
			else if (typeof(T) == typeof(SpriteFont))
			{
				content = new SpriteFont(File.ReadAllText(file));
			}
			else if (typeof(T) == typeof(Song))
			{
				content = new Song(Path.GetFileName(asset), File.ReadAllBytes(file));
			}
			else if (typeof(T) == typeof(SoundEffect))
			{
				content = new SoundEffect();
			}
			else
			{
				content = new Texture2D();
			}
			return (T)content;
		}
	}
}
