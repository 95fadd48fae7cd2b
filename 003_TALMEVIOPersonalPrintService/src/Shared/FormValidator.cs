/*
 * Component placed inside a form that takes the cascading EditContext, switches its field CSS to
 * Bootstrap's is-invalid and owns a ValidationMessageStore. On a field change it clears that
 * field's messages, and on a validation request it clears all messages. It then hands the store to
 * the parent's callback so the parent can add messages itself. Handlers are attached in
 * OnInitialized and detached in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public class FormValidator : ComponentBase , IDisposable
{
    private ValidationMessageStore _messageStore;
    
    [CascadingParameter] EditContext EditContext { get; set; }

    [Parameter] public EventCallback<(object Sender, FieldChangedEventArgs, ValidationMessageStore MessageStore)> OnFieldChanged { get; set; }

    [Parameter]
    public EventCallback<(object Sender, ValidationRequestedEventArgs, ValidationMessageStore MessageStore)> OnValidationRequested { get; set; }
   
    protected override void OnInitialized()
    {
        if (EditContext is null)
        {
            throw new InvalidOperationException($"{nameof(FormValidator)} requires a cascading " +
                $"parameter of type {nameof(EditContext)}.");
        }

        // Fields that have messages get is-invalid, and valid fields get no class.
        EditContext.SetFieldCssClassProvider(new BootstrapFieldClassProvider());
        
        _messageStore = new ValidationMessageStore(EditContext);

        EditContext.OnValidationRequested += (s, e) => _messageStore?.Clear();

        if (HandleFieldChangedAsync != null)
        {
            EditContext.OnFieldChanged += HandleFieldChangedAsync;
        }

        if (HandleValidationRequestedAsync != null)
        {
            EditContext.OnValidationRequested += HandleValidationRequestedAsync;
        }
    }
    
    /// <summary>
    /// This is async void because EditContext events are synchronous delegates. The EditContext
    /// does not await the callback, so messages the parent adds after an await arrive once the
    /// event has already returned.
    /// </summary>
    private async void HandleFieldChangedAsync(object sender, FieldChangedEventArgs e)
    {
        _messageStore?.Clear(e.FieldIdentifier);
        await OnFieldChanged.InvokeAsync((sender, e, _messageStore));
    }

    /// <summary>
    /// Clears every message before the callback, so the parent must rebuild the full set on each
    /// request.
    /// </summary>
    private async void HandleValidationRequestedAsync(object sender, ValidationRequestedEventArgs e)
    {
        _messageStore.Clear();
        await OnValidationRequested.InvokeAsync((sender, e, _messageStore));
    }
    
    public void Dispose()
    {
        if (EditContext is not null)
        {
            if (HandleFieldChangedAsync != null)
            {
                EditContext.OnFieldChanged -= HandleFieldChangedAsync;
            }

            if (HandleValidationRequestedAsync != null)
            {
                EditContext.OnValidationRequested -= HandleValidationRequestedAsync;
            }
        }
    }
}
