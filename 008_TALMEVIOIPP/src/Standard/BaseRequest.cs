/*
 * Provides two abstract request bases that pass an operation and an operation attribute set to
 * Request, one scoped to printers and one to servers.
 */
using System;

namespace TALMEVIO.IPP.Standard
{
    /// <summary>
    /// Base class for printer operations.
    /// </summary>
    public abstract class BasePrinterRequest: Request
    {
        /// <summary>
        /// Builds the printer attribute set from the URI, with charset and natural language left
        /// null when not given.
        /// </summary>
        protected BasePrinterRequest(Uri uri, Operation operation, string? charset = null, string? naturalLang = null):
            base(operation, new PrinterOperationAttributeSet(uri, charset, naturalLang))
        {
        }

        /// <summary>
        /// Takes a prebuilt printer attribute set instead.
        /// </summary>
        protected BasePrinterRequest(Operation operation_, PrinterOperationAttributeSet attrSet_): base(operation_, attrSet_)
        {
        }
    }


    /// <summary>
    /// Base class for server operations.
    /// </summary>
    public abstract class BaseServerRequest : Request
    {
        /// <summary>
        /// Mirrors the printer constructor, but builds a server-scoped attribute set.
        /// </summary>
        protected BaseServerRequest(Uri uri, Operation operation, string? charset = null, string? naturalLang = null):
            base(operation, new ServerOperationAttributeSet(uri, charset, naturalLang))
        {
        }

        protected BaseServerRequest(Operation operation, ServerOperationAttributeSet attrSet):
            base(operation, attrSet)
        {
        }
    }
}
