/*
 * Backs a row for one pending manual deployment, forwarding that item to the parent's deploy
 * callback.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class ManualDeploymentRow
{
    [Parameter]
    public PendingManualDeployment Printer { get; set; }

    [Parameter]
    public EventCallback<PendingManualDeployment> OnDeploy { get; set; }

    private async Task DeployAsync()
    {
        // Deployment itself happens in the parent; an unbound callback completes without action.
        await OnDeploy.InvokeAsync(Printer);
    }

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }
}
