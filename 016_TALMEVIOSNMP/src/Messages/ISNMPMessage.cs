/*
 * Contract for SNMP messages that are read from and written to byte buffers and carry a BER
 * sequence as their PDU.
 */
using TALMEVIO.SNMP.BER;
using System;

namespace TALMEVIO.SNMP.Messages {
  public interface ISNMPMessage {
    void Read(byte[] buffer_);
    Int32 Write(byte[] buffer_);

    Sequence PDU { get; set; }
  }

}
