using System;
using System.Text;
namespace TALMEVIO.Win32
{
	/// <summary>
	/// Implements helper functions for dealing with Windows user names.
	/// </summary>
	public static class UserName
	{
		/// <summary>
		/// Returns the specified name format for the current user.
		/// </summary>
		/// <param name="nameFormat">The desired name format.</param>
		/// <returns><see cref="string"/></returns>
		public static string GetUserName(ExtendedNameFormat nameFormat)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) { throw new PlatformNotSupportedException(); }
			// So, apparently if you pass StringBuilder as null then it just errors and gives you the number of bytes
			// needed for the buffer in nSize.
			if (nameFormat == ExtendedNameFormat.Unknown) { throw new ArgumentException("Extended name format cannot be unknown."); }
			StringBuilder buffer = null;
			uint nSize = 0;
			// The first call, made with no buffer, reports the required size in nSize. Its return
			// value is ignored.
			UnsafeNativeMethods.GetUserNameEx(nameFormat, buffer, ref nSize);
			if (nSize == 0)
			{
				// A size of zero with no error set means the name is empty.
				if (WindowsErrorCode.NO_ERROR.WasLastError()) { return string.Empty; }
				throw new WindowsException("Could not determine bytes needed for user name");
			}

			// The capacity comes from the size reported by the first call.
			buffer = new StringBuilder((int)nSize);
			if (UnsafeNativeMethods.GetUserNameEx(nameFormat, buffer, ref nSize)) { return buffer.ToString(); }

			throw new WindowsException("Failed to retrieve user name");
		}

		public static string TranslateName(string name, ExtendedNameFormat accountNameFormat, ExtendedNameFormat desiredNameFormat)
		{
			StringBuilder buffer = null;
			uint bufferSize = 0;
			// Sizing call as in GetUserName. The result is ignored and only bufferSize matters.
			UnsafeNativeMethods.TranslateName(name, accountNameFormat, desiredNameFormat, buffer, ref bufferSize);
			if (bufferSize == 0)
			{
				// A size of zero with no error set gives an empty result.
				if (WindowsErrorCode.NO_ERROR.WasLastError()) { return string.Empty; }
				throw new WindowsException("Could not determine bytes needed for user name translation");
			}

			buffer = new StringBuilder((int)bufferSize);
			if (UnsafeNativeMethods.TranslateName(name, accountNameFormat, desiredNameFormat, buffer, ref bufferSize)) { return buffer.ToString(); }

			throw new WindowsException("Failed to translate user name");
		}
		/// <summary>
		/// Returns the Windows domain name
		/// </summary>
		public static string GetUserFullyQualifiedDomainName() => GetUserName(ExtendedNameFormat.DnsDomain).Split('\\')[0];
	}
}
