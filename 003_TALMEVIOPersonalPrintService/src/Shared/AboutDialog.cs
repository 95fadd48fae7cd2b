using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using TALMEVIO.Extensions;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Modal dialog with the product version, the signed-in user and the operating system. The parent
/// opens and closes it by DialogId.
/// </summary>
public class AboutDialog : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The user shown in the dialog
    /// </summary>
    [Parameter] public string Username { get; set; } = default!;

    /// <summary>
    /// Triggered when the close button is chosen
    /// </summary>
    [Parameter] public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

    public string DialogId { get; } = "about-dialog";

    private readonly List<ConfirmationDialogOption> _dialogOptions =
    [
        new ConfirmationDialogOption { ButtonType = ConfirmationButtonType.Ok, ButtonLabel = "Close" }
    ];

    /// <summary>
    /// The informational version carries the full build version, e.g. "1.2.3+abcdef".
    /// </summary>
    private static readonly string Version =
        typeof(AboutDialog).Assembly.GetInformationalVersion() ?? typeof(AboutDialog).Assembly.GetName().Version?.ToString() ?? string.Empty;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ConfirmationModalDialog>(0);
        __builder.AddComponentParameter(1, "DialogId", DialogId);
        __builder.AddComponentParameter(2, "DialogSize", DialogSize.Medium);
        __builder.AddComponentParameter(3, "DialogTitle", L["About"].Value);
        __builder.AddComponentParameter(4, "Options", _dialogOptions);
        __builder.AddComponentParameter(5, "OnOptionChosenAsync", OnOptionChosenAsync);
        __builder.AddAttribute(6, "BodyContent", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "id", "about-dialog-content");
            body.AddAttribute(9, "class", "d-flex flex-column");
            body.OpenElement(10, "h4");
            body.AddContent(11, "Personal Print Manager");
            body.CloseElement();
            AddLine(body, 12, L["Version"].Value, Version);
            AddLine(body, 13, L["User"].Value, Username);
            AddLine(body, 14, L["Operating System"].Value, RuntimeInformation.OSDescription);
            body.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The contents of the region are numbered from 0 again, so the lines share them.
    /// </summary>
    private static void AddLine(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int sequence, string caption, string value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row my-1");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "font-weight-bold mr-2");
        builder.AddContent(4, caption + ":");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddContent(6, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
