/*
 * Sends Windows driver inventory to the service. One method posts driver metadata as a batch; the
 * other uploads a file stream as multipart form data labelled with a set of driver ids. Both
 * return the drivers the service reports back in Content.Result.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Newtonsoft.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientWindowsDriverExtension
    {
        public static async Task<IEnumerable<WindowsDriver>> ReportDriversAsync(this ServiceClient client, IEnumerable<WindowsDriver> drivers, CancellationToken cancellationToken = default)
        {
            var result = await client.PostAsync<IEnumerable<WindowsDriver>>(route =>
                route.WithPath("api/v1/inventory/windowsDriver"), drivers, cancellationToken);

            return result.Content.Result;
        }

        public static async Task<IEnumerable<WindowsDriver>> UploadDriverCab(this ServiceClient client, IEnumerable<WindowsDriver> drivers, Stream contentStream, bool allowOverride = false, CancellationToken cancellationToken = default)
        {
            // Disposing the multipart content also disposes the stream content it holds, and
            // StreamContent disposes contentStream, so the caller's stream is closed afterwards.
            using var streamContent = new StreamContent(contentStream);
            using var multipartContent = new MultipartFormDataContent();
            
            // The part is named "file", and its file name is the driver ids joined by commas: two
            // drivers whose ids print as A and B give "A,B".
            multipartContent.Add(streamContent, "file", string.Join(",", drivers.Select(d => d.Id.ToString())));
            
            var result = await client.PostContentAsync<IEnumerable<WindowsDriver>>(
                route => { route.WithPaths("api/v1/inventory/windowsDriver", "upload"); },
                multipartContent, cancellationToken);

            return result.Content.Result;
        }
    }
}
