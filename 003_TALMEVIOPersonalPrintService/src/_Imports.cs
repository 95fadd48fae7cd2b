using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.PersonalPrint.Service.ViewModels;
using TALMEVIO.PersonalPrint.Service.Resources;
using TALMEVIO.PersonalPrint.Service.Models;
using TALMEVIO.PersonalPrint.Service.Services;
using TALMEVIO.PersonalPrint.Service.Validation;

namespace TALMEVIO.PersonalPrint.Service;

/// <summary>
/// Holds the namespace imports shared by every component in the project; its render tree is empty,
/// so rendering it produces no markup.
/// </summary>
public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }
}
