/*
 * Base component that holds a confirmation modal's parameters: title, body, size, buttons,
 * optional header and body fragments, an option-chosen callback and form hooks. The Set methods
 * store override values and call StateHasChanged, so a parent holding a component reference can
 * change the text or buttons without passing new parameters. This base class only stores the
 * overrides and reads none of them itself.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public class ConfirmationModalDialogBase : ComponentBase
{
    [Parameter] public string DialogId { get; set; }

    [Parameter] public string DialogTitle { get; set; }

    [Parameter] public string DialogBody { get; set; }

    [Parameter] public DialogSize DialogSize { get; set; }

    [Parameter] public bool Static { get; set; }

    [Parameter] public RenderFragment HeaderContent { get; set; }

    [Parameter] public RenderFragment BodyContent { get; set; }

    [Parameter] public List<ConfirmationDialogOption> Options { get; set; }

    [Parameter] public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }
    
    [Parameter] public object FormModel { get; set; }
    
    [Parameter] public EventCallback<EditContext> FormOnValidSubmit { get; set; }

    /// <summary>
    /// These tuple shapes match FormValidator's OnFieldChanged and OnValidationRequested, so the
    /// callbacks can be passed straight through to it.
    /// </summary>
    [Parameter] public EventCallback<(object Sender, FieldChangedEventArgs, ValidationMessageStore MessageStore)>
        FormOnFieldChanged { get; set; }

    [Parameter] public EventCallback<(object sender, ValidationRequestedEventArgs, ValidationMessageStore
        messageStore)> FormOnValidationRequested { get; set; }

    /// <summary>
    /// A plain property, not a parameter, so it is set only through code on a component reference.
    /// </summary>
    public object Data { get; set; }
    
    protected string DialogBodyOverride { get; set; }
    protected string DialogTitleOverride { get; set; }
    protected List<ConfirmationDialogOption> OptionsOverride { get; set; }
    
    
    /// <summary>
    /// StateHasChanged must run on the renderer's dispatcher, so a call from a background thread
    /// has to be wrapped in InvokeAsync.
    /// </summary>
    public void SetBodyText(string text)
    {
        DialogBodyOverride = text;
        StateHasChanged();
    }

    public void SetTitle(string title)
    {
        DialogTitleOverride = title;
        StateHasChanged();
    }

    public void SetOptions(List<ConfirmationDialogOption> options)
    {
        OptionsOverride = options;
        StateHasChanged();
    }
}
