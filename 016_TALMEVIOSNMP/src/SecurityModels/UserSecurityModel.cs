using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.MIB;
using TALMEVIO.SNMP.Transport;
using TALMEVIO.SNMP.Messages;
using System;
using TALMEVIO.SNMP.Messages.V3;
using TALMEVIO.SNMP.Privacy;
using TALMEVIO.SNMP.Auth;

namespace TALMEVIO.SNMP.SecurityModels
{
	public class UserSecurityModel : ISecurityModel
	{
		private USMConfig _config;
		private SemaphoreSlim _discoverySemaphore;
		private USMDiscoveryData _discoveryData;
		private IAuthenticator _authenticator;
		private IEncryptor _encryptor;

		private int _msgId = new Random().Next(int.MaxValue);
		private volatile bool _useFallbackContext;

		private static readonly OID OID_UNSUPPORTED_SECURITY = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsUnsupportedSecLevels();
		private static readonly OID OID_NOT_IN_TIME_WINDOW = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsNotInTimeWindows();
		private static readonly OID OID_UNKNOWN_USER_NAME = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsUnknownUserNames();
		private static readonly OID OID_UNKNOWN_ENGINE_ID = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsUnknownEngineIDs();
		private static readonly OID OID_WRONG_DIGEST = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsWrongDigests();
		private static readonly OID OID_DECRYPTION_ERROR = TALMEVIO.SNMP.MIB.UserBasedSM.usmStatsDecryptionErrors();
		private static readonly OID OID_UNKNOWN_CONTEXTS = TALMEVIO.SNMP.MIB.TargetMIB.snmpUnknownContexts();
		private static readonly OID OID_UNAVAILABLE_CONTEXTS = TALMEVIO.SNMP.MIB.TargetMIB.snmpUnavailableContexts();

		public UserSecurityModel(USMConfig cfg_)
		{
			_config = cfg_;
			_discoverySemaphore = new SemaphoreSlim(1, 1);
			_discoveryData = null;
		}

		private int NextMessageID()
		{
			return System.Threading.Interlocked.Increment(ref _msgId);
		}

		/// <summary>
		/// The outer check skips the semaphore once discovery is done; the inner check stops a
		/// second waiter from repeating discovery another caller just finished.
		/// </summary>
		private async Task CheckDiscovery(ITransport transport_, bool forceRefresh_ = false)
		{
			// If discovery data either hasn't been received or has been found to be stale, then recalculate it.
			if (_discoveryData == null || forceRefresh_)
			{
				await _discoverySemaphore.WaitAsync().ConfigureAwait(false);
				try
				{
					if (_discoveryData == null || forceRefresh_)
					{
						if (forceRefresh_)
						{
							// RFC3414 Section 4 also indicates scopedPDU's contextEngineId is set to 0, 
							// and its localtime is also set to 0 to force synchronization.
							// Currently that doesn't seem to be needed.
							_discoveryData.EngineTime = 0;
						}
						else
						{
							// Send the initial discovery message.
							_discoveryData = await PerformDiscovery(transport_);
							if (_discoveryData.EngineID == null || _discoveryData.EngineID.Length == 0)
							{
								throw new USMException("No USM engine ID received after initial discovery request");
							}

							// Create the authenticator and encryptor if the protocol is defined.
							_authenticator = CreateAuthenticator(_discoveryData);
							// Encryption is created only with an authenticator, since the
							// encryptor derives its key through it.
							if (_authenticator != null)
							{
								_encryptor = CreateEncryptor(_discoveryData, _authenticator);
							}
						}

						if (_discoveryData.EngineTime == 0)
						{
							// The cached discovery data is no good, so send a second discovery request to get the time.
							_discoveryData = await PerformDiscovery(transport_);
							if (_discoveryData.EngineTime == 0)
							{
								throw new USMException("No USM engine time received after second discovery request");
							}

							// The time is now known. Some kinds of encryptors require the time, otherwise they make a dummy salt early in discovery.
							if (_encryptor != null && _encryptor.RequiresEngineTime())
							{
								_encryptor = CreateEncryptor(_discoveryData, _authenticator);
							}
						}
					}
				}
				catch (USMException)
				{
					// USM errors pass through unchanged; any other failure is wrapped so callers
					// see a single exception type.
					throw;
				}
				catch (Exception e)
				{
					throw new USMException("Error performing SNMPv3 USM discovery", e);
				}
				finally
				{
					_discoverySemaphore.Release();
				}
			}
		}

