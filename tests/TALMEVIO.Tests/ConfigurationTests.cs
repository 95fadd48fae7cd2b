using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.Configuration;

namespace TALMEVIO.Tests;

public sealed class ConfigurationTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("talmevio-cfg-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private AppSettingsConfiguration Write(string baseJson)
    {
        File.WriteAllText(Path.Combine(_dir, "appsettings.json"), baseJson);
        return new AppSettingsConfiguration { BasePath = _dir };
    }

    [Fact]
    public void LayersOverrideInOrder()
    {
        var root = Directory.CreateDirectory(Path.Combine(_dir, "root")).FullName;
        var settings = Write($$"""{ "ApplicationRoot": "{{root.Replace("\\", "\\\\")}}", "A": "base", "B": "base", "D": "base" }""");
        File.WriteAllText(Path.Combine(root, "appsettings.custom.json"), """{ "A": "custom", "B": "custom" }""");
        File.WriteAllText(Path.Combine(_dir, "appsettings.Staging.json"), """{ "D": "staging" }""");
        settings.Environment = "Staging";
        settings.InMemoryDefaults = new Dictionary<string, string?> { ["C"] = "default", ["A"] = "default" };
        settings.CommandLineArguments = new[] { "--B=cli" };

        var config = new ConfigurationBuilder().AddConfiguration(settings).Build();

        Assert.Equal(("custom", "cli", "default", "staging"), (config["A"], config["B"], config["C"], config["D"]));
        Assert.Equal("appsettings.Staging.json", settings.GetNamedEnvironmentConfigurationFileName());
    }

    [Theory]
    [InlineData("{ }")]
    [InlineData("""{ "ApplicationRoot": "/no/such/dir/talmevio" }""")]
    public void MissingApplicationRootFails(string baseJson)
    {
        var settings = Write(baseJson);
        Assert.Throws<ConfigurationException>(() => settings.ApplyTo(new ConfigurationBuilder()));
    }

    public class PrinterOptions
    {
        public string? Name { get; set; }
        public int Port { get; set; }
    }

    [Fact]
    public void WritableOptionsUpdateOnlyTheirSection()
    {
        var file = Path.Combine(_dir, "writable.json");
        File.WriteAllText(file, """{ "Other": { "Keep": true }, "App": { "Printer": { "Name": "p1", "Port": 9100, "Extra": 1 } } }""");
        var config = new ConfigurationBuilder().AddJsonFile(file).Build();
        var services = new ServiceCollection();
        services.ConfigureWritable<PrinterOptions>(config.GetSection("App:Printer"), file, fileHeader: "// header\n");
        using var provider = services.BuildServiceProvider();

        var options = provider.GetRequiredService<IWritableOptions<PrinterOptions>>();
        Assert.Equal(("p1", 9100), (options.Value.Name, options.Value.Port));
        options.Update(o => o.Port = 631);

        var text = File.ReadAllText(file);
        Assert.StartsWith("// header\n", text);
        var reread = new ConfigurationBuilder().AddJsonFile(file).Build();
        Assert.Equal(("p1", "631", "True", null), (reread["App:Printer:Name"], reread["App:Printer:Port"], reread["Other:Keep"], reread["App:Printer:Extra"]));
    }
}
