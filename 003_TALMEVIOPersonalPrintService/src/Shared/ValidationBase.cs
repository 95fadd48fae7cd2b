/*
 * Base for field validators: it resolves a FieldIdentifier from the For expression, re-renders
 * whenever the cascaded EditContext's validation state changes, and unsubscribes when disposed.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// <see cref="ComponentBase"/> used by all Blazor form validators
/// </summary>
/// <typeparam name="TValue"></typeparam>
public class ValidationBase<TValue> : ComponentBase, IDisposable
{
    [CascadingParameter] public EditContext EditContext { get; set; } = default!;
    [Parameter] public Expression<Func<TValue>> For { get; set; } = default!;

    public FieldIdentifier Field = default!;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Field is computed only once at initialization, so a later change to For does not update
        // it.
        Field = FieldIdentifier.Create(For);
        EditContext.OnValidationStateChanged += HandleValidationStateChanged;
    }

    private void HandleValidationStateChanged(object? o, ValidationStateChangedEventArgs args) => 
        StateHasChanged();


    public void Dispose()
    {
        // Removing the handler stops the EditContext, which may outlive this component, from
        // calling StateHasChanged on a disposed instance.
        if (EditContext != null)
            EditContext.OnValidationStateChanged -= HandleValidationStateChanged;
    }
}
