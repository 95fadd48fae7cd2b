/*
 * Defines printer status codes, a sort direction and bit-flag sets for a printer's options,
 * protocol settings, trace switches and licensed features. Each flag set is a uint marked [Flags],
 * so values combine with | and are tested with & or HasFlag, and a stored number maps straight
 * onto the members. Several members are second names for a bit that is already named, so setting
 * either name sets both. Enum.ToString on such a value may return any of the names that share it,
 * so code should compare values rather than text.
 */
using System;

namespace TALMEVIO.VPSX
{
  /// <summary>
  /// A single-state status. The defined states run from 0 to 8, and Unknown sits at -1, outside
  /// that range, so it is never confused with a real state. Each state n from 0 to 8 lines up with
  /// bit 1 &lt;&lt; n in VpsxPrinterStatusMask: Printing (4) maps to 16 and Diverted (8) maps to
  /// 256. Unknown has no bit there, and 1u &lt;&lt; -1 in C# shifts by 31 and gives 0x80000000,
  /// which names no mask member.
  /// </summary>
  public enum VpsxPrinterStatus
  {
    Unknown = -1,
    Idle = 0,
    Selected = 1,
    Connecting = 2,
    Converting = 3,
    Printing = 4,
    Stopped = 5,
    Error = 6,
    InterventionRequired = 7,
    Diverted = 8,
    // Name used by callers (the print server's status text "IntReq").
    IntReq = InterventionRequired,
  }

  /// <summary>
  /// A set of statuses with one bit per VpsxPrinterStatus state, so several statuses can be matched
  /// in one test. For example, Stopped | Error | InterventionRequired is 32 + 64 + 128 = 224, and
  /// (mask &amp; Error) != 0 checks one state within it.
  /// </summary>
  [Flags]
  public enum VpsxPrinterStatusMask : uint
  {
    /// <summary>
    /// None is zero, so HasFlag(None) returns true for every value; test for an empty set with ==
    /// None instead.
    /// </summary>
    None = 0,
    Idle = 1,
    Selected = 2,
    Connecting = 4,
    Converting = 8,
    Printing = 16,
    Stopped = 32,
    Error = 64,
    InterventionRequired = 128,
    Diverted = 256,
  }

  /// <summary>
  /// A two-way sort direction. Ascending is 0, so a default-initialized field of this type reads as
  /// ascending.
  /// </summary>
  public enum VpsxSortOrder
  {
    Ascending = 0,
    Descending = 1
  }

  /// <summary>
  /// Thirteen distinct bits run from 0x1 to 0x1000, and the higher bits are unnamed. The last three
  /// members all equal 0x40, so testing any of them tests that same single bit.
  /// </summary>
  [Flags]
  public enum VpsxPrinterOptions : uint
  {
    None =                                          0x00000000,
    OnlyDetectDataTypeOfBinaryFiles =               0x00000001,
    ReturnAllJobsToIppGetJobs =                     0x00000002,
    EnableIppClientsToChangePrinterStatus =         0x00000004,
    IgnoreSpoolFileSeparatorAttr =                  0x00000008,
    DoNotIncrementRetryInterval =                   0x00000010,
    DoNotPassEventsToExternalCommand =              0x00000020,
    SendJobsRegardlessOfDeviceStatus =              0x00000040,
    DisableRemoteVpsxStatusFeedback =               0x00000080,
    ProcessFormatAttrForAllJobs =                   0x00000100,
    LimitIppGetJobsToMyJobs =                       0x00000200,
    ForceIppPrintersToAutodetectDataType =          0x00000400,
    DoNotProcessJobsUntilAllPrintersActive =        0x00000800,
    ObscureDetailsInIppGetJobs =                    0x00001000,
    // Names used by callers: printers with this bit get no status check before printing.
    NoStatus =                                      SendJobsRegardlessOfDeviceStatus,
    NoStatusUpdate =                                SendJobsRegardlessOfDeviceStatus,
    DisableStatusPolling =                          SendJobsRegardlessOfDeviceStatus
  }

  /// <summary>
  /// Twelve separate bits run from 0x1 to 0x800, with no second names. Each member therefore has
  /// its own value, and ToString on a combination lists each set member once.
  /// </summary>
  [Flags]
  public enum VpsxPrinterPjlOptions : uint
  {
    None =                                           0x00000000,
    DisplayAllJobEvents =                            0x00000001,
    DisplayPageEvents =                              0x00000002,
    DisplayInformationCodes =                        0x00000004,
    DoNotSendKeepAlive =                             0x00000008,
    DisablePageRangeCommands =                       0x00000010,
    DoNotSendEnterLanguage =                         0x00000020,
    DoNotSendDisplayKeyword =                        0x00000040,
    DoNotSendInfoIdCommand =                         0x00000080,
    DoNotSendJobControlSeparators =                  0x00000100,
    SuppressPostscriptErrors =                       0x00000200,
    DoNotRemoveJobSeparationCommands =               0x00000400,
    SendMegaTrackAccountingData =                    0x00000800
  }

