/*
 * Binds the general printing settings form to the shared ConfigModel. Each change handler parses
 * its input and writes to the model only when parsing succeeds, so bad input leaves the last valid
 * value in place.
 */
using Microsoft.AspNetCore.Components;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

public partial class PrintingGeneralConfig {
    [Parameter]
    public ConfigModel Model { get; set; } = null!;

    private string? RetryInterval { get; set; }
    private string? RetryIntervalError { get; set; }

    protected override void OnParametersSet() {
        base.OnParametersSet();

        Model ??= new();
        // The interval is kept as text rather than a TimeSpan so the field can still show input
        // that does not parse; if Printing is null, it starts at 30 minutes.
        RetryInterval = Model.Printing?.AutoRetryInterval.ToString() ?? "00:30:00";
    }

    private void DefaultProtocolChanged(ChangeEventArgs e) {
        var value = e.Value?.ToString();
        // An unparsable value leaves the previous protocol unchanged, and no error is shown.
        if (Enum.TryParse<Models.Print.PrintProtocol>(value, out var protocol)) {
            Model.Printing.DefaultProtocol = protocol;
        }
    }
    private void RetryIntervalChanged(ChangeEventArgs e) {
        RetryInterval = e.Value?.ToString();
        // For input such as "abc", parsing fails, so the model keeps its last valid interval and
        // the error text is set.
        if (TimeSpan.TryParse(RetryInterval, out var interval)) {
            Model.Printing.AutoRetryInterval = interval;
            RetryIntervalError = null;
        }
        else {
            RetryIntervalError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
        }
    }
    private void PrintServerAddressFamilyChanged(ChangeEventArgs e) {
        if (e.Value is not null) {
            Model.Printing.PrintServerAddressFamily = e.Value.ToString()!;
        }
    }
}
