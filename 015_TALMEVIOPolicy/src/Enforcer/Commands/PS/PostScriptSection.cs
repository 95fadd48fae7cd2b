using System;

namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    /// <summary>
    /// Valid PostScript sections
    /// Section ordering and identifiers based on section 4 Table 2.1 of 
    /// Adodbe PostScript Language Reference Document.  No publicly available document
    /// exists as of this particular DOM update, but the format is similar
    /// </summary>
    [Flags]
    public enum PostScriptSection
    {
        /// <summary>
        /// An invalid section
        /// </summary>
        None = 0,
        /// <summary>
        /// Begins with %!PS-Adobe- plus a possible language level and document
        /// structuring convention level followed by a carriage return.  Should be
        /// the very first line of every file
        /// </summary>
        Header = 1 << 0,
        /// <summary>
        /// Should follow immediately after the header.  Optional procedure definitions
        /// made for the remainder of the job
        /// </summary>
        ProcedureDefinitions = 1 << 1,
        /// <summary>
        /// Defines the document variables, fonts, and the initial state of the system
        /// </summary>
        DocumentSetup = 1 << 2,
        /// <summary>
        /// Represents a page marker
        /// </summary>
        PageHeader = 1 << 3,
        /// <summary>
        /// Contains any page setup before usine variables or fonts for the upcoming page
        /// </summary>
        PageSetup = 1 << 4,
        /// <summary>
        /// Defined the actual contents of the page
        /// </summary>
        PageContent = 1 << 5,
        /// <summary>
        /// Provides the data necessary to ensure that the graphics state is restored to the
        /// level it was prefore the PageSetup section was exectued
        /// </summary>
        PageTrailer = 1 << 6,
        /// <summary>
        /// Provdides clean up after the job has completed, including control over printer
        /// initialization or level selection
        /// </summary>
        DocumentTrailer = 1 << 7,
        /// <summary>
        /// Vendor specific printer setup header
        /// </summary>
        XeroxHeader = 1 << 8,
        /// <summary>
        /// Default settings
        /// </summary>
        Defaults = 1 << 9,
        /// <summary>
        /// All sections
        /// </summary>
        All = 0xFFFF
    }
}
