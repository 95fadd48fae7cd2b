using Microsoft.AspNetCore.Components.Forms;

namespace TALMEVIO.PersonalPrint.Service.Shared;

/// <summary>
/// Field CSS class provider that supports bootstrap 5.
/// </summary>
/// <see cref="https://learn.microsoft.com/en-us/aspnet/core/blazor/forms-validation?view=aspnetcore-7.0#control-css-classes"/>
public class BootstrapFieldClassProvider : FieldCssClassProvider
{
    /// <summary>
    /// Returns the name of the CSS class indicating the field's validation state.
    /// </summary>
    /// <param name="editContext">The EditContext instance.</param>
    /// <param name="fieldIdentifier">The field to which the CSS class applies.</param>
    /// <returns>The validation CSS class name.</returns>
    public override string GetFieldCssClass(EditContext editContext, in FieldIdentifier fieldIdentifier)
    {
        // A field counts as valid only when it has no validation messages at all. It does not need
        // to have been modified first.
        bool isValid = !editContext.GetValidationMessages(fieldIdentifier).Any();

        if (!isValid)
        {
            return "is-invalid";
        }

        // Valid fields get no class at all, so no green "is-valid" styling ever appears.
        return string.Empty;
    }
}
