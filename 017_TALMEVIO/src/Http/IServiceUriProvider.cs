/*
 * Exposes a service's URI as a read-only property.
 */
namespace TALMEVIO.Http
{
    using System;

    public interface IServiceUriProvider
    {
        Uri ServiceUri { get; }
    }
}
