/*
 * Exception that carries an SNMP ErrorStatus next to its message; the status is set once in the
 * constructor and is read-only afterwards.
 */
using System;

using TALMEVIO.SNMP.Messages;

namespace TALMEVIO.SNMP.Exceptions
{
#nullable disable
  public class SNMPException : Exception
  {
    public ErrorStatus ErrorStatus { get; private set; }

    public SNMPException(ErrorStatus status_, string msg_)
      : base(msg_)
    {
      this.ErrorStatus = status_;
    }
  }
}
