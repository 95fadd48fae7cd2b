/*
 * Exception whose formatting constructor builds the message with string.Format under the invariant
 * culture, so numbers read the same on any locale.
 */
using System;
using System.Globalization;

namespace TALMEVIO.SNMP.Exceptions
{
#nullable disable
  public class BERException : Exception
  {
    public BERException(string msg_)
      : base(msg_)
    {
    }

    public BERException(string msg_, params object[] formatArgs_)
      : base(string.Format((IFormatProvider) CultureInfo.InvariantCulture, msg_, formatArgs_))
    {
    }
  }
}
