/*
 * Bit flags for PostScript document sections; All sets the low 16 bits, covering the ten named
 * flags.
 */
using System;

namespace TALMEVIO.PDL.PostScript;

[Flags]
public enum PostScriptSection
{
    None = 0,
    Header = 1 << 0,
    ProcedureDefinitions = 1 << 1,
    DocumentSetup = 1 << 2,
    PageHeader = 1 << 3,
    PageSetup = 1 << 4,
    PageContent = 1 << 5,
    PageTrailer = 1 << 6,
    DocumentTrailer = 1 << 7,
    XeroxHeader = 1 << 8,
    Defaults = 1 << 9,
    All = 0xFFFF,
}
