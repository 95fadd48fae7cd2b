using TALMEVIO.Policy.Costs;
using static TALMEVIO.Policy.Costs.JobCosts;

namespace TALMEVIO.Policy.Tests;

public class JobCostsTests
{
    private static CostProfile Profile(double mono) => new()
    {
        Currency = "USD",
        DefaultPrinterConsumable = new PrinterConsumableCosts { MonochromeCost = mono, ColorCost = 0.10, MonochromeEconomodeCost = 0.01, ColorEconomodeCost = 0.05 },
        DefaultPaperSize = new PaperSizeCosts { PaperCost = 0.01, ConsumableMultiplier = 1 },
        PaperSizes = { new PaperSizeCosts { PaperSize = "A4", PaperCost = 0.02, ConsumableMultiplier = 1 } },
    };

    private static JobMetadata Job() => new() { Pages = 10, Copies = 2, IsColor = true, PaperSize = "a4", Driver = "HP" };

    // 20 impressions; 20 sheets simplex or 10 duplex at 0.02 each.
    [Theory]
    [InlineData(SelectedOptions.None, 2.4)]
    [InlineData(SelectedOptions.Duplex, 2.2)]
    [InlineData(SelectedOptions.Monochrome, 0.8)]
    [InlineData(SelectedOptions.Economode, 1.4)]
    [InlineData(SelectedOptions.Monochrome | SelectedOptions.Duplex | SelectedOptions.Economode, 0.4)]
    public void CalculateCostAndSaving(SelectedOptions options, double expected)
    {
        var costs = new JobCosts(Profile(0.02), Job());

        Assert.True(costs.CanCalculate);
        Assert.Equal(expected, costs.CalculateCost(options), 6);
        Assert.Equal(2.4 - expected, costs.CalculateCost(SelectedOptions.None) - costs.CalculateCost(options), 6);
    }

    [Fact]
    public void ZeroCostProfileCannotCalculate()
    {
        var profile = Profile(0);
        profile.DefaultPrinterConsumable.ColorCost = profile.DefaultPrinterConsumable.MonochromeEconomodeCost = profile.DefaultPrinterConsumable.ColorEconomodeCost = 0;

        var costs = new JobCosts(profile, Job());

        Assert.True(double.IsNaN(costs.CalculateCost(SelectedOptions.Duplex)));
        Assert.Equal(string.Empty, costs.CalculateFormattedCost(SelectedOptions.Duplex));
    }
}
