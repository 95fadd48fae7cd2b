using System;

namespace TALMEVIO.IPP.VPSX.Version
{
	/// <summary>
	/// Server version packed as Version (high byte), Release (next byte) and Fix (low 16 bits).
	/// Minor is kept but never packed or compared.
	/// </summary>
	public class VpsxVersion
	{
		public byte Version { get; }
		public byte Release { get; }
		public byte Minor { get; }
		public short Fix { get; }

		public override string ToString()
		{
			return $"V{Version}R{Release}.{Fix:D4}";
		}

		public override int GetHashCode()
		{
			// Uses the packed value, which ignores Minor, so it stays consistent with Equals.
			return ToInt();
		}

		public override bool Equals(object obj)
		{
			if (obj is not VpsxVersion v)	return false;
			// Minor is ignored, so two versions that differ only in Minor are equal.
			return Version == v.Version && Release == v.Release && Fix == v.Fix;
		}

		// compares against another version, if the two are V1R1 and V1R2, then this version is at least the compared version is false
		public bool IsAtLeast(VpsxVersion other)
		{
			// Compares the packed integers, so Version outranks Release and Release outranks Fix.
			// For example, 0x01020000 is less than 0x01030000 even when the first has the larger
			// Fix.
			return this.ToInt() >= other.ToInt();
		}


		/// <summary>
		/// Unpacks the layout produced by ToInt. For example, 0x0103000D gives Version 1, Release 3
		/// and Fix 13.
		/// </summary>
		public VpsxVersion(int intVal)
		{
			// Zero is rejected outright, so an all-zero packed value never builds a version.
			if (intVal == 0)
				throw new ArgumentException("Invalid VPSX version.");

			byte[] bytes = BitConverter.GetBytes(intVal);
			
			// Reads the same logical layout on either byte order, with Version from the most
			// significant byte.
			if (BitConverter.IsLittleEndian)
			{
				Version = bytes[3];
				Release = bytes[2];
				Minor = 0;
				Fix = BitConverter.ToInt16(bytes, 0);
			}
			else
			{
				Version = bytes[0];
				Release = bytes[1];
				Minor = 0;
				Fix = BitConverter.ToInt16(bytes, 2);
			}

			// Set to a Version that is rarely used for V1R1
			if (Version == 0 && Release == 0 && Minor == 0)
			{
				// A packed value with only Fix bits set is treated as V1R1 with that Fix.
				Version = 1;
				Release = 1;
			}
		}

		/// <summary>
		/// Returns the integer representation of the VPSX Version
		/// </summary>
		public int ToInt()
		{
			// Inverse of the int constructor; Minor is dropped.
			byte[] fixBytes = BitConverter.GetBytes(Fix);

			// make our proper 4 byte array 
			byte[] bytes = new byte[4];
			if (BitConverter.IsLittleEndian)
			{
				bytes[3] = Version;
				bytes[2] = Release;
				bytes[0] = fixBytes[0];
				bytes[1] = fixBytes[1];
			}
			else
			{
				bytes[0] = Version;
				bytes[1] = Release;
				bytes[2] = fixBytes[0];
				bytes[3] = fixBytes[1];
			}
			
			// For example, Version 1, Release 3 and Fix 13 pack to 0x0103000D, which is 16973837.
			return BitConverter.ToInt32(bytes, 0);
		}

		// human readable string of bytes
		public string ToHexString()
		{
			return $"{Version:X2}{Release:X2}{Fix:X4}";
		}
		
		public VpsxVersion(byte version, byte release, byte minor, short fix)
		{
			Version = version;
			Release = release;
			Minor = minor;
			Fix = fix;
		}

		/// <summary>
		///  hex string
		/// </summary>
		public VpsxVersion(string hexString)
		{
			// A null or empty string leaves every part at zero. A non-empty string needs at least
			// eight hex characters, or Substring throws.
			if (string.IsNullOrEmpty(hexString))	return;
			
			Version = Convert.ToByte(hexString.Substring(0, 2), 16); 
			Release = Convert.ToByte(hexString.Substring(2, 2), 16); 
			Minor = 0;
			// Characters 5 to 8 are the Fix, parsed as a signed 16-bit value.
			Fix = Convert.ToInt16(hexString.Substring(4, 4), 16);
		}
	}
}
