namespace TALMEVIO.PersonalPrint.Service.Resources;

/// <summary>
/// Strongly typed access to the Localization resources that validation attributes name through
/// ErrorMessageResourceType. Each property returns the English text, which is also the lookup key
/// for the IStringLocalizer resources, so an untranslated message shows in English.
/// </summary>
public class Localization
{
    internal Localization()
    {
    }

    /// <summary>
    /// Message for <see cref="Validation.BlackListAttribute"/>: {0} is the field name and {1} the
    /// rejected characters joined by ", ".
    /// </summary>
    public static string ValidationErrorMessageBlackList => "The field {0} cannot contain any of the following characters: {1}";
}
