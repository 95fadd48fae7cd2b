using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Shows the validation messages of one field of the surrounding EditForm as a tooltip below the
/// input. Nothing is rendered while the field has no message.
/// </summary>
public class ValidationTooltip<TValue> : ComponentBase, IDisposable
{
    [CascadingParameter] private EditContext CurrentEditContext { get; set; } = default!;

    /// <summary>
    /// The field whose messages are shown, e.g. () => Mask.SearchText
    /// </summary>
    [Parameter] public Expression<Func<TValue>> For { get; set; } = default!;

    private EditContext? _previousEditContext;
    private Expression<Func<TValue>>? _previousFieldAccessor;
    private FieldIdentifier _fieldIdentifier;
    private readonly EventHandler<ValidationStateChangedEventArgs> _validationStateChangedHandler;


    public ValidationTooltip()
    {
        _validationStateChangedHandler = (sender, eventArgs) => StateHasChanged();
    }

    protected override void OnParametersSet()
    {
        if (CurrentEditContext == null)
        {
            throw new InvalidOperationException($"{GetType()} requires a cascading parameter of type {nameof(EditContext)}, e.g. inside an {nameof(EditForm)}.");
        }

        if (For == null)
        {
            throw new InvalidOperationException($"{GetType()} requires a value for the {nameof(For)} parameter.");
        }

        if (For != _previousFieldAccessor)
        {
            _fieldIdentifier = FieldIdentifier.Create(For);
            _previousFieldAccessor = For;
        }

        if (CurrentEditContext != _previousEditContext)
        {
            DetachValidationStateChangedListener();
            CurrentEditContext.OnValidationStateChanged += _validationStateChangedHandler;
            _previousEditContext = CurrentEditContext;
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        var messages = CurrentEditContext.GetValidationMessages(_fieldIdentifier).ToList();
        if (messages.Count == 0)
        {
            return;
        }

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "validation-tooltip tooltip bs-tooltip-bottom show position-absolute");
        __builder.AddAttribute(2, "role", "tooltip");
        __builder.AddMarkupContent(3, "<div class=\"arrow\"></div>");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "tooltip-inner");
        foreach (var message in messages)
        {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "validation-message");
            __builder.AddContent(8, message);
            __builder.CloseElement();
        }
        __builder.CloseElement();
        __builder.CloseElement();
    }

    public void Dispose()
    {
        DetachValidationStateChangedListener();
    }

    private void DetachValidationStateChangedListener()
    {
        if (_previousEditContext != null)
        {
            _previousEditContext.OnValidationStateChanged -= _validationStateChangedHandler;
        }
    }
}
