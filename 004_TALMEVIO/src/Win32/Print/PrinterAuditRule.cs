using System.Security.AccessControl;
using System.Security.Principal;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// One audit rule of a printer's SACL.
/// </summary>
public sealed class PrinterAuditRule : AuditRule
{
    public PrinterAuditRule(IdentityReference identity, TALMEVIO.Win32.AccessMask rights, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
        : base(identity, unchecked((int)rights), isInherited, inheritanceFlags, propagationFlags, flags)
    {
    }

    public TALMEVIO.Win32.AccessMask Rights => unchecked((TALMEVIO.Win32.AccessMask)AccessMask);
}
