using System.Globalization;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using TALMEVIO.Gateway.API.Models.Limits;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Number input bounded by <see cref="IntegerValueLimits"/>. An accepted entry is reported through
/// ValueChanged; a rejected one only through ErrorChanged, so the parent keeps its last valid value.
/// </summary>
public class LimitedIntegerInput : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The current value shown in the input
    /// </summary>
    [Parameter] public int Value { get; set; }

    /// <summary>
    /// Range, visibility and editability of the value
    /// </summary>
    [Parameter] public IntegerValueLimits Limits { get; set; } = default!;

    /// <summary>
    /// Triggered with a value that lies within the limits
    /// </summary>
    [Parameter] public EventCallback<int> ValueChanged { get; set; }

    /// <summary>
    /// Triggered with the error text of a rejected entry, and with an empty string once a valid
    /// entry follows
    /// </summary>
    [Parameter] public EventCallback<string> ErrorChanged { get; set; }

    /// <summary>
    /// Shows an empty, read-only input that only displays the limits
    /// </summary>
    [Parameter] public bool HideValue { get; set; }

    private bool _hasError;


    /// <summary>
    /// Nothing is rendered when the limits make the value invisible. The input is disabled when the
    /// value cannot be edited or is hidden.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (Limits is { IsVisible: false })
        {
            return;
        }

        __builder.OpenElement(0, "input");
        __builder.AddAttribute(1, "type", "number");
        __builder.AddAttribute(2, "class", "form-control w-auto");
        __builder.AddAttribute(3, "min", Limits?.MinValue.ToString(CultureInfo.InvariantCulture));
        __builder.AddAttribute(4, "max", Limits?.MaxValue.ToString(CultureInfo.InvariantCulture));
        __builder.AddAttribute(5, "title", Limits is null ? null : L["Allowed values: {0} to {1}", Limits.MinValue, Limits.MaxValue].Value);
        __builder.AddAttribute(6, "value", HideValue ? string.Empty : Value.ToString(CultureInfo.InvariantCulture));
        __builder.AddAttribute(7, "disabled", HideValue || Limits is { IsEditable: false });
        __builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeAsync));
        __builder.CloseElement();
    }

    /// <summary>
    /// The entry must be a whole number within MinValue and MaxValue, e.g. with limits 1 to 100 the
    /// entry "0" is rejected and "7" is reported as 7.
    /// </summary>
    private async Task OnChangeAsync(ChangeEventArgs e)
    {
        var text = e.Value?.ToString();

        string? error = null;
        if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
        {
            error = L["Please enter a whole number."].Value;
        }
        else if (Limits is not null && (value < Limits.MinValue || value > Limits.MaxValue))
        {
            error = L["Please enter a value between {0} and {1}.", Limits.MinValue, Limits.MaxValue].Value;
        }

        if (error is not null)
        {
            _hasError = true;
            await ErrorChanged.InvokeAsync(error);
            return;
        }

        Value = value;
        await ValueChanged.InvokeAsync(value);

        // Clears an error reported earlier, for parents that only reset it on this callback.
        if (_hasError)
        {
            _hasError = false;
            await ErrorChanged.InvokeAsync(string.Empty);
        }
    }
}
