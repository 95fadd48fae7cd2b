/*
 * Chooses delete, stop or hold on a filter error; Unknown is -1, so the default 0 is Delete.
 */
namespace TALMEVIO.VPSX
{
    public enum VpsxFilterErrorAction
    {
        Unknown = -1,
        Delete = 0,
        Stop = 1,
        Hold = 2
    }
}
