/*
 * Builds the JSON text of the edited configuration and lets the user save it through a browser
 * dialog or copy it to the clipboard. The text is built once whenever parameters are set, and both
 * actions send that same text. Both status flags are reset at that point, and each successful
 * action clears the other action's flag, so at most one success is shown.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.PersonalPrint.Service.IO;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

public partial class SaveConfig {
    [Parameter]
    public ConfigModel Model { get; set; } = null!;
    [Parameter]
    public EventCallback OnBack { get; set; }

    private string? Json { get; set; }
    private bool IsSaved { get; set; }
    private bool IsCopied { get; set; }

    protected override void OnParametersSet() {
        base.OnParametersSet();

        Model ??= new();
        // With WhenWritingNull, setting these to null drops them from the JSON. This also changes
        // the shared Model itself, not a copy.
        Model.User.Logging.FilePath = null;
        Model.System.Logging.FilePath = null;
        Model.Printing.LRSQ = null;
        Json = JsonSerializer.Serialize(
            Model,
            new JsonSerializerOptions {
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(System.Text.Unicode.UnicodeRanges.All),
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                Converters = {
                    new JsonStringEnumConverter(),
                    new BasicTimespanConverter(),
                    new BasicNullableTimespanConverter()
                }
            }
        );
        IsSaved = false;
        IsCopied = false;
    }

    private async Task SaveAsync() {
        IsSaved = await SaveFileAsync(PathHelper.GetConfigFileName("custom"));
        // A successful save clears the copied flag, while a failed save leaves it as it was.
        IsCopied = !IsSaved && IsCopied;
        await Task.CompletedTask;
    }

    private async Task BackAsync() {
        await OnBack.InvokeAsync(this);
    }

    private async Task ExitAsync() {
        await JSRuntime.InvokeAsync<string>("close");
    }

    private async Task<bool> SaveFileAsync(string filename) {
        // The path joins the custom config folder with the file name, and the JS function's
        // boolean result is returned as the success flag.
        var path = Path.Join(PathHelper.GetCustomConfigPath(), filename);
        var success = await JSRuntime.InvokeAsync<bool>("saveConfigDialog", path, Json);

        return success;
    }

    private async Task CopyToClipboardAsync() {
        var success = await JSRuntime.InvokeAsync<bool>("copyToClipboard", Json);
        IsCopied = success;
        // This is the mirror of the save logic: a successful copy clears the saved flag.
        IsSaved = !IsCopied && IsSaved;
    }
}