		private async Task<USMDiscoveryData> PerformDiscovery(ITransport transport_)
		{
			// Send the first message as a discovery request, without auth or encryption.
			var req = new SNMPv3Message();
			var pdu = new GetRequest() { RequestId = req.GlobalData.MsgID };
			req.ScopedPDU.PDU = pdu;

			var rsp = new SNMPv3Message();
			// The first discovery passes null data, so no engine ID, boots or time are set on the
			// request.
			await Send(transport_, req, rsp, _discoveryData);

			// Collect the first two return values.

			var report = rsp.ScopedPDU.PDU as Report;
			if (report == null)
			{
				throw new PDUFormatException("Received an unexpected PDU type");
			}
			else if (report.ErrorStatus != ErrorStatus.NoError)
			{
				throw new USMException("Error performing USM (SNMPv3) discovery: {0}", report.ErrorStatus);
			}

			var result = new USMDiscoveryData
			{
				EngineID = rsp.SecurityParameters.AuthoritativeEngineID,
				EngineBoots = rsp.SecurityParameters.AuthoritativeEngineBoots,
				EngineTime = rsp.SecurityParameters.AuthoritativeEngineTime,
				ContextEngineID = rsp.ScopedPDU.ContextEngineID,
				ContextName = rsp.ScopedPDU.ContextName
			};

			return result;
		}

		private IAuthenticator CreateAuthenticator(USMDiscoveryData discoveryData_)
		{
			switch (_config.AuthProtocol)
			{
				case AuthenticationProtocol.MD5:
					return new MD5Authenticator(_config, discoveryData_.EngineID);

				case AuthenticationProtocol.SHA1:
					return new SHA1Authenticator(_config, discoveryData_.EngineID);

				case AuthenticationProtocol.SHA256:
					return new SHA256Authenticator(_config, _discoveryData.EngineID);

				case AuthenticationProtocol.SHA512:
					return new SHA512Authenticator(_config, _discoveryData.EngineID);

				case AuthenticationProtocol.None:
				default:
					return null;
			}
		}

		private IEncryptor CreateEncryptor(USMDiscoveryData discoveryData_, IAuthenticator auth_)
		{
			switch(_config.PrivacyProtocol)
			{
				case PrivacyProtocol.DES:
					return new DESEncryptor(_config, auth_, discoveryData_);

				case PrivacyProtocol.TripleDES:
					return new TripleDESEncryptor(_config, auth_, discoveryData_);

				case PrivacyProtocol.AES128:
					return new AESEncryptor(_config, auth_, discoveryData_, 128);

				case PrivacyProtocol.AES192:
					return new AESEncryptor(_config, auth_, discoveryData_, 192);

				case PrivacyProtocol.AES256:
					return new AESEncryptor(_config, auth_, discoveryData_, 256);

				case PrivacyProtocol.None:
				default:
					return null;
			}
		}

		private async Task Send(ITransport transport_, SNMPv3Message req_, SNMPv3Message rsp_, USMDiscoveryData discovery_)
		{
			// Authentication is flagged only with an authenticator, and encryption only when
			// authentication is also on.
			GlobalData.MsgFlagsEnum msgFlags = GlobalData.MsgFlagsEnum.Reportable;
			if (_authenticator != null)
			{
				msgFlags |= GlobalData.MsgFlagsEnum.Authenticated;

				if (_encryptor != null)
				{
					msgFlags |= GlobalData.MsgFlagsEnum.Encrypted;
				}
			}

			// Set global header information.
			req_.GlobalData.MsgID = NextMessageID(); // Although this should be randomized, doing so would preclude matching responses with requests in a non-synchronous environment.
			req_.GlobalData.MsgMaxSize = transport_.MaxMessageSize;
			req_.GlobalData.MsgSecurityModel = 3; // USM security model.
			req_.GlobalData.MsgFlags = new byte[] { (byte)msgFlags };

			// Set security parameters.
			req_.SecurityParameters.UserName = _config.User;
			// Discovery values go in before the context override, so a configured ContextName
			// takes precedence over the discovered one.
			if (discovery_ != null) // Discovery data may come late if it hasn't been received yet.
			{
				req_.SecurityParameters.AuthoritativeEngineID = discovery_.EngineID;
				req_.SecurityParameters.AuthoritativeEngineBoots = discovery_.EngineBoots;
				req_.SecurityParameters.AuthoritativeEngineTime = discovery_.EngineTime;
				req_.ScopedPDU.ContextEngineID = discovery_.ContextEngineID;
				req_.ScopedPDU.ContextName = discovery_.ContextName;
			}
			if (_config.ContextName != null && !_useFallbackContext)
			{
				req_.ScopedPDU.ContextName = _config.ContextName;
			}

			// If secure authentication/encryption is required, then write the message and encrypt its PDU portion before sending.
			if (_authenticator != null)
			{
				if(_encryptor != null)
				{
					_encryptor.Encrypt(req_);
				}

				_authenticator.PrepareOutgoingMessage(req_);
			}

			await transport_.SendRequest(req_, rsp_, _config.CancellationToken);

			// Ensure the auth/crypt bits don't come back as different than expected.
			GlobalData.MsgFlagsEnum responseFlags = GlobalData.MsgFlagsEnum.None;
			// An empty flags field is read as no flags, so an authenticated request then accepts
			// only a Report.
			if(rsp_.GlobalData.MsgFlags.Length > 0)
			{
				responseFlags = (GlobalData.MsgFlagsEnum)rsp_.GlobalData.MsgFlags[0];
			}

			if (_authenticator != null)
			{
				if (responseFlags.HasFlag(GlobalData.MsgFlagsEnum.Authenticated))
				{
					_authenticator.AuthenticateIncomingMessage(rsp_);
				}
				else if (!(rsp_.ScopedPDU.PDU is Report))
				{
					// Only reports (RFC3414 Section 3.2) may come back unauthenticated for an authenticated request.
					throw new USMException("Received an unauthenticated response to an authenticated request");
				}

				if (_encryptor != null && responseFlags.HasFlag(GlobalData.MsgFlagsEnum.Encrypted))
				{
					_encryptor.Decrypt(rsp_);
				}
			}
		}

