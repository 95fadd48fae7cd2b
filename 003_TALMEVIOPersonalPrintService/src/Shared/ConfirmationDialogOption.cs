/*
 * Describes one dialog button: its type, color, label, icon, title and disabled flag, plus a
 * derived element id and a primary flag.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared;

public class ConfirmationDialogOption
{
    private string _buttonId;
    public ConfirmationButtonType ButtonType { get; set; }
    public ConfirmationButtonColor ButtonColor { get; set; }
    public string ButtonLabel { get; set; }
    public string ButtonIcon { get; set; }
    

    /// <summary>
    /// Falls back in order: an explicitly set id, then the label lowercased with only spaces turned
    /// into hyphens ("Delete All" gives "delete-all"), then the lowercased enum name (Cancel gives
    /// "cancel").
    /// </summary>
    public string ButtonId
    {
        get
        {
            if (!string.IsNullOrEmpty(_buttonId))
            {
                return _buttonId;
            }

            if (!string.IsNullOrEmpty(ButtonLabel))
            {
                return ButtonLabel.ToLowerInvariant().Replace(' ', '-');
            }

            return ButtonType.ToString().ToLowerInvariant();
        }
        set => _buttonId = value;
    }
    
    public string ButtonTitle { get; set; }

    /// <summary>
    /// True only for Yes and Ok; ButtonColor plays no part.
    /// </summary>
    public bool IsPrimary
    {
        get
        {
            return ButtonType switch
            {
                ConfirmationButtonType.Yes => true,
                ConfirmationButtonType.Ok => true,
                ConfirmationButtonType.No => false,
                ConfirmationButtonType.Cancel => false,
                _ => false
            };
        }
    }

    public bool Disabled { get; set; }
}
