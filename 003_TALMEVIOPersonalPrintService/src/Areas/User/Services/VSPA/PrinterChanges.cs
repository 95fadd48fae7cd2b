/*
 * The two kinds of printer change: added or removed.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

public enum PrinterChanges
{
    Added,
    Removed
}