  /// <summary>
  /// There is only one real bit, 0x1, and the three later members are names for it. This set
  /// therefore has just two named values: None and that bit.
  /// </summary>
  [Flags]
  public enum VpsxPrinterSslOptions : uint
  {
    None =                                           0x00000000,
    EnablePeerVerification =                         0x00000001,
    // Names used by callers for the same bit.
    CheckHostName =                                  EnablePeerVerification,
    ValidateName =                                   EnablePeerVerification,
    VerifyPrinterPeer =                              EnablePeerVerification
  }

  /// <summary>
  /// Nine separate bits run from 0x1 to 0x100. A value above 0x1FF carries bits that no member
  /// names, and ToString on such a value returns the plain number instead of member names.
  /// </summary>
  [Flags]
  public enum VpsxPrinterTcpOptions : uint
  {
    None =                                          0x00000000,
    UseStandardLprPorts =                           0x00000001,
    SendPhysicalCopies =                            0x00000002,
    CloseConnectionAfterEachFile =                  0x00000004,
    SendDataFileBeforeControlFile =                 0x00000008,
    RetryDnsResolutionErrors =                      0x00000010,
    RefreshIpAddressFromDnsHourly =                 0x00000020,
    UseContentLengthEncodingForIpp =                0x00000040,
    AlwaysRefreshIpAddressFromDns =                 0x00000080,
    LprSendJobTitle =                               0x00000100
  }

  /// <summary>
  /// Six separate bits run from 0x1 to 0x20, and several notify conditions can be set at once. For
  /// example, NotifyWhenDelivered | NotifyWhenFailed is 3, and adding NotifyWithHeaders makes 0x13.
  /// </summary>
  [Flags]
  public enum VpsxPrinterMailOptions : uint
  {
    None =                                          0x00000000,
    NotifyWhenDelivered =                           0x00000001,
    NotifyWhenFailed =                              0x00000002,
    NotifyWhenDelayed =                             0x00000004,
    NotifyWithFullMessage =                         0x00000008,
    NotifyWithHeaders =                             0x00000010,
    ShowServerCommandsAndReplies =                  0x00000020
  }

  /// <summary>
  /// Seven distinct bits run from 0x1 to 0x40, and the nine members after DisablePpmLocalDelivery
  /// are second names for them. For example, UseIpps and IPPS are both 0x20, and DirectInstall and
  /// IsDirectPrinter are both 0x01.
  /// </summary>
  [Flags]
  public enum VpsxPrinterWindowsOptions : uint
  {
    None =                                          0x00000000,
    CreateDirectPrinter =                           0x00000001,
    UseLpr =                                        0x00000002,
    DisableAutoDriverUpdates =                      0x00000004,
    DisableDirectSecureRelease =                    0x00000008,
    EnablePolicyPrinting =                          0x00000010,
    UseIpps =                                       0x00000020,
    DisablePpmLocalDelivery =                       0x00000040,
    // Names used by callers for the same bits.
    DirectInstall =                                 CreateDirectPrinter,
    IsDirectPrinter =                               CreateDirectPrinter,
    LPD =                                           UseLpr,
    /// <summary>
    /// DirectSecureReleaseVia3rdPartyService and NeedsJobControl equal DisableDirectSecureRelease
    /// (0x08), so code that reads or sets any of the three reads or sets one stored bit.
    /// </summary>
    DirectSecureReleaseVia3rdPartyService =         DisableDirectSecureRelease,
    NeedsJobControl =                               DisableDirectSecureRelease,
    EnforceQueuePolicies =                          EnablePolicyPrinting,
    EnforceSecurityPolicy =                         EnablePolicyPrinting,
    IPPS =                                          UseIpps,
    DisableLocalDelivery =                          DisablePpmLocalDelivery
  }

  /// <summary>
  /// This set has a single named bit, 0x1; any other bit in a stored value is unnamed.
  /// </summary>
  [Flags]
  public enum VpsxPrinterWindowsClientOptions : uint
  {
    None =                                          0x00000000,
    EnableImpressClientConversions =                0x00000001
  }

  /// <summary>
  /// Eight trace switches use one bit each, from 0x1 to 0x80, so all of them together are 0xFF.
  /// </summary>
  [Flags]
  public enum VpsxPrinterTraceOptions : uint
  {
    None =                                          0x00000000,
    TraceMemory =                                   0x00000001,
    TraceFileIO =                                   0x00000002,
    TraceCommunication =                            0x00000004,
    TraceLocking =                                  0x00000008,
    TraceConditionVariables =                       0x00000010,
    TraceThread =                                   0x00000020,
    TraceSystem =                                   0x00000040,
    TraceCompression =                              0x00000080
  }

