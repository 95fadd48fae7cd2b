using System;
using System.Security.Cryptography;
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages.V3;

namespace TALMEVIO.SNMP.Auth
{
	/// <summary>
	/// Base for the HMAC authentication protocols: subclasses name the hash and how many octets
	/// of the HMAC are carried in msgAuthenticationParameters.
	/// </summary>
	public abstract class HMACAuthenticator : IAuthenticator
	{
		private const int EXPANDED_PASSPHRASE_LENGTH = 1048576;

		private readonly HashAlgorithmName _hashName;
		private readonly int _macLength;
		private readonly byte[] _authKey;

		protected HMACAuthenticator(USMConfig config_, byte[] engineID_, HashAlgorithmName hashName_, int macLength_)
		{
			_hashName = hashName_;
			_macLength = macLength_;

			// A pre-localized passphrase already is the key for this engine.
			if (config_.AuthIsPreLocalized) _authKey = config_.AuthPassphrase;
			else _authKey = PasswordToKey(config_.AuthPassphrase, engineID_);
		}

		public byte[] PasswordToKey(byte[] passphrase_, byte[] engineID_)
		{
			if (passphrase_ == null || passphrase_.Length == 0)
			{
				throw new AuthenticationException("Cannot derive a key from an empty passphrase");
			}

			using (var hash = IncrementalHash.CreateHash(_hashName))
			{
				// Hash the passphrase repeated to fill 1 MB, 64 octets at a time.
				var block = new byte[64];
				int index = 0;
				for (int count = 0; count < EXPANDED_PASSPHRASE_LENGTH; count += block.Length)
				{
					for (int i = 0; i < block.Length; i++)
					{
						block[i] = passphrase_[index++ % passphrase_.Length];
					}
					hash.AppendData(block);
				}
				byte[] ku = hash.GetHashAndReset();

				// Localize to the authoritative engine.
				hash.AppendData(ku);
				hash.AppendData(engineID_ ?? Array.Empty<byte>());
				hash.AppendData(ku);
				return hash.GetHashAndReset();
			}
		}

		public byte[] GetChainedKey(byte[] passphrase_, byte[] engineID_, int keyLen_)
		{
			byte[] key = PasswordToKey(passphrase_, engineID_);
			byte[] block = key;
			while (key.Length < keyLen_)
			{
				block = PasswordToKey(block, engineID_);
				byte[] longer = new byte[key.Length + block.Length];
				Array.Copy(key, longer, key.Length);
				Array.Copy(block, 0, longer, key.Length, block.Length);
				key = longer;
			}

			if (key.Length > keyLen_)
			{
				Array.Resize(ref key, keyLen_);
			}
			return key;
		}

		public void PrepareOutgoingMessage(SNMPv3Message msg_)
		{
			// The HMAC is taken over the message with zeros in place of the parameters; writing
			// the result back keeps the length, so the encoding around it stays the same.
			msg_.SecurityParameters.AuthenticationParameters = new byte[_macLength];
			msg_.SecurityParameters.AuthenticationParameters = ComputeMAC(msg_.ToByteArray());
		}

		public void AuthenticateIncomingMessage(SNMPv3Message msg_)
		{
			byte[] received = msg_.SecurityParameters.AuthenticationParameters;
			if (received == null || received.Length != _macLength)
			{
				throw new AuthenticationException("Expected msgAuthenticationParameters of length {0}, but received length {1}", _macLength, received?.Length ?? 0);
			}

			byte[] whole;
			if (msg_.ReadBuffer != null)
			{
				// Check the octets as received, since encoding the decoded message again may differ
				// from the sender's encoding (for example in the form of its lengths). The message
				// starts at index 0 of the buffer it was read from.
				whole = new byte[msg_.ReadOffset + msg_.ReadLength];
				Array.Copy(msg_.ReadBuffer, whole, whole.Length);
				int offset = FindAuthenticationParameters(whole, msg_.ReadOffset, out int len);
				Array.Clear(whole, offset, len);
			}
			else
			{
				msg_.SecurityParameters.AuthenticationParameters = new byte[_macLength];
				whole = msg_.ToByteArray();
				msg_.SecurityParameters.AuthenticationParameters = received;
			}

			if (!CryptographicOperations.FixedTimeEquals(ComputeMAC(whole), received))
			{
				throw new AuthenticationException("The message authentication code of the received message does not match");
			}
		}

		private byte[] ComputeMAC(byte[] message_)
		{
			byte[] mac = CryptographicOperations.HmacData(_hashName, _authKey, message_);
			Array.Resize(ref mac, _macLength);
			return mac;
		}

		/// <summary>
		/// Finds the content of msgAuthenticationParameters in an encoded SNMPv3 message, given
		/// the start of the message's content: version, msgGlobalData, then the octet string of
		/// msgSecurityParameters holding the USM sequence, whose fifth entry it is.
		/// </summary>
		private static int FindAuthenticationParameters(byte[] msg_, int contentOffset_, out int len_)
		{
			int offset = contentOffset_;
			SkipValue(msg_, ref offset); // msgVersion
			SkipValue(msg_, ref offset); // msgGlobalData
			BERCodec.ReadTag(msg_, ref offset); // msgSecurityParameters
			BERCodec.ReadLength(msg_, ref offset);
			BERCodec.ReadTag(msg_, ref offset); // UsmSecurityParameters
			BERCodec.ReadLength(msg_, ref offset);
			for (int i = 0; i < 4; i++)
			{
				SkipValue(msg_, ref offset); // engine ID, boots, time, user name
			}
			BERCodec.ReadTag(msg_, ref offset);
			len_ = BERCodec.ReadLength(msg_, ref offset);
			return offset;
		}

		private static void SkipValue(byte[] msg_, ref int offset_)
		{
			BERCodec.ReadTag(msg_, ref offset_);
			int len = BERCodec.ReadLength(msg_, ref offset_);
			offset_ += len;
		}
	}
}
