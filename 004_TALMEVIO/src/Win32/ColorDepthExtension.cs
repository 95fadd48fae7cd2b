/*
 * Maps each ColorDepth value to a readable label through a fixed dictionary. GetDescription looks
 * the value up and returns its label, or null for any value the table lacks, so callers must
 * handle a null result.
 */
using System.Collections.Generic;
using TALMEVIO.Net.TerminalServices;
namespace TALMEVIO.Win32
{
	public static class ColorDepthExtension
	{
		public static readonly Dictionary<ColorDepth, string> ColorDepthDescriptions = new()
		{
			{ ColorDepth.Bpp4, "4 bits per pixel" },
			{ ColorDepth.Bpp8, "8 bits per pixel" },
			{ ColorDepth.Bpp16, "16 bites per pixel" },
			{ ColorDepth.Bpp24Rgb, "3-Byte RGB values" },
			{ ColorDepth.Bpp15, "15 bits per pixel" },
			{ ColorDepth.Bpp24, "24 bits per pixel" },
			{ ColorDepth.Bpp32, "32 bits per pixel" }
		};
		public static string GetDescription(this ColorDepth colorDepth) => ColorDepthDescriptions.TryGetValue(colorDepth, out string ret) ? ret : null;
	}
}
