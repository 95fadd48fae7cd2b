using System.ComponentModel.DataAnnotations;
using System.Net.Sockets;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Tests;

public class ValidationTests
{
    private sealed class Settings
    {
        [HostName] public string? Host { get; set; }
        [TALMEVIO.Util.Validation.Uri] public object? Endpoint { get; set; }
        [IpAddress(AddressFamily.InterNetwork)] public string? Address { get; set; }
        [FileName] public string? File { get; set; }
        [OSPrinterName] public string? Printer { get; set; }
        [IetfLanguageTag] public string? Language { get; set; }
    }

    private static List<string> Invalid(Settings settings)
    {
        var results = new List<ValidationResult>();
        Validator.TryValidateObject(settings, new ValidationContext(settings), results, true);
        return results.SelectMany(r => r.MemberNames).ToList();
    }

    [Fact]
    public void AttributesAcceptValidAndEmptyValues()
    {
        Assert.Empty(Invalid(new Settings { Host = "print-01.example.com", Endpoint = "https://127.0.0.1:8443/ipp/print", Address = "127.0.0.1", File = "job.prn", Printer = "Office_Printer", Language = "zh-Hant-TW" }));
        Assert.Empty(Invalid(new Settings()));
    }

    [Fact]
    public void AttributesRejectBadValues()
    {
        var invalid = Invalid(new Settings { Host = "-host", Endpoint = 42, Address = "::1", File = "bad\0name", Printer = "Office Printer", Language = "en_US" });
        Assert.Equal(new[] { "Address", "Endpoint", "File", "Host", "Language", "Printer" }, invalid.OrderBy(n => n));
    }

    [Theory]
    [InlineData("host.", false)]
    [InlineData("host-", false)]
    [InlineData("host_", true)]
    [InlineData("ho st", false)]
    [InlineData("9host", true)]
    public void HostNameEdgeRules(string host, bool valid)
    {
        Assert.Equal(valid, HostNameValidation.IsValid(host));
    }
}
