/*
 * Helpers for reading native memory that Win32 calls return. They walk packed string lists, decode
 * LSA counted strings and printer-notify strings, convert SYSTEMTIME values, and copy a native
 * security descriptor into a managed RawSecurityDescriptor. The list readers stop at the first
 * empty string, so the buffer must end with an extra terminator. None of these methods frees the
 * native memory it reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using TALMEVIO.Win32.SafeHandles;
namespace TALMEVIO.Win32
{
	public static class IntPtrExtension
	{
		// This unpacks a pointer to a buffer of strings.
		public static IEnumerable<string> UnpackDoubleNullStringList(this IntPtr ptr_, CharSet charSet_ = CharSet.Unicode)
		{
			// A zero pointer yields an empty list rather than an exception, so callers can pass a
			// missing buffer straight through.
			if (ptr_ == IntPtr.Zero) { return new List<string>(); }

			switch (charSet_)
			{
				case CharSet.Ansi: return UnpackDoubleNullStringListAnsi(ptr_);
				case CharSet.Unicode: return UnpackDoubleNullStringListUnicode(ptr_);
				case CharSet.Auto:
				case CharSet.None:
				default:
					// Auto, None and unknown values follow the platform's default character size:
					// ANSI when it is not 2 bytes, otherwise UTF-16.
					if (Marshal.SystemDefaultCharSize != 2) { return UnpackDoubleNullStringListAnsi(ptr_); }
					else { return UnpackDoubleNullStringListUnicode(ptr_); }
			}
		}
		/// <summary>
		/// Each UTF-16 string takes (Length + 1) * 2 bytes including its terminator. For example,
		/// with "ab","c" the reader advances 6 bytes past "ab" and 4 past "c", then reads an empty
		/// string and stops.
		/// </summary>
		private static List<string> UnpackDoubleNullStringListUnicode(this IntPtr ptr_)
		{
			List<string> ret = [];
			IntPtr curPtr = ptr_;
			while (true)
			{
				var s = Marshal.PtrToStringUni(curPtr);
				if (s.Length == 0) { return ret; }
				ret.Add(s);
				curPtr = new IntPtr(curPtr.ToInt64() + ((1 + s.Length) * 2));
			}
		}

		/// <summary>
		/// The loop advances by counted bytes, not by the decoded string's Length, because one
		/// character in a multibyte ANSI code page can take more than one byte.
		/// </summary>
		private static List<string> UnpackDoubleNullStringListAnsi(this IntPtr ptr_)
		{
			List<string> ret = [];
			IntPtr curPtr = ptr_;
			while (true)
			{
				var s = Marshal.PtrToStringAnsi(curPtr);
				if (s.Length == 0) { return ret; }
				ret.Add(s);
				// Skips the string's bytes and its terminator. For example, "ab" moves 3 bytes.
				int byteLen = 0;
				while (Marshal.ReadByte(curPtr, byteLen) != 0) { byteLen++; }
				curPtr = new IntPtr(curPtr.ToInt64() + byteLen + 1);
			}
		}
		/// <summary>
		/// The struct's Length is a count of bytes, not characters, and exactly that many bytes are
		/// decoded as UTF-16; a Length of 6 gives 3 characters. This does not depend on a
		/// terminating null in Buffer.
		/// </summary>
		internal static string GetValue(this LSA_UNICODE_STRING str_)
		{
			if (str_.Length == 0) { return string.Empty; }
			byte[] data = new byte[str_.Length];
			Marshal.Copy(str_.Buffer, data, 0, str_.Length);
			return Encoding.Unicode.GetString(data);
		}
		/// <summary>
		/// Returns true when the filter shares any bit with changeType, so a combined changeType
		/// matches if any one of its flags is set.
		/// </summary>
		internal static bool HasChange(this PrinterChangeFilter filter, PrinterChangeFilter changeType)
		{
			return (filter & changeType) != 0;
		}

		/// <summary>
		/// A null buffer gives an empty string. Otherwise the text is read up to its terminator in
		/// the platform's default character set.
		/// </summary>
		internal static string UnmarshalString(this PrinterNotifyInfoDataUnion dataUnion)
		{
			if (dataUnion.pBuf == IntPtr.Zero) { return string.Empty; }

			return Marshal.PtrToStringAuto(dataUnion.pBuf);
		}
		/// <summary>
		/// The fields are read as UTC. Any combination that DateTime rejects, such as month 0,
		/// returns DateTime.MinValue instead of throwing.
		/// </summary>
		internal static DateTime ToDateTime(this SystemTime sysTime)
		{
			try { return new((int)sysTime.Year, (int)sysTime.Month, (int)sysTime.Day, (int)sysTime.Hour, (int)sysTime.Minute, (int)sysTime.Second, (int)sysTime.Milliseconds, DateTimeKind.Utc); } catch (Exception) { return DateTime.MinValue; }
		}
		/// <summary>
		/// Copies the descriptor's bytes into managed memory so the result no longer refers to the
		/// native pointer. A zero pointer, or a length of 0 or one that casts to -1, returns null.
		/// </summary>
		internal static RawSecurityDescriptor ToRawSecurityDescriptor(this IntPtr ptr)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			if (ptr == IntPtr.Zero) { return null; }
			var size = (int)UnsafeNativeMethods.GetSecurityDescriptorLength(ptr);
			if (size == 0 || size == -1) { return null; }
			var rsdBytes = new byte[size];
			Marshal.Copy(ptr, rsdBytes, 0, size);
			return new RawSecurityDescriptor(rsdBytes, 0);
		}
	}
}
