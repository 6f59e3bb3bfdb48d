// Stand-in for XNA 3.1's audio and media player (Microsoft.Xna.Framework.Audio and .Media). There
// is no sound device: sound effects play nothing, and a song "plays" for its length in game time,
// after which the player stops and raises MediaStateChanged. Visualization data is silence.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
	public class SoundEffect
	{
		internal SoundEffect()
		{
		}

		public void Play(float volume)
		{
		}

		public void Play(float volume, float pitch, float pan, bool loop)
		{
		}
	}
}

namespace Microsoft.Xna.Framework.Media
{
	public enum MediaState { Stopped, Playing, Paused }

	public class Song
	{
		/// <summary>
		/// The length is the WAV file's data size over its byte rate.
		/// </summary>
		internal Song(string name, byte[] wav)
		{
			Name = name;
			int byteRate = BitConverter.ToInt32(wav, 28);
			int chunk = 12;
			while (BitConverter.ToInt32(wav, chunk) != 0x61746164) // "data"
			{
				chunk += 8 + BitConverter.ToInt32(wav, chunk + 4);
			}
			Duration = TimeSpan.FromSeconds((double)BitConverter.ToInt32(wav, chunk + 4) / byteRate);
		}

		public string Name { get; }
		public TimeSpan Duration { get; }
	}

	public class VisualizationData
	{
		public IList<float> Frequencies { get; } = new float[256];
	}

	public static class MediaPlayer
	{
		static TimeSpan sPlayPosition;

		public static event EventHandler MediaStateChanged;

		public static Song ActiveSong { get; private set; }
		public static MediaState State { get; private set; }
		public static float Volume { get; set; } = 1.0f;
		public static bool IsVisualizationEnabled { get; set; }

		public static void Play(Song song)
		{
			ActiveSong = song;
			sPlayPosition = TimeSpan.Zero;
			SetState(MediaState.Playing);
		}

		public static void Pause()
		{
			if (State == MediaState.Playing)
			{
				SetState(MediaState.Paused);
			}
		}

		public static void Resume()
		{
			if (State == MediaState.Paused)
			{
				SetState(MediaState.Playing);
			}
		}

		public static void GetVisualizationData(VisualizationData visualizationData)
		{
		}

		/// <summary>
		/// Stops the player and drops its listeners when their game is disposed.
		/// </summary>
		internal static void Reset()
		{
			MediaStateChanged = null;
			State = MediaState.Stopped;
		}

		/// <summary>
		/// Advances the playing song by one frame of game time.
		/// </summary>
		internal static void Update(TimeSpan elapsed)
		{
			if (State == MediaState.Playing)
			{
				sPlayPosition += elapsed;
				if (sPlayPosition >= ActiveSong.Duration)
				{
					SetState(MediaState.Stopped);
				}
			}
		}

		static void SetState(MediaState state)
		{
			if (State != state)
			{
				State = state;
				if (MediaStateChanged != null)
				{
					MediaStateChanged(null, EventArgs.Empty);
				}
			}
		}
	}
}
