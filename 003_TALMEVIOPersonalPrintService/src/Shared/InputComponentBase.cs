using Microsoft.AspNetCore.Components;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// <see cref="ComponentBase"/> that provides all the shared properties for all Blazor input components
/// </summary>
public class InputComponentBase : ComponentBase
{
    /// <summary>
    /// Triggered when the input element state changes
    /// </summary>
    [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }

    /// <summary>
    /// The Bootstrap icon to display with the input element
    /// </summary>
    [Parameter] public string IconName { get; set; } = default!;

    /// <summary>
    /// A custom icon image resource
    /// </summary>
    [Parameter] public string CustomIcon { get; set; } = string.Empty;

    /// <summary>
    /// Input element identifier
    /// </summary>
    [Parameter] public string Id { get; set; } = default!;

    /// <summary>
    /// The input element's label text
    /// </summary>
    [Parameter] public string Label { get; set; } = default!;

    /// <summary>
    /// Text to display that describes the element
    /// </summary>
    /// <returns></returns>
    [Parameter] public string Tooltip { get; set; } = default!;
    
    /// <summary>
    /// Whether the input element is selected (checked)
    /// </summary>
    /// <returns></returns>
    [Parameter] public bool Checked { get; set; }

    /// <summary>
    /// Inline style derived from CustomIcon; empty when no custom icon is set, so the icon keeps
    /// its class-based image.
    /// </summary>
    protected string CustomIconStyle { get; set; } = string.Empty;

    
    /// <summary>
    /// Rebuilt on every parameter update so a changed or cleared CustomIcon takes effect. Example:
    /// CustomIcon "img/a.png" gives "background-image: url('img/a.png')".
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        
        // Parse for and build custom icon style if set 
        CustomIconStyle = !string.IsNullOrEmpty(CustomIcon) ? $"background-image: url('{CustomIcon}')" : string.Empty;
    }
}
