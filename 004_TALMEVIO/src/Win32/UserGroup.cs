/*
 * Resolves the security groups held by a Windows access token into names, domains and SIDs. A
 * token comes from either the current identity or a session's user through WTSQueryUserToken. It
 * is read with a two-call GetTokenInformation pattern: first for the size, then into a buffer of
 * that size. The resulting SID pointers go to TranslateGroupSIDs, which resolves them through LSA.
 * Every native buffer and handle is released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using TALMEVIO.Win32.SafeHandles;
namespace TALMEVIO.Win32
{
	[SupportedOSPlatform("Windows")]
	public class UserGroup
	{
		public SidNameUse Use { get; private set; }
		public string Name { get; private set; }
		public string Domain { get; private set; }
		public SecurityIdentifier SID { get; private set; }
		/// <summary>
		/// Prefers Name and falls back to the SID's string form when Name is null or empty.
		/// </summary>
		public override string ToString()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			if (!string.IsNullOrEmpty(Name)) { return Name; }
			return SID.ToString();
		}
		public static List<UserGroup> GetCurrentUserGroups()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			return GetGroupsFromToken(new SafeTokenHandle(WindowsIdentity.GetCurrent().Token, false));
		}
		public static List<UserGroup> GetUserGroupsForSession(uint sessionId)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }

			SafeTokenHandle userToken = null;

			try
			{
				// The token is closed in finally whether lookup succeeds or throws.
				if (!UnsafeNativeMethods.WTSQueryUserToken(sessionId, out userToken)) { throw new WindowsException($"Error querying user token for session {sessionId}"); }

				return GetGroupsFromToken(userToken);
			}
			finally { Utilities.CloseSafeHandleIfValid(userToken); }
		}
		public static UserGroup GetCurrentUserPrimaryGroup()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			using WindowsIdentity wi = WindowsIdentity.GetCurrent();
			return GetPrimaryGroupFromToken(new SafeTokenHandle(wi.Token, false));
		}
		private static UserGroup GetPrimaryGroupFromToken(SafeTokenHandle token)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			IntPtr buffer = IntPtr.Zero;

			try
			{
				// The sizing call is expected to fail with ERROR_INSUFFICIENT_BUFFER and report
				// the needed length. Any other error throws, and unexpected success returns null.
				if (!UnsafeNativeMethods.GetTokenInformation(token, TokenInformationClass.TokenPrimaryGroup, IntPtr.Zero, 0, out var returnLength))
				{
					if (Marshal.GetLastWin32Error() != (int)WindowsErrorCode.ERROR_INSUFFICIENT_BUFFER) { throw new WindowsException("Could not retrieve TokenPrimaryGroup"); }
				}
				else { return null; }

				buffer = Marshal.AllocHGlobal((int)returnLength);
				if (!UnsafeNativeMethods.GetTokenInformation(token, TokenInformationClass.TokenPrimaryGroup, buffer, returnLength, out returnLength))
				{
					throw new WindowsException($"Could not retrieve TokenPrimaryGroup into {returnLength} byte buffer");
				}

				TOKEN_PRIMARY_GROUP tpg = (TOKEN_PRIMARY_GROUP)Marshal.PtrToStructure(buffer, typeof(TOKEN_PRIMARY_GROUP));
				// A zero primary-group pointer yields null instead of a lookup.
				if (tpg.PrimaryGroup == IntPtr.Zero) { return null; }

				return TranslateGroupSIDs([tpg.PrimaryGroup]).FirstOrDefault();
			}
			finally { if (buffer != IntPtr.Zero) { Marshal.FreeHGlobal(buffer); } }

		}
		private static List<UserGroup> GetGroupsFromToken(SafeTokenHandle token)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			List<UserGroup> ret = [];
			IntPtr buffer = IntPtr.Zero;

			try
			{
				// Same sizing pattern as for the primary group, but unexpected success returns an
				// empty list.
				if (!UnsafeNativeMethods.GetTokenInformation(token, TokenInformationClass.TokenGroups, IntPtr.Zero, 0, out var returnLength))
				{
					if (Marshal.GetLastWin32Error() != (int)WindowsErrorCode.ERROR_INSUFFICIENT_BUFFER) { throw new WindowsException("Could not retrieve TokenGroups"); }
				}
				else { return ret; }

				buffer = Marshal.AllocHGlobal((int)returnLength);
				if (!UnsafeNativeMethods.GetTokenInformation(token, TokenInformationClass.TokenGroups, buffer, returnLength, out returnLength))
				{
					throw new WindowsException($"Could not retrieve TokenGroups into {returnLength} byte buffer");
				}

				TOKEN_GROUPS tg = (TOKEN_GROUPS)Marshal.PtrToStructure(buffer, typeof(TOKEN_GROUPS));
				if (tg.GroupCount == 0) { return ret; }
				var szSAA = Marshal.SizeOf(typeof(SID_AND_ATTRIBUTES));
				IntPtr[] sids = new IntPtr[tg.GroupCount];
				// The Groups array offset comes from OffsetOf rather than the count's size,
				// because padding can place the array after the count. With offset 8 and entry
				// size 16, entry 2 starts 40 bytes in.
				var saaOffset = Marshal.OffsetOf(typeof(TOKEN_GROUPS), "Groups").ToInt32();
				for (int n = 0; n < tg.GroupCount; n++)
				{
					SID_AND_ATTRIBUTES saa = (SID_AND_ATTRIBUTES)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + (n * szSAA) + saaOffset), typeof(SID_AND_ATTRIBUTES));
					sids[n] = saa.Sid;
				}

				// The SID pointers are read only while buffer is still allocated, so translation
				// stays inside the try, ahead of the finally that frees it.
				ret = TranslateGroupSIDs(sids);
			}
			finally { if (buffer != IntPtr.Zero) { Marshal.FreeHGlobal(buffer); } }

			return ret;
		}
		/// <summary>
		/// Returns one UserGroup per input SID in input order. It opens the local LSA policy, looks
		/// the SIDs up, collects the referenced domain names, and then pairs each translated name
		/// with its domain.
		/// </summary>
		public static List<UserGroup> TranslateGroupSIDs(IntPtr[] sids)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }
			List<UserGroup> ret = [];
			SafeLsaPolicyHandle policyHandle = SafeLsaPolicyHandle.InvalidHandle;
			SafeLsaMemoryHandle domainsHandle = SafeLsaMemoryHandle.InvalidHandle;
			SafeLsaMemoryHandle namesHandle = SafeLsaMemoryHandle.InvalidHandle;

			try
			{
				// Open up this machine's LSA policy handle - We need it for the SID
				// lookup in the next step.
				LSA_OBJECT_ATTRIBUTES q = new();
				uint status = UnsafeNativeMethods.LsaOpenPolicy(null, ref q, AccessMask.PolicyLookupNames, out policyHandle);
				if (status != (uint)WindowsErrorCode.NO_ERROR) { throw new WindowsException(unchecked((int)status), "Error opening LSA policy"); }
				status = UnsafeNativeMethods.LsaLookupSids(policyHandle, sids.Length, sids, ref domainsHandle, ref namesHandle);
				switch (status)
				{
					case (uint)WindowsErrorCode.NO_ERROR:
					// A partial mapping is still processed so that resolved entries are returned.
					// Every other status throws.
					case (uint)WindowsErrorCode.STATUS_SOME_NOT_MAPPED:
						List<string> domains = [];
						if (!domainsHandle.IsInvalid)
						{
							LSA_REFERENCED_DOMAIN_LIST ldri = (LSA_REFERENCED_DOMAIN_LIST)Marshal.PtrToStructure(domainsHandle.DangerousGetHandle(), typeof(LSA_REFERENCED_DOMAIN_LIST));
							IntPtr curDomain = ldri.Domains;
							var lsaTrustInfoSize = Marshal.SizeOf(typeof(LSA_TRUST_INFORMATION));
							// Domain entries are read by stepping one LSA_TRUST_INFORMATION size
							// at a time through the array.
							for (uint n = 0; n < ldri.Entries; n++)
							{
								LSA_TRUST_INFORMATION lti = (LSA_TRUST_INFORMATION)Marshal.PtrToStructure(curDomain, typeof(LSA_TRUST_INFORMATION));
								domains.Add(lti.Name.GetValue());
								curDomain += lsaTrustInfoSize;
							}
						}

						var szLTN = Marshal.SizeOf(typeof(LSA_TRANSLATED_NAME));
						var namesHandleIncrement = namesHandle.GetIncrementable();
						// LSA returns one translated name per input SID in the same order, so the
						// loop bound is sids.Length.
						for (int n = 0; n < sids.Length; n++)
						{
							LSA_TRANSLATED_NAME ltn = (LSA_TRANSLATED_NAME)Marshal.PtrToStructure(namesHandleIncrement.DangerousGetHandle(), typeof(LSA_TRANSLATED_NAME));
							var name = ltn.Name.GetValue();
							// A negative DomainIndex, or one past the domain list, yields an empty
							// Domain.
							ret.Add(new UserGroup() { Name = name, Domain = (ltn.DomainIndex >= 0) && (ltn.DomainIndex < domains.Count) ? domains[ltn.DomainIndex] : string.Empty, Use = ltn.Use, SID = new SecurityIdentifier(sids[n]) });
							namesHandleIncrement.Increment(szLTN);
						}

						break;
					default:
						throw new WindowsException(unchecked((int)status), "Error looking up SIDs");
				}
			}
			finally
			{
				// All three handles start as InvalidHandle, so whichever ones a failing step never
				// filled are skipped when closing.
				Utilities.CloseSafeHandleIfValid(domainsHandle);
				Utilities.CloseSafeHandleIfValid(namesHandle);
				Utilities.CloseSafeHandleIfValid(policyHandle);
			}

			return ret;
		}
	}
}
