/*
 * Supplies the UI theme name and the stylesheet list.
 */
using System.Collections.Generic;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
public interface ICustomizationService
{
    string GetTheme();
    IEnumerable<string> GetStylesheets();
}
