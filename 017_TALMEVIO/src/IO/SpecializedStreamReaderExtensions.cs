/*
 * Both methods read lines from an ISpecializedStreamReader, stopping when it returns null, when an
 * optional max count is reached, or when the token is flagged. The first collects every line into
 * a list before returning; the second yields each line as soon as it is read.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.IO;

public static class SpecializedStreamReaderExtensions
{
    public static async Task<IEnumerable<string>> ReadLinesAsync(
        this ISpecializedStreamReader specializedStreamReader,
        long? max = null,
        CancellationToken cancellationToken = default)
    {
        List<string> lines = new();
        var count = 0;

        // A null max means no limit, and a max of 0 reads nothing; with max 3 and five lines
        // available, three lines come back.
        while ((!max.HasValue || count < max) && !cancellationToken.IsCancellationRequested)
        {
            var line = await specializedStreamReader.ReadLineAsync(cancellationToken);
            if (line is null)
            {
                break; // End of stream
            }

            lines.Add(line);
            count++;
        }

        return lines;
    }

    public static async IAsyncEnumerable<string> ReadLinesAsyncEnumerable(
        this ISpecializedStreamReader specializedStreamReader,
        long? max = null,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        var count = 0;

        // A cancellation seen here ends the sequence quietly instead of throwing.
        while ((!max.HasValue || count < max) && !cancellationToken.IsCancellationRequested)
        {
            var line = await specializedStreamReader.ReadLineAsync(cancellationToken);
            if (line is null)
            {
                break; // End of stream
            }

            count++;
            yield return line;
        }
    }
}
