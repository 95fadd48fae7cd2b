/*
 * Builds the request that reports a driver install back to the server. The install host, driver
 * names and files, and a message are sent as operation attributes under
 * Operation.VpsxReportPrinterInstall. Each property reads and writes OperationAttributes by its
 * wire name, and a private nested attribute set registers those names.
 */
using System;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class ReportPrinterInstallRequest : BasePrinterRequest
    {
        /// <summary>
        /// Each request builds its own nested attribute set from uri, charset and naturalLang and
        /// passes it to the base as the operation attributes.
        /// </summary>
        public ReportPrinterInstallRequest(Uri uri, string charset = null, string naturalLang = null)
          : base(Operation.VpsxReportPrinterInstall, (PrinterOperationAttributeSet) new ReportPrinterInstallRequest.ReportPrinterInstallOperationAttrs(uri, charset, naturalLang))
        {
        }

        public string InstallHost
        {
            get => this.OperationAttributes.GetText("InstallHost");
            set => this.OperationAttributes.SetValue("InstallHost", (object) value);
        }

        /// <summary>
        /// Uses the same wire names as PrinterDriverInfo ("PrinterModel", "PrinterOptions" and the
        /// driver file keys), so values read from a driver info response can be copied property for
        /// property into this request.
        /// </summary>
        public string DriverName
        {
            get => this.OperationAttributes.GetText("PrinterModel");
            set => this.OperationAttributes.SetValue("PrinterModel", (object) value);
        }

        public string DriverOptionsName
        {
            get => this.OperationAttributes.GetText("PrinterOptions");
            set => this.OperationAttributes.SetValue("PrinterOptions", (object) value);
        }

        public string DriverIndexKey
        {
            get => this.OperationAttributes.GetText("DriverIndexKey");
            set => this.OperationAttributes.SetValue("DriverIndexKey", (object) value);
        }

        public string DriverCabFile
        {
            get => this.OperationAttributes.GetText("DriverCabFile");
            set => this.OperationAttributes.SetValue("DriverCabFile", (object) value);
        }

        public string DriverInfFile
        {
            get => this.OperationAttributes.GetText("DriverInfFile");
            set => this.OperationAttributes.SetValue("DriverInfFile", (object) value);
        }

        public string DriverInfVersion
        {
            get => this.OperationAttributes.GetText("DriverInfVersion");
            set => this.OperationAttributes.SetValue("DriverInfVersion", (object) value);
        }

        /// <summary>
        /// The wire name is lowercase "message", unlike the capitalised names of the other
        /// attributes here.
        /// </summary>
        public string Message
        {
            get => this.OperationAttributes.GetText("message");
            set => this.OperationAttributes.SetValue("message", (object) value);
        }

        private sealed class ReportPrinterInstallOperationAttrs : PrinterOperationAttributeSet
        {
            public ReportPrinterInstallOperationAttrs(
              Uri uri,
              string charset = null,
              string naturalLang = null)
              : base(uri, charset, naturalLang)
            {
                // Registers the shared prototype list after the base constructor has taken uri,
                // charset and naturalLang.
                this.RegisterPrototypes(ReportPrinterInstallRequest.ReportPrinterInstallOperationAttrs._prototypes);
            }

            /// <summary>
            /// Eight entries, all with the NameNoLang tag, whereas PrinterDriverInfo registers the
            /// six shared driver names with TextNoLang. The declared size must match the entry
            /// count.
            /// </summary>
            private static readonly IAttribute[] _prototypes = new IAttribute[8]
            {
        (IAttribute) TextAttribute.Prototype("InstallHost", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("PrinterModel", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("PrinterOptions", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("DriverIndexKey", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("DriverCabFile", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("DriverInfFile", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("DriverInfVersion", ValueTag.NameNoLang),
        (IAttribute) TextAttribute.Prototype("message", ValueTag.NameNoLang)
            };
        }
    }
}
