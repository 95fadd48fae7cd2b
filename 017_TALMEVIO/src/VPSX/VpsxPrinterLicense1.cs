/*
 * License flags with one bit per licensed feature. A printer's licenses are the OR of members and
 * are tested with a mask, for example (value & TransformPDF2PDF) != 0. The low four bits are
 * product features, and the remaining 28 bits are format transforms in groups of four. All 32 bits
 * are taken, so this type has no spare bit for another member.
 */
namespace TALMEVIO.VPSX
{
    using System;

    [Flags]
    public enum VpsxPrinterLicense1 : uint
    {
        None = 0,
        /// <summary>
        /// The product bits combine like any others: VPSX | Spool is 0x3, and VPSX | Spool |
        /// OutputManager | PDM is 0xF.
        /// </summary>
        VPSX                                                = 0x00000001,
        Spool                                               = 0x00000002,
        OutputManager                                       = 0x00000004,
        PDM                                                 = 0x00000008,

        /// <summary>
        /// From here on, each member is one source-to-target format transform, and each
        /// blank-separated group fills one hex digit, starting at 0x10.
        /// </summary>
        TransformLCDS2PCL                                   = 0x00000010,
        TransformLCDS2PDF                                   = 0x00000020,
        TransformLCDS2PS                                    = 0x00000040,
        TransformLCDS2AFP                                   = 0x00000080,

        TransformAFP2AFP                                    = 0x00000100,
        TransformAFP2PDF                                    = 0x00000200,
        TransformAFP2PS                                     = 0x00000400,
        TransformPCL2AFP                                    = 0x00000800,

        TransformAFP2PCL                                    = 0x00001000,
        TransformAFP2PCL6                                   = 0x00002000,
        TransformOTF2AFP                                    = 0x00004000,
        TransformOTF2PCL                                    = 0x00008000,

        TransformOTF2PCL6                                   = 0x00010000,
        TransformOTF2PS                                     = 0x00020000,
        TransformOTF2PDF                                    = 0x00040000,
        TransformPCL2PCL                                    = 0x00080000,

        TransformPCL2PDF                                    = 0x00100000,
        TransformIFF2AFP                                    = 0x00200000,
        TransformAFP2TIFF                                   = 0x00400000,
        TransformPCL2TIFF                                   = 0x00800000,

        TransformPDF2PDF                                    = 0x01000000,
        TransformPDF2AFP                                    = 0x02000000,
        TransformPDF2PCL                                    = 0x04000000,
        TransformPDF2PCL6                                   = 0x08000000,

        TransformPDF2PS                                     = 0x10000000,
        TransformPDF2TXT                                    = 0x20000000,
        TransformPDF2TIFF                                   = 0x40000000,
        /// <summary>
        /// This is the top bit, 0x80000000. It does not fit in a signed int, which is why the enum
        /// uses uint as its underlying type.
        /// </summary>
        TransformPrescribe2PCL                              = 0x80000000
    }
}
