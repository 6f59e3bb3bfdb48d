/*
 * Maps a palette index to a packed 32-bit color value through a fixed table.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Jalletro
{
	class GfxSys
	{

		public static int TotalColors = 30;

		/// <summary>
		/// Indices 0 to 15 have entries; any other index, including the rest of the range up to
		/// TotalColors, falls through to 0xFFFFFFFF.
		/// </summary>
		public static uint GetColorFromPal(uint color)
		{
			switch(color)
			{
				case 0: return 0xFF000000;
				case 1: return 0xFFFF0000;
				case 2: return 0xFFFF5500;
				case 3: return 0xFFFFFF00;
				case 4: return 0xFFAAFF00;
				case 5: return 0xFF00AAFF;
				case 6: return 0xFF5500FF;
				case 7: return 0xFF0000FF;
				case 8: return 0xFFAA00FF;
				case 9: return 0xFFFF00AA;
				case 10:return 0xFFFF00FF;
				case 11:return 0xFFFF0055;
				case 12:return 0xFF550055;
				case 13:return 0xFFC60500;
				case 14:return 0xFF19FF00;
				case 15:return 0xFF00FFDE;
			}
			return 0xFFFFFFFF;
		}
	}
}