		public async Task<Sequence> SendPDU(ITransport transport_, Sequence pdu_)
		{
			await CheckDiscovery(transport_);

			// Send a request / receive a response.
			SNMPv3Message request = new SNMPv3Message();
			request.ScopedPDU.PDU = pdu_;
			SNMPv3Message response = new SNMPv3Message();
			await Send(transport_, request, response, _discoveryData);

			// If the provided context was wrong, then set the context to the correct value and try again once.

			if (response.ScopedPDU.PDU is PDU p && p.ErrorStatus == ErrorStatus.AuthorizationError)
			{
				_discoveryData.ContextName = _config.FallbackContextName;
				_useFallbackContext = true;
				response = new SNMPv3Message();

				await Send(transport_, request, response, _discoveryData); // Intentionally not changing the message ID or anything. This is a retry of the same PDU.
			}

			// In some cases we may get a report instead of the expected PDU. Handle that here.

			var report = response.ScopedPDU.PDU as Report;
			if (report != null)
			{
				// Given that detection and retrying may be different if the report is related to time, keep track of whether we should handle cases like that.
				bool proceed = false;

				// Send a new discovery message if the time window has been missed.

				if (report.VarBindList.Contains(OID_NOT_IN_TIME_WINDOW))
				{
					await CheckDiscovery(transport_, true); // Force a refresh.
					proceed = true;
				}

				// Use the fallback context if the context doesn't exist or isn't available on the agent.

				else if (report.VarBindList.Contains(OID_UNKNOWN_CONTEXTS) || report.VarBindList.Contains(OID_UNAVAILABLE_CONTEXTS))
				{
					_discoveryData.ContextName = _config.FallbackContextName;
					_useFallbackContext = true;
					proceed = true;
				}

				if (proceed)
				{
					response = new SNMPv3Message();
					await Send(transport_, request, response, _discoveryData); // The message ID does not change since this is a retry from the same PDU.

					// If this request returns a report, we must also check it.
					report = response.ScopedPDU.PDU as Report;
				}
			}

			// If there is a report after possible handling, then generate an appropriate exception.
			if (report != null)
			{
				throw GetExceptionFromReport(report);
			}

			return response.ScopedPDU.PDU;
		}

		private static USMException GetExceptionFromReport(Report report_)
		{
			// Checks run in a fixed order, so a report listing several counters yields the first
			// matching message.
			if (report_.VarBindList.Contains(OID_UNSUPPORTED_SECURITY))
			{
				return new USMException("USM security level not supported by remote device.");
			}
			else if (report_.VarBindList.Contains(OID_NOT_IN_TIME_WINDOW))
			{
				return new USMException("USM engine time not in valid time window for remote device.");
			}
			else if (report_.VarBindList.Contains(OID_UNKNOWN_ENGINE_ID))
			{
				return new USMException("USM engine ID not known by remote device.");
			}
			else if (report_.VarBindList.Contains(OID_WRONG_DIGEST))
			{
				return new USMException("USM message authentication failed on remote device.");
			}
			else if (report_.VarBindList.Contains(OID_DECRYPTION_ERROR))
			{
				return new USMException("USM message decryption failed on remote device.");
			}

			return new USMException("USM report received instead of expected PDU.");
		}
	}
}
