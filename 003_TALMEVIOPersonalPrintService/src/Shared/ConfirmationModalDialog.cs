/*
 * Renders a modal dialog as nested divs under DialogId, with ids derived from it for the content,
 * header, body and button panel. The header holds an optional localized title and header content,
 * followed by a horizontal rule whenever either is present. The body and button row come from the
 * _theContent fragment. When FormModel is set, that fragment sits inside an EditForm with
 * validators. Each button click raises OnOptionChosenAsync with the button's type and the dialog's
 * Data. Titles, bodies and labels all pass through the localizer, so they are expected to be
 * localization keys.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Displays a modal confirmation dialog
/// </summary>
public class ConfirmationModalDialog : ConfirmationModalDialogBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", DialogId);
        __builder.AddAttribute(2, "class", $"modal-dialog-container {DialogSize.ToCssString()}");
        // The attribute is always emitted; only its value, static or empty, marks a static dialog.
        __builder.AddAttribute(3, "data-ppm-modal", Static ? "static" : string.Empty);
        
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "modal-dialog-airspace");
        
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "id", $"{DialogId}-content");
        __builder.AddAttribute(8, "class", "modal-dialog-content user-select-none surface-1 d-flex flex-column");
        
        __builder.OpenElement(9, "div");
        __builder.AddAttribute(10, "id", $"{DialogId}-header");
        
        // Either title property is enough to show the h1, and the override wins when both are set.
        if (DialogTitle != null || DialogTitleOverride != null)
        {
            // Title
            // ReSharper disable once ExpressionIsAlwaysNull
            __builder.OpenElement(11, "h1");
            __builder.AddAttribute(12, "class", "modal-title");
            // L[DialogTitle!] is reached only when DialogTitleOverride is null, and the enclosing
            // test then ensures DialogTitle is not null.
            __builder.AddContent(13, DialogTitleOverride != null ? L[DialogTitleOverride] : L[DialogTitle!] );
            __builder.CloseElement();

            // Header Content
            if (HeaderContent != null)
            {
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "d-flex flex-column mt-3");
                __builder.AddContent(16, HeaderContent);
                __builder.CloseElement();
            }
        }
        else
        {
            // Header Content
            if (HeaderContent != null)
            {
                // Without a title, the header content is rendered without the mt-3 top margin used
                // in the branch above.
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "class", "d-flex flex-column");
                __builder.AddContent(19, HeaderContent);
                __builder.CloseElement();
            }
        }
        __builder.CloseElement();

        // The rule is drawn whenever the header shows anything, so an empty header gets no
        // separator.
        if (DialogTitle != null || DialogTitleOverride != null || HeaderContent != null)
        {
            // Rule
            __builder.AddMarkupContent(20, "<div class=\"rule-horizontal mt-3\"></div>");
        }

        
        // With a FormModel, the body and buttons are placed inside an EditForm, so the submit-type
        // buttons trigger validation and FormOnValidSubmit runs only when validation passes.
        if (FormModel != null)
        {
            // Set the dialog body content within a form context
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(21);
            __builder.AddAttribute(22, "class", "d-flex flex-column h-100 overflow-auto");
            __builder.AddAttribute(23, "Model", FormModel);
            __builder.AddAttribute(24, "OnValidSubmit", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, FormOnValidSubmit));
            __builder.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                // DataAnnotationsValidator applies attribute rules on the model, while
                // FormValidator passes field-change and validation-request events, each with a
                // ValidationMessageStore, to FormOnFieldChanged and FormOnValidationRequested.
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(26);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\n                    ");
                __builder2.OpenComponent<FormValidator>(28);
                __builder2.AddAttribute(29, "OnFieldChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<(object Sender, Microsoft.AspNetCore.Components.Forms.FieldChangedEventArgs Args, Microsoft.AspNetCore.Components.Forms.ValidationMessageStore Store)>(this, FormOnFieldChanged));
                __builder2.AddAttribute(30, "OnValidationRequested", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<(object Sender, Microsoft.AspNetCore.Components.Forms.ValidationRequestedEventArgs Args, Microsoft.AspNetCore.Components.Forms.ValidationMessageStore Store)>(this, FormOnValidationRequested));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(31, "\n                    ");
                // The same _theContent fragment is used in both branches, so the body and buttons
                // render the same way with or without a form.
                __builder2.AddContent(32, _theContent);
            }));
            __builder.CloseComponent();
        }
        else
        {
            // Set the dialog body content without a form context
            __builder.AddContent(33, _theContent);
        }
        __builder.CloseElement();
        
        __builder.CloseElement();
        
        __builder.CloseElement();
    }


    /// <summary>
    /// The modal dialog content
    /// </summary>
    private RenderFragment _theContent => __builder =>
    {
        // Modal body
        __builder.OpenElement(34, "div");
        __builder.AddAttribute(35, "id", $"{DialogId}-body");
        __builder.AddAttribute(36, "class", "modal-body d-flex flex-column overflow-hidden");
        
        // DialogBodyOverride takes priority over DialogBody and at most one paragraph is shown;
        // BodyContent is appended after it in every case.
        if (DialogBodyOverride != null)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            __builder.OpenElement(37, "p");
            __builder.AddContent(38, L[DialogBodyOverride]);
            __builder.CloseElement();
        }
        else if (DialogBody != null)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            __builder.OpenElement(39, "p");
            __builder.AddContent(40, L[DialogBody]);
            __builder.CloseElement();
        }

        if (BodyContent != null)
            __builder.AddContent(41, BodyContent);
        
        __builder.CloseElement();
        
        // Modal footer
        __builder.AddMarkupContent(42, "\n        ");
        __builder.OpenElement(43, "div");
        __builder.AddAttribute(44, "id", $"{DialogId}-button-panel");
        __builder.AddAttribute(45, "class", "d-flex flex-row justify-content-end mx-1");
        
        // When OptionsOverride is set it replaces Options itself, and the loop below then renders
        // from Options.
        if (OptionsOverride != null) Options = OptionsOverride;
        if (Options != null)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            var n = 1;
            // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
            foreach (var option in Options)
            {
                // A non-empty class from ButtonColor wins; otherwise the class comes from
                // ButtonType, so every button type can supply a default colour.
                var buttonClass = 
                    !string.IsNullOrEmpty(option.ButtonColor.GetBootstrapButtonClass())
                        ? option.ButtonColor.GetBootstrapButtonClass()
                        : option.ButtonType.GetBootstrapButtonClass();
                    
                __builder.OpenElement(46, "div");
                __builder.AddAttribute(47, "id", $"{DialogId}-button-{option.ButtonId}");
                __builder.AddAttribute(48, "class", "d-flex pl-2 py-1");
                
                __builder.OpenElement(49, "button");
                // n starts at 1 and grows per option, so a Yes/No pair gets tabindex 1 for Yes and
                // 2 for No, in Options order.
                __builder.AddAttribute(50, "tabindex", n);
                __builder.AddAttribute(51, "class", $"btn btn-block btn-med {buttonClass}");
                __builder.AddAttribute(52, "title", !string.IsNullOrEmpty(option.ButtonTitle) ? L[option.ButtonTitle] : string.Empty );
                __builder.AddAttribute(53, "disabled", option.Disabled);
                // Only Yes and Ok become submit buttons, which submit an enclosing EditForm; every
                // other type is a plain button.
                __builder.AddAttribute(54, "type", option.ButtonType is ConfirmationButtonType.Yes or ConfirmationButtonType.Ok ? "submit" : "button");
                // The click handler runs for submit buttons too, so OnOptionChosenAsync fires
                // alongside any form submission.
                __builder.AddAttribute(55, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () =>
                    {
                        // foreach gives each iteration its own option variable, so each lambda
                        // reports the ButtonType of its own button.
                        await OnOptionChosenAsync.InvokeAsync(new ConfirmationDialogEventArgs
                        {
                            Option = option.ButtonType,
                            Data = Data
                        });
                    }));

                if (!string.IsNullOrEmpty(option.ButtonIcon))
                {
                    __builder.OpenElement(56, "i");
                    __builder.AddAttribute(57, "class", $"bi {option.ButtonIcon} mr-2");
                    __builder.CloseElement();                            
                }
                
                // With no ButtonLabel, the enum name, for example Ok, is used as the localization
                // key.
                __builder.AddContent(58, L[string.IsNullOrEmpty(option.ButtonLabel) ? 
                    option.ButtonType.ToString() : option.ButtonLabel]);
                __builder.CloseElement();
                
                __builder.CloseElement();
                n++;
            }
        }
        __builder.CloseElement();
    };
}
