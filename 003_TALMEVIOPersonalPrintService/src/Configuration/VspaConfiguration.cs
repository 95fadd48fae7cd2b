/*
 * Bindable VSPA settings: user mapping by default, operation and address family left at their enum
 * zero values, reporting of printer adds and deletes on, default-printer options off, and an empty
 * terminal info mode array rather than null.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class VspaConfiguration
{
    public VspaMappingType MappingType { get; set; } = VspaMappingType.User;

    public VspaOperation Operation { get; set; }

    public VspaAddressFamily AddressFamily { get; set; }

    public bool RecreatePrintersOnConnect { get; set; }

    public bool ReportPrinterAdd { get; set; } = true;

    public bool ReportPrinterDelete { get; set; } = true;

    public VspaTerminalInfoMode[] TerminalInfoModes { get; set; } = Array.Empty<VspaTerminalInfoMode>();

    public bool ReportDefaultPrinter { get; set; }

    public bool RoamingDefaultPrinter { get; set; }
}
