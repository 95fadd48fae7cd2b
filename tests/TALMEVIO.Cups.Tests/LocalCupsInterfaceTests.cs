using System.Diagnostics;
using TALMEVIO.Cups;
using TALMEVIO.Cups.Flags;

namespace TALMEVIO.Cups.Tests;

/// <summary>
/// Runs against the machine's CUPS scheduler (cupsd on localhost:631), which .ci/run starts.
/// </summary>
public class LocalCupsInterfaceTests
{
    private readonly LocalCupsInterface _cups = new();
    private readonly string _name = "talmevio-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);

    [Fact]
    public async Task Destination_AddDefaultJobAndDelete()
    {
        await _cups.AddOrModifyDestinationAsync(_name, "ipp://127.0.0.1:8631/ipp/print", null, null,
            "Test Printer 2", "Floor 2, Room 5", null, true, false);
        try
        {
            var destination = Assert.Single(await _cups.GetDestinationsAsync(), d => d.Name == _name);
            Assert.Equal("Test Printer 2", destination.Options["printer-info"]);
            Assert.Equal("Floor 2, Room 5", destination.Options["printer-location"]);
            Assert.Equal("ipp://127.0.0.1:8631/ipp/print", destination.Options["device-uri"]);

            await _cups.SetDefaultDestinationAsync(_name);
            Assert.True(_cups.GetDestinations().Single(d => d.Name == _name).IsDefault);
            Assert.NotNull(await LocalCups.GetUriAsync(_name));

            var file = Path.GetTempFileName();
            await File.WriteAllTextAsync(file, "hello");
            using (var lp = Process.Start("lp", new[] { "-d", _name, "-t", "Held doc", "-H", "hold", file }))
                await lp.WaitForExitAsync();

            var job = Assert.Single(_cups.GetJobs(_name));
            Assert.Equal("Held doc", job.Title);
            Assert.Equal(IppJobState.Held, job.IppJobState);
        }
        finally
        {
            await _cups.DeleteDestinationAsync(_name);
        }
        Assert.DoesNotContain(await _cups.GetDestinationsAsync(), d => d.Name == _name);
    }

    [Fact]
    public async Task BadDeviceUri_RaisesLpadminExceptionWithToolMessage()
    {
        var ex = await Assert.ThrowsAsync<LpadminException>(() =>
            _cups.AddOrModifyDestinationAsync(_name, "notascheme", null, null, null, null, null, true, false));
        Assert.Contains("Bad device-uri", ex.Message);
    }
}
