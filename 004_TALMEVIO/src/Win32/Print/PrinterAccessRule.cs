using System.Security.AccessControl;
using System.Security.Principal;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// One access rule of a printer's DACL.
/// </summary>
public sealed class PrinterAccessRule : AccessRule
{
    public PrinterAccessRule(IdentityReference identity, TALMEVIO.Win32.AccessMask rights, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
        : base(identity, unchecked((int)rights), isInherited, inheritanceFlags, propagationFlags, type)
    {
    }

    public TALMEVIO.Win32.AccessMask Rights => unchecked((TALMEVIO.Win32.AccessMask)AccessMask);
}
