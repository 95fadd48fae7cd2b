/*
 * Exception with plain, inner-exception and invariant-culture formatting constructors. A call with
 * an Exception as its second argument binds to the inner-exception overload, not the params one.
 */
using System;

namespace TALMEVIO.SNMP.Exceptions
{
#nullable disable
  public class USMException : Exception
  {
    public USMException(string msg_)
      : base(msg_)
    {
    }

    public USMException(string msg_, Exception innerException_)
      : base(msg_, innerException_)
    {
    }

    public USMException(string msg_, params object[] formatArgs_)
      : base(string.Format((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, msg_, formatArgs_))
    {
    }
  }
}
