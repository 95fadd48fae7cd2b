/*
 * Settings that App cascades to descendants. They default to base URI "/dashboard" and the
 * dashboard-access auth action.
 */
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public class BlazorHostParameters
{
    public bool DisableSso { get; set; }
    public string BaseUri { get; set; } = "/dashboard";
    public ActionRequiringRemoteAuth AuthAction { get; set; } = ActionRequiringRemoteAuth.DashboardAccess;
}
