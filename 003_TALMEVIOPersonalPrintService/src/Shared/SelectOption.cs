using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// One option element of a select. The option marks itself selected when its value equals the
/// current selection, so the parent only passes the selection string to each option.
/// </summary>
public class SelectOption : ComponentBase
{
    /// <summary>
    /// Value reported in the select's change event
    /// </summary>
    [Parameter] public string Value { get; set; } = default!;

    /// <summary>
    /// Text shown for the option; the value is shown when no text is given
    /// </summary>
    [Parameter] public string Text { get; set; } = default!;

    /// <summary>
    /// The currently selected value of the select
    /// </summary>
    [Parameter] public string SelectedValue { get; set; } = default!;

    /// <summary>
    /// Whether the option can be chosen, e.g. for separator rows
    /// </summary>
    [Parameter] public bool Disabled { get; set; }


    /// <summary>
    /// An option without Value (a separator) renders no value attribute and is never selected.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "option");
        __builder.AddAttribute(1, "value", Value);
        __builder.AddAttribute(2, "selected", Value != null && Value == SelectedValue);
        __builder.AddAttribute(3, "disabled", Disabled);
        __builder.AddContent(4, Text ?? Value);
        __builder.CloseElement();
    }
}
