/*
 * Declares two privacy contracts: an internal encryptor that encrypts and decrypts SNMPv3 messages
 * and reports whether it needs engine time, and a public salt source that reports its salt length
 * and produces salts from USM discovery data.
 */
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.Messages.V3;
using System;
using System.Security;

namespace TALMEVIO.SNMP.Privacy {
  internal interface IEncryptor {
    void Encrypt(SNMPv3Message msg_);
    void Decrypt(SNMPv3Message msg_);
    bool RequiresEngineTime();
  }

  public interface ISaltGenerator {
    Int32 GetSaltLengthInBytes();
    Byte[] GetNextSalt(USMDiscoveryData data_);
  }
}
