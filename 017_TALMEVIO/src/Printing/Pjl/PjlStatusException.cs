/*
 * Exception that carries the PjlStatus linked to its failure message.
 */
using System;

namespace TALMEVIO.Printing.Pjl;

public class PjlStatusException : Exception
{
    public PjlStatusException(PjlStatus status, string message) : base(message)
    {
        Status = status;
    }

    public PjlStatus Status { get; }
}
