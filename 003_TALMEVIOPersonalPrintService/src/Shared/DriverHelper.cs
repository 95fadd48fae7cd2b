/*
 * Data shapes for a guided page tour. The lowercase property names are serialized to JavaScript as
 * written, and the step list goes to a global setupPageTour function.
 */
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public class DriverPopover
{
    public string title { get; set; }
    public string description { get; set; }
    public string position { get; set; }
}

public class DriverStep
{
    public string element { get; set; }
    public DriverPopover popover { get; set; }
}

public static class DriverHelper
{
    public static async Task UpdateDriverStepsAsync(IJSRuntime runtime, List<DriverStep> steps)
    {
        await runtime.InvokeVoidAsync("setupPageTour", steps);
    }
}
