using System.Globalization;

using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Bootstrap progress bar. The parent sets the start state through parameters, and can then move
/// it through the Set* methods without re-rendering itself.
/// </summary>
public class ProgressBarComponent : ComponentBase
{
    /// <summary>
    /// The colour of the bar, which carries the outcome
    /// </summary>
    public enum ProgressStatusType
    {
        Primary,
        Success,
        Error,
        Info
    }

    /// <summary>
    /// Whether the bar shows moving stripes
    /// </summary>
    [Parameter] public bool Animated { get; set; } = true;

    /// <summary>
    /// Filled part of the bar, 0 to 100
    /// </summary>
    [Parameter] public int ProgressPercentage { get; set; }

    /// <summary>
    /// The colour of the bar
    /// </summary>
    [Parameter] public ProgressStatusType ProgressStatus { get; set; } = ProgressStatusType.Primary;


    /// <summary>
    /// The percentage is clamped to 0..100 for the width, e.g. 120 fills the bar.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        var percentage = Math.Clamp(ProgressPercentage, 0, 100);

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "progress w-100");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "progress-bar " + GetStatusClass(ProgressStatus) + (Animated ? " progress-bar-striped progress-bar-animated" : ""));
        __builder.AddAttribute(4, "role", "progressbar");
        __builder.AddAttribute(5, "style", "width: " + percentage.ToString(CultureInfo.InvariantCulture) + "%");
        __builder.AddAttribute(6, "aria-valuenow", percentage);
        __builder.AddAttribute(7, "aria-valuemin", 0);
        __builder.AddAttribute(8, "aria-valuemax", 100);
        __builder.CloseElement();
        __builder.CloseElement();
    }

    public void SetIsAnimated(bool animated)
    {
        Animated = animated;
        // The setters are called from event handlers of other components, possibly off the
        // renderer's context, so the render is marshalled through InvokeAsync.
        _ = InvokeAsync(StateHasChanged);
    }

    public void SetProgressPercentage(int percentage)
    {
        ProgressPercentage = percentage;
        _ = InvokeAsync(StateHasChanged);
    }

    public void SetProgressStatus(ProgressStatusType status)
    {
        ProgressStatus = status;
        _ = InvokeAsync(StateHasChanged);
    }

    private static string GetStatusClass(ProgressStatusType status) => status switch
    {
        ProgressStatusType.Success => "bg-success",
        ProgressStatusType.Error => "bg-danger",
        ProgressStatusType.Info => "bg-info",
        _ => "bg-primary"
    };
}
