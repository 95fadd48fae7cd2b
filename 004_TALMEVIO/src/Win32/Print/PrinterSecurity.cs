using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// The access control and audit rules of a printer, read from its handle.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class PrinterSecurity : NativeObjectSecurity
{
    internal PrinterSecurity(SafePrinterHandle handle, AccessControlSections sections)
        : base(false, ResourceType.Printer, handle, sections)
    {
    }

    public override Type AccessRightType => typeof(TALMEVIO.Win32.AccessMask);

    public override Type AccessRuleType => typeof(PrinterAccessRule);

    public override Type AuditRuleType => typeof(PrinterAuditRule);

    public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
    {
        return new PrinterAccessRule(identityReference, unchecked((TALMEVIO.Win32.AccessMask)accessMask), isInherited, inheritanceFlags, propagationFlags, type);
    }

    public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
    {
        return new PrinterAuditRule(identityReference, unchecked((TALMEVIO.Win32.AccessMask)accessMask), isInherited, inheritanceFlags, propagationFlags, flags);
    }
}
