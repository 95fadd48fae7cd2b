/*
 * Dialog size choices; Small is the zero default and Embedded is last.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public enum DialogSize
    {
        Small, Medium, Large, Full, Right, Embedded
    }
}
