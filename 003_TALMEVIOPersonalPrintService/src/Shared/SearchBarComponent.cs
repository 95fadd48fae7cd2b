using System.Diagnostics.CodeAnalysis;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

using TALMEVIO.PersonalPrint.Service.Pages;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Search input of an EditForm. A change of the text reaches the form as a field change, which is
/// where the parent starts its search. With UseInputWithTimer the text is taken over only once
/// typing has paused for TimerInterval; otherwise when the input loses focus.
/// </summary>
public class SearchBarComponent : InputBase<string>
{
    /// <summary>
    /// Already localized placeholder text
    /// </summary>
    [Parameter] public string LocalizedPlaceholder { get; set; } = default!;

    /// <summary>
    /// Shows a spinner while the parent is searching
    /// </summary>
    [Parameter] public bool IsLoading { get; set; }

    /// <summary>
    /// Takes over the text while typing, after TimerInterval without a keystroke
    /// </summary>
    [Parameter] public bool UseInputWithTimer { get; set; }

    /// <summary>
    /// The pause after the last keystroke before the text is taken over
    /// </summary>
    [Parameter] public TimeSpan TimerInterval { get; set; } = TimeSpan.FromMilliseconds(500);

    /// <summary>
    /// Key under which the text is kept in <see cref="SessionData"/>, so the page can restore it
    /// </summary>
    [Parameter] public string SearchTextSaveKey { get; set; } = default!;

    private CancellationTokenSource? _timer;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "search-bar d-flex flex-row align-items-center flex-grow-1");
        __builder.AddMarkupContent(2, "<span class=\"bi bi-search mr-2\"></span>");

        __builder.OpenElement(3, "input");
        __builder.AddMultipleAttributes(4, AdditionalAttributes);
        __builder.AddAttribute(5, "type", "search");
        __builder.AddAttribute(6, "class", "form-control " + CssClass);
        __builder.AddAttribute(7, "placeholder", LocalizedPlaceholder);
        __builder.AddAttribute(8, "value", CurrentValueAsString);
        if (UseInputWithTimer)
        {
            __builder.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
        }
        else
        {
            __builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
        }
        __builder.CloseElement();

        if (IsLoading)
        {
            __builder.AddMarkupContent(11, "<span class=\"spinner-border spinner-border-sm ml-2\" role=\"status\"></span>");
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// Clears the text and its saved copy; the cleared text reaches the form as a field change.
    /// </summary>
    public Task ResetAsync()
    {
        CancelTimer();

        if (!string.IsNullOrEmpty(SearchTextSaveKey))
        {
            SessionData.Clear(SearchTextSaveKey);
        }

        CurrentValueAsString = string.Empty;
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override bool TryParseValueFromString(string? value, [MaybeNullWhen(false)] out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        result = value ?? string.Empty;
        validationErrorMessage = null;
        return true;
    }

    private void OnChange(ChangeEventArgs e)
    {
        SetSearchText(e.Value?.ToString());
    }

    /// <summary>
    /// Every keystroke restarts the wait, so only the text standing after the pause is taken over.
    /// </summary>
    private async Task OnInput(ChangeEventArgs e)
    {
        CancelTimer();
        var timer = _timer = new CancellationTokenSource();
        var text = e.Value?.ToString();

        try
        {
            await Task.Delay(TimerInterval, timer.Token);
        }
        catch (TaskCanceledException)
        {
            return;
        }

        SetSearchText(text);
    }

    private void SetSearchText(string? text)
    {
        CurrentValueAsString = text;

        if (!string.IsNullOrEmpty(SearchTextSaveKey))
        {
            SessionData.Save(SearchTextSaveKey, CurrentValueAsString ?? string.Empty);
        }
    }

    private void CancelTimer()
    {
        _timer?.Cancel();
        _timer?.Dispose();
        _timer = null;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            CancelTimer();
        }

        base.Dispose(disposing);
    }
}