  /// <summary>
  /// Every one of the 32 bits is used, from 0x1 to 0x80000000, with no second names. The top member
  /// needs the uint base, because as an int that bit would be negative. Check a feature with &amp;
  /// against its own member rather than comparing whole values, since a licence value usually holds
  /// many bits at once.
  /// </summary>
  [Flags]
  public enum VpsxPrinterLicense2 : uint
  {
    None =                                          0x00000000,
    TransformPrescribe2PDF =                        0x00000001,
    TransformPS2AFP =                               0x00000002,
    TransformPS2TIFF =                              0x00000004,
    TransformPS2PCL =                               0x00000008,
    TransformPS2PDF =                               0x00000010,
    TransformPS2PS =                                0x00000020,
    IDB =                                           0x00000040,
    Impress =                                       0x00000080,
    ImpressClient =                                 0x00000100,
    TransformIFF2PCL =                              0x00000200,
    TransformIFF2PS =                               0x00000400,
    TransformIFF2PDF =                              0x00000800,
    CI =                                            0x00001000,
    EI =                                            0x00002000,
    MI =                                            0x00004000,
    SI =                                            0x00008000,
    DellProcessingEnvironment =                     0x00010000,
    MFI =                                           0x00020000,
    Windows =                                       0x00040000,
    LRSQ =                                          0x00080000,
    TransformMMD2AFP =                              0x00100000,
    TransformMMD2PCL =                              0x00200000,
    TransformMMD2PCL6 =                             0x00400000,
    TransformMMD2PDF =                              0x00800000,
    TransformMMD2PS =                               0x01000000,
    InnovateMill =                                  0x02000000,
    SecureDelivery =                                0x04000000,
    TransformXES2PCL =                              0x08000000,
    TransformXPS2PCL =                              0x10000000,
    TransformPCL62PCL6 =                            0x20000000,
    TransformPCL62PDF =                             0x40000000,
    TransformDJDE2PCL =                             0x80000000
  }

  /// <summary>
  /// Like the set above, this one fills all 32 bits with distinct members, from 0x1 to 0x80000000,
  /// so it has no free bit left. A test such as (value &amp; TransformAFP2ZPL) != 0 reads only bit
  /// 0x20 and ignores the others.
  /// </summary>
  [Flags]
  public enum VpsxPrinterLicense3 : uint
  {
    None =                                         0x00000000,
    TransformDJDE2PS =                             0x00000001,
    TransformDJDE2PDF =                            0x00000002,
    TransformDJDE2AFP =                            0x00000004,
    TransformXES2PS =                              0x00000008,
    TransformXES2PDF =                             0x00000010,
    TransformAFP2ZPL =                             0x00000020,
    TransformMMD2ZPL =                             0x00000040,
    TransformPCL2ZPL =                             0x00000080,
    TransformPDF2ZPL =                             0x00000100,
    TransformIFF2ZPL =                             0x00000200,
    TransformOTF2ZPL =                             0x00000400,
    MFPsecurePrintHP =                             0x00000800,
    MFPsecurePrintLexmark =                        0x00001000,
    MFPsecurePrintRicoh =                          0x00002000,
    MFPsecurePrintXerox =                          0x00004000,
    MFPsecurePrintFuji =                           0x00008000,
    MFPsecurePrintKyocera =                        0x00010000,
    MFPsecurePrintXT =                             0x00020000,
    MFPsecurePrintCanon =                          0x00040000,
    MFPsecurePrintKonica =                         0x00080000,
    MFPsecurePrintSamsung =                        0x00100000,
    MFPsecurePrintSharp =                          0x00200000,
    HPACHP =                                       0x00400000,
    HPACCanon =                                    0x00800000,
    HPACXT =                                       0x01000000,
    InnovateAudit =                                0x02000000,
    VSPA =                                         0x04000000,
    HPACExpress =                                  0x08000000,
    MobileConnector =                              0x10000000,
    MFPsecureScanHP =                              0x20000000,
    MFPsecureScanProHP =                           0x40000000,
    MFPsecureScanKonica =                          0x80000000
  }

  /// <summary>
  /// Bits 0x1 to 0x8000 are features, and Warning takes the top bit, 0x80000000. Bits 0x10000 to
  /// 0x40000000 are unnamed, so a value carrying any of them prints as a number from ToString
  /// rather than as member names. Warning on its own, cast to int, is int.MinValue.
  /// </summary>
  [Flags]
  public enum VpsxPrinterLicense4 : uint
  {
    None =                                         0x00000000,
    MFPsecureScanProKonica =                       0x00000001,
    MFPsecureScanKyocera =                         0x00000002,
    MFPsecureScanProKyocera =                      0x00000004,
    MFPsecureScanLexmark =                         0x00000008,
    MFPsecureScanProLexmark =                      0x00000010,
    MFPsecureScanRicoh =                           0x00000020,
    MFPsecureScanProRicoh =                        0x00000040,
    MFPsecureScanSamsung =                         0x00000080,
    MFPsecureScanProSamsung =                      0x00000100,
    MFPsecureScanSharp =                           0x00000200,
    MFPsecureScanProSharp =                        0x00000400,
    MFPsecureScanXerox =                           0x00000800,
    MFPsecureScanProXerox =                        0x00001000,
    TransformPDF2PRT =                             0x00002000,
    TransformPCL2PS =                              0x00004000,
    Enterprise =                                   0x00008000,
    Warning =                                      0x80000000
  }
}
