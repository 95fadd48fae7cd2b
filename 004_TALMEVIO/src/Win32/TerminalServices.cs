/*
 * Queries Remote Desktop sessions through the WTS API. It can open a server handle, read a
 * session's user name, domain name or client details, and list sessions in basic or extended form.
 * A null server handle is replaced by SafeWtsServerHandle.InvalidHandle, which the OpenServer
 * error message names as the way to target the local server. QuerySessions picks an
 * ISessionInfoQuery that fills a native buffer. It then walks that buffer one entry size at a
 * time, turning each entry into a Session and optionally attaching client data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Net.TerminalServices;
using TALMEVIO.Util.Net;
using TALMEVIO.Win32.SafeHandles;
namespace TALMEVIO.Win32
{
	public static class TerminalServices
	{
		/// <summary>
		/// Used as the default session id so that the single-session queries target the session the
		/// caller runs in.
		/// </summary>
		public const int WTS_CURRENT_SESSION = -1;

		/// <summary>
		/// The flags combine. IncludeState has the same value as ExtendedInfo, so HasFlag treats
		/// the two alike. ClientInfo adds one extra client query per listed session.
		/// </summary>
		[Flags]
		public enum QuerySessionsFlags
		{
			None = 0,
			/// <summary>
			/// Provide sessions with WTSEnumerateSessionsEx, which is more
			/// info than WTSEnumerateSessions.
			/// </summary>
			ExtendedInfo = 1,
			/// <summary>
			/// Retrieve client information
			/// </summary>
			ClientInfo = 2,
			/// <summary>
			/// Sessions with their state, user and domain, as given by ExtendedInfo.
			/// </summary>
			IncludeState = ExtendedInfo
		}
		/// <summary>
		/// Null and empty names are rejected, because the other methods already reach the local
		/// server when given a null handle. The caller receives the handle and is responsible for
		/// releasing it.
		/// </summary>
		public static SafeWtsServerHandle OpenServer(string server_)
		{
			if (string.IsNullOrEmpty(server_))
			{
				throw new ArgumentException("Server cannot be null or empty - If the local server is desired, simply pass null to the TerminalServices methods.");
			}

			var ret = UnsafeNativeMethods.WTSOpenServer(server_);
			if (ret.IsInvalid) { throw new WindowsException("Could not open handle to WTS server"); }

			return ret;
		}
		/// <summary>
		/// Returns an empty string when the query fails, because QueryStringValue maps failure to
		/// "".
		/// </summary>
		public static string QueryUserName(SafeWtsServerHandle serverHandle = null, int sessionId = WTS_CURRENT_SESSION) => QueryStringValue(serverHandle ?? SafeWtsServerHandle.InvalidHandle, sessionId, SessionInfoClass.UserName);
		public static string QueryDomainName(SafeWtsServerHandle serverHandle = null, int sessionId = WTS_CURRENT_SESSION) => QueryStringValue(serverHandle ?? SafeWtsServerHandle.InvalidHandle, sessionId, SessionInfoClass.DomainName);

		/// <summary>
		/// Returns null when the client-info query fails; otherwise copies every field, converting
		/// the raw address array using its address family.
		/// </summary>
		public static Client QueryClientInfo(SafeWtsServerHandle serverHandle = null, int sessionId = WTS_CURRENT_SESSION)
		{
			var ciData = QueryStructValue<ClientInfo>(serverHandle ?? SafeWtsServerHandle.InvalidHandle, sessionId, SessionInfoClass.ClientInfo);
			if (!ciData.HasValue) { return null; }

			ClientInfo ci = ciData.Value;
			Client ret = new()
			{
				ClientName = ci.ClientName,
				Domain = ci.Domain,
				UserName = ci.UserName,
				WorkDirectory = ci.WorkDirectory,
				InitialProgram = ci.InitialProgram,
				EncryptionLevel = ci.EncryptionLevel,
				ClientAddressFamily = ci.ClientAddressFamily,
				ClientAddress = IPUtils.GetIP((int)ci.ClientAddressFamily, TALMEVIO.Util.ConversionUtils.ShortArrayToTruncatedBytes(ci.ClientAddress)),
				HorizontalResolution = ci.HRes,
				VerticalResolution = ci.VRes,
				ColorDepth = ci.ColorDepth,
				ClientDirectory = ci.ClientDirectory,
				ClientBuildNumber = ci.ClientBuildNumber,
				ClientHardwareId = ci.ClientHardwareId,
				ClientProductId = ci.ClientProductId,
				OutBufCountHost = ci.OutBufCountHost,
				OutBufCountClient = ci.OutBufCountClient,
				OutBufLength = ci.OutBufLength,
				DeviceId = ci.DeviceId
			};

			return ret;
		}
		/// <summary>
		/// The null check repeats the public wrappers' substitution, so that internal callers
		/// passing null behave the same way.
		/// </summary>
		private static string QueryStringValue(SafeWtsServerHandle serverHandle_, int sessionId_, SessionInfoClass infoClass_)
		{
			if (!UnsafeNativeMethods.WTSQuerySessionInformationW(serverHandle_ ?? SafeWtsServerHandle.InvalidHandle, sessionId_, infoClass_, out SafeWtsSessionInfoHandle info, out uint bytesReturned)) { return ""; }

			return info.MarshalToString();
		}
		/// <summary>
		/// A failed query returns null instead of throwing, which is why T is wrapped as a nullable
		/// struct.
		/// </summary>
		private static T? QueryStructValue<T>(SafeWtsServerHandle serverHandle_, int sessionId_, SessionInfoClass infoClass_) where T : struct
		{
			if (UnsafeNativeMethods.WTSQuerySessionInformationW(serverHandle_, sessionId_, infoClass_, out SafeWtsSessionInfoHandle info, out uint bytesReturned))
			{
				return info.MarshalToStruct<T>();
			}

			return null;
		}
		/// <summary>
		/// DoQuery fills a buffer and entry count, GetInfoSize gives the stride between entries,
		/// and CreateSession reads the entry at the handle's current position. Each implementation
		/// expects only the handle type that its own DoQuery produced.
		/// </summary>
		private interface ISessionInfoQuery
		{
			bool DoQuery(SafeWtsServerHandle serverHandle_, out SafeHandleIncrementableZeroInvalid buffer_, out uint count_);
			int GetInfoSize();
			Session CreateSession(SafeHandleIncrementableZeroInvalid infoHandle_);
		}

		public static List<Session> QuerySessions(QuerySessionsFlags flags_ = QuerySessionsFlags.None, SafeWtsServerHandle serverHandle_ = null)
		{
			var ret = new List<Session>();
			// Without ExtendedInfo, basic WTSEnumerateSessions entries are used; otherwise level-1
			// WTSEnumerateSessionsEx entries.
			var q = (!flags_.HasFlag(QuerySessionsFlags.ExtendedInfo)) ? (ISessionInfoQuery)new SessionInfoQuery() : new SessionInfo1Query();
			SafeHandleIncrementableZeroInvalid p = null;
			uint c = 0;
			var serverHandle = serverHandle_ ?? SafeWtsServerHandle.InvalidHandle;
			if (q.DoQuery(serverHandle, out p, out c))
			{
				// Reads move an incrementable view of the buffer, while p keeps the original
				// handle that is closed after the loop.
				var info = p.GetIncrementable();
				var infoSize = q.GetInfoSize();

				for (uint n = 0; n < c; n++)
				{
					Session item = q.CreateSession(info);
					if (item != null)
					{
						ret.Add(item);
						// Client data is fetched with the same server handle. A failed client
						// query leaves Client null instead of failing the whole listing.
						if (flags_.HasFlag(QuerySessionsFlags.ClientInfo)) { item.Client = QueryClientInfo(serverHandle, (int)item.SessionId); }
					}

					// The cursor advances even when CreateSession returned null, keeping it
					// aligned with the next entry.
					info.Increment(infoSize);
				}

				p.Close();
			}
			else { throw new WindowsException("Error enumerating terminal services sessions"); }

			return ret;
		}

		private sealed class SessionInfoQuery : ISessionInfoQuery
		{
			public bool DoQuery(SafeWtsServerHandle serverHandle_, out SafeHandleIncrementableZeroInvalid buffer_, out uint count_)
			{
				SafeWtsSessionInfoHandle ptr = null;
				// Passes 0 for the API's reserved argument and 1 for its version argument.
				bool ret = UnsafeNativeMethods.WTSEnumerateSessions(serverHandle_, 0, 1, out ptr, out count_);
				buffer_ = ptr;

				return ret;
			}

			public int GetInfoSize() => Marshal.SizeOf(typeof(SessionInfo));

			public Session CreateSession(SafeHandleIncrementableZeroInvalid infoHandle_)
			{
				// Casting to SafeWtsSessionInfoHandle throws if the handle came from a different
				// query type.
				SessionInfo info = ((SafeWtsSessionInfoHandle)infoHandle_).MarshalToStruct<SessionInfo>();

				return new Session
				{
					SessionId = info.SessionId,
					State = info.State,
					Name = info.WinStationName
				};
			}
		}

		private sealed class SessionInfo1Query : ISessionInfoQuery
		{
			public bool DoQuery(SafeWtsServerHandle serverHandle_, out SafeHandleIncrementableZeroInvalid buffer_, out uint count_)
			{
				uint level = 1;
				// The level is passed by reference as the API requires, and 1 selects SessionInfo1
				// entries.
				var ret = UnsafeNativeMethods.WTSEnumerateSessionsEx(serverHandle_, ref level, 0, out SafeWtsSessionInfoExHandle p, out count_);
				// The entry type and count are stored on the handle before it is handed out, so
				// the handle carries a full description of its buffer.
				p.InfoType = SessionInfoType.SessionInfoLevel1;
				p.NumberOfEntries = count_;
				buffer_ = p;

				return ret;
			}

			public int GetInfoSize() => Marshal.SizeOf(typeof(SessionInfo1));

			public Session CreateSession(SafeHandleIncrementableZeroInvalid infoHandle_)
			{
				SessionInfo1 info = ((SafeWtsSessionInfoExHandle)infoHandle_).MarshalToStruct<SessionInfo1>();

				return new Session
				{
					ExecEnvId = info.ExecEnvId,
					SessionId = info.SessionId,
					State = info.State,
					Name = info.SessionName,
					Host = info.HostName,
					User = info.UserName,
					Domain = info.DomainName,
					Farm = info.FarmName
				};
			}
		}
	}
}
