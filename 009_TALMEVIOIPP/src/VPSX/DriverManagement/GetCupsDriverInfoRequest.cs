using System;
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// Request returns a list of CUPS driver names. 
    /// 
    /// Send::
    ///     Op-attributes				
    ///		attributes-charset			
    ///		attributes-natural-language	
    ///		printer-uri					
    ///		Platform
    /// </summary>
    public class GetCupsDriverInfoRequest : BasePrinterRequest
    {
        #region Operation Attribute Set Definition

        
        /// <summary>
        /// This only suppresses an analyzer naming warning and has no effect at runtime.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")] 
        private sealed class GetCupsDriverInfoOperationAttrSet : PrinterOperationAttributeSet
        {
            /// <summary>
            /// The registered attribute prototype definitions that exist in this attribute set.
            /// </summary>
            private static readonly IAttribute[] _prototypes =
            [
                TextAttribute.Prototype("Platform", ValueTag.TextNoLang)
            ];

            /// <summary>
            /// This is a printer-level set, unlike the server-level sets the other requests use, so
            /// the base class decides which target URI attribute it carries.
            /// </summary>
            public GetCupsDriverInfoOperationAttrSet(Uri uri, string? charset = null, string? naturalLang = null) :
                base(uri, charset, naturalLang)
            {
                RegisterPrototypes(_prototypes);
            }
        }
        #endregion

        /// <summary>
        /// Constructor for the GetCupsDriverInfoRequest
        /// </summary>
        /// <param name="uri">The printer URI</param>
        /// <param name="charset">The attribute character set for the request</param>
        /// <param name="naturalLang">The attribute natural language for the request</param>
        public GetCupsDriverInfoRequest(Uri uri, string? charset = null, string? naturalLang = null) : base(
            Operation.VpsxGetCupsPrinterInstallInfo, new GetCupsDriverInfoOperationAttrSet(uri, charset, naturalLang))
        {
        }
        
        /// <summary>
        /// Platform to obtain CUPS driver info for
        /// </summary>
        public string? Platform
        {
            get => OperationAttributes.GetText("Platform");
            set => OperationAttributes.SetValue("Platform", value);
        }
        
        /// <summary>
        /// Set to true to indicate the platform is Linux
        /// </summary>
        public bool IsLinux
        {
            // This is an exact, case-sensitive comparison, so a value such as "Linux" with a
            // capital letter reads as false.
            get => Platform == PlatformLinux;
            set
            {
                // Assigning false never clears Platform; only assigning true changes it. Setting
                // both IsLinux and IsMacOSX to true leaves whichever was assigned last.
                if (value)
                {
                    Platform = PlatformLinux;
                }
            }
        }

        /// <summary>
        /// Set to true to indicate the platform is MacOS X
        /// </summary>
        public bool IsMacOSX
        {
            get => Platform == PlatformMacOSX;
            set
            {
                // Assigning false has no effect here, in the same way as IsLinux.
                if (value)
                {
                    Platform = PlatformMacOSX;
                }
            }
        }

        /// <summary>
        /// The Platform constant for Linux
        /// </summary>
        public const string PlatformLinux = "linux";

        /// <summary>
        /// The Platform constant for Mac OS X.
        /// </summary>
        public const string PlatformMacOSX = "mac";
    }
}
