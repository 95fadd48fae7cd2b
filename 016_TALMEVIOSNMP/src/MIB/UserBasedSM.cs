/*
 * Static factories for fixed identifiers. Each call builds a new ten-arc array and OID, so no
 * instance is shared between callers. The six counters share the prefix 1.3.6.1.6.3.15.1.1 and
 * differ only in their last arc, 1 through 6.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.MIB
{
#nullable disable
  public static class UserBasedSM
  {
    public static OID usmStatsUnsupportedSecLevels() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      1U
    });

    public static OID usmStatsNotInTimeWindows() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      2U
    });

    public static OID usmStatsUnknownUserNames() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      3U
    });

    public static OID usmStatsUnknownEngineIDs() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      4U
    });

    public static OID usmStatsWrongDigests() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      5U
    });

    public static OID usmStatsDecryptionErrors() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      1U,
      6U
    });

    /// <summary>
    /// Unlike the counters above, this one sits under 1.3.6.1.6.3.15.1.2 rather than 15.1.1.
    /// </summary>
    public static OID usmUserSpinLock() => new OID(new uint[10]
    {
      1U,
      3U,
      6U,
      1U,
      6U,
      3U,
      15U,
      1U,
      2U,
      1U
    });
  }
}
