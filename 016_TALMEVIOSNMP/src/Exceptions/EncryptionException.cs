/*
 * Exception whose formatting constructor builds the message with string.Format under the invariant
 * culture, so numbers read the same on any locale.
 */
using System;

namespace TALMEVIO.SNMP.Exceptions
{
#nullable disable
  public class EncryptionException : Exception
  {
    public EncryptionException(string msg_)
      : base(msg_)
    {
    }

    public EncryptionException(string msg_, params object[] formatArgs_)
      : base(string.Format((IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, msg_, formatArgs_))
    {
    }
  }
}
