namespace TALMEVIO.Win32;

/// <summary>
/// The REG_NOTIFY_CHANGE_* filter of RegNotifyChangeKeyValue.
/// </summary>
[Flags]
internal enum RegistryChangeNotificationFilter : uint
{
    /// <summary>A subkey is added or deleted.</summary>
    Key = 0x00000001,
    Attributes = 0x00000002,
    /// <summary>A value of the key is added, deleted or changed (REG_NOTIFY_CHANGE_LAST_SET).</summary>
    Value = 0x00000004,
    Security = 0x00000008,
    ThreadAgnostic = 0x10000000,
}
