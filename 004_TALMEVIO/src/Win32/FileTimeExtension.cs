/*
 * Joins a FILETIME's two 32-bit halves into one UTC DateTime. The low half is cast to uint first
 * so that its sign bit cannot spread into the high half when the two are ORed.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
namespace TALMEVIO.Win32
{
	public static class FileTimeExtension
	{
		public static DateTime GetDateTime(this FILETIME ft_) { return DateTime.FromFileTimeUtc(((long)ft_.dwHighDateTime << 32) | (uint)ft_.dwLowDateTime); }
	}
}
