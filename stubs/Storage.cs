// Stand-in for XNA 3.1's storage device (Microsoft.Xna.Framework.Storage): the device is a folder
// on disk, by default "XnaStorage" under the user's local application data, or the folder that
// the XNA_STORAGE environment variable names. Each title's container is a folder in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		readonly string mFolder;

		StorageDevice(string folder)
		{
			mFolder = folder;
		}

		/// <summary>
		/// The device, or null when its folder cannot be made.
		/// </summary>
		internal static StorageDevice Open()
		{
			string folder = Environment.GetEnvironmentVariable("XNA_STORAGE");
			if (string.IsNullOrEmpty(folder))
			{
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
					Environment.SpecialFolderOption.DoNotVerify), "XnaStorage");
			}
			try
			{
				Directory.CreateDirectory(folder);
			}
			catch (Exception)
			{
				return null;
			}
			return new StorageDevice(folder);
		}

		public StorageContainer OpenContainer(string titleName)
		{
			return new StorageContainer(Directory.CreateDirectory(Path.Combine(mFolder, titleName)).FullName);
		}
	}

	public class StorageContainer : IDisposable
	{
		internal StorageContainer(string path)
		{
			Path = path;
		}

		/// <summary>
		/// The folder the game runs from.
		/// </summary>
		public static string TitleLocation
		{
			get { return AppContext.BaseDirectory; }
		}

		public string Path { get; }

		public void Dispose()
		{
		}
	}
}
