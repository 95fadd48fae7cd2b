using System;

namespace TALMEVIO.Win32;

/// <summary>
/// Standard rights sit in bits 16 to 20, server and printer rights in the low 16 bits, and generic
/// rights in the top four bits. Several names share one value, so a reverse lookup may return any
/// of them.
/// </summary>
[Flags]
public enum AccessMask : uint
{
    PolicyLookupNames = 0x800,  /// Required to query the policy object.

    // Standard access rights
    Delete = 0x10000,  /// Required to delete the object.
    ReadControl = 0x20000,  /// Required to read information in the security descriptor for the object, not including the information in the system access control list (SACL). To read or write the SACL, you must request the ACCESS_SYSTEM_SECURITY access right. For more information, see SACL Access Right.
    WriteDac = 0x40000,  /// Required to modify the DACL in the security descriptor for the object.
    WriteOwner = 0x80000,  /// Required to change the owner in the security descriptor for the object.
    Synchronize = 0x100000,  /// The right to use the object for synchronization. This enables a thread to wait until the object is in the signaled state. Some object types do not support this access right.

    ServerAccessAdminister = 0x00000001,  /// Required to add, change, or delete servers.
    ServerAccessEnumerate = 0x00000002,  /// Required to enumerate the servers.

    /// <summary>
    /// 0x000F0000 | 0x1 | 0x2 = 0x000F0003.
    /// </summary>
    ServerAllAccess = 0x000F0000 |
                      ServerAccessAdminister |
                      ServerAccessEnumerate,  /// Includes STANDARD_RIGHTS_REQUIRED in addition to all access rights in this table.

    StandardRightsRequired = 0x000F0000,  /// Combines DELETE, READ_CONTROL, WRITE_DAC, and WRITE_OWNER access.
    StandardRightsRead = 0x00020000,  /// Currently defined to equal READ_CONTROL.
    /// <summary>
    /// Equal to StandardRightsRead and ReadControl, so these three cannot be told apart.
    /// </summary>
    StandardRightsWrite = 0x00020000,  /// Currently defined to equal READ_CONTROL.
    StandardRightsExecute = 0x00020000,  /// Currently defined to equal READ_CONTROL.
    StandardRightsAll = 0x001F0000,  /// Combines DELETE, READ_CONTROL, WRITE_DAC, WRITE_OWNER, and SYNCHRONIZE access.
    SpecificRightsAll = 0x0000FFFF,  /// Combines all the STANDARD_RIGHTS_* access rights.

    AccessSystemSecurity = 0x01000000,  /// Required to read or write the system access control list (SACL).
    MaximumAllowed = 0x02000000,  /// A special access right that is only used to obtain a handle to an object. For more information, see Access Rights and Access Control Lists (ACLs).

    GenericRead = 0x80000000,  /// Includes STANDARD_RIGHTS_READ, PRINTER_ACCESS_USE.
    GenericWrite = 0x40000000,  /// Includes STANDARD_RIGHTS_WRITE, PRINTER_ACCESS_ADMINISTER.
    GenericExecute = 0x20000000,  /// Includes STANDARD_RIGHTS_EXECUTE, PRINTER_ACCESS_USE.
    GenericAll = 0x10000000,  /// Includes STANDARD_RIGHTS_REQUIRED, PRINTER_ACCESS_ADMINISTER, and PRINTER_ACCESS_USE.

    // Printer specific access rights
    PrinterAccessAdminister = 0x00000004,  /// 0x001000F4: STANDARD_RIGHTS_ALL
    PrinterAccessUse = 0x00000008,
    PrinterAccessManageLimited = 0x00000040,
    PRINTER_ACCESS_ADMINISTER = PrinterAccessAdminister,
    PRINTER_ACCESS_USE = PrinterAccessUse,
    Use = PrinterAccessUse,
    /// <summary>
    /// 0x000F0000 | 0x4 | 0x8 = 0x000F000C.
    /// </summary>
    PrinterAllAccess = 0x000F0000 |
        PrinterAccessAdminister |
        PrinterAccessUse,  /// Includes STANDARD_RIGHTS_REQUIRED in addition to all access rights in this table.
    MANAGE_PRINTER = PrinterAllAccess,  /// The "Manage this printer" permission.
    /// <summary>
    /// 0x00020000 | 0x8 = 0x00020008.
    /// </summary>
    PrinterExecute = 0x00020000 |
        PrinterAccessUse  /// Includes STANDARD_RIGHTS_EXECUTE in addition to all access rights in this table.
}
