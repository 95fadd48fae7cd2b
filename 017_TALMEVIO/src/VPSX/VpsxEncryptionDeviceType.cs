namespace TALMEVIO.VPSX
{
    /// <summary>
    /// Unknown is -1, so the default value 0 is TALMEVIOQueue.
    /// </summary>
    public enum VpsxEncryptionDeviceType
    {
        Unknown = -1,
        TALMEVIOQueue = 0,
        HP = 1,
        ISPP = 2,
        Lexmark = 3,
    }
}
