/*
 * Declares a way to run an async callback with a byte buffer supplied by the implementation.
 */
namespace TALMEVIO.IPP.Buffers;

public interface IBufferProvider
{
    Task UseBuffer(Func<byte[], Task> func, CancellationToken cancellationToken = default);
}
