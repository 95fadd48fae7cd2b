/*
 * Notification content choices with fixed numbers. None is 0, so it is the default.
 */
namespace TALMEVIO.VPSX.DataType;

public enum NotifyWithValue
{
    None = 0,
    FullMessage = 1,
    Headers = 2,
}
