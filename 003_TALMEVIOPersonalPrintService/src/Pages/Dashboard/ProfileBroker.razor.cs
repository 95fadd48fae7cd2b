/*
 * Shows this device's broker registration status with the Gateway and lets the user register, try
 * again after a rejection, or refresh the status. One BrokerRegistrationResponse field drives
 * everything. Computed properties derive the header text, the alert colour, which detail lines
 * appear and which buttons are offered, and the render tree reads only these. On initialization
 * the status is fetched while only the title is shown. Both button handlers replace the response
 * and toggle the refreshing flag that disables the buttons and shows a spinner. They then push a
 * recomputed tour step list through DriverHelper so the tour matches the buttons now shown.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class ProfileBroker : ComponentBase
{
    #region Injected Properties
    
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }
    
    [Inject]
    private ISystemServiceIpc SystemServiceIpc { get; set; }
    
    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    
    [Inject]
    private IGatewayBrokerService BrokerService { get; set; }

    #endregion
    
    [Parameter]
    public UserProfileData Profile { get; set; }

    /// <summary>
    /// Stays true until the first status check in OnInitializedAsync completes, and hides
    /// everything below the title until then.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    /// <summary>
    /// True while a service call is awaited. Blazor re-renders an event handler at its first
    /// incomplete await, so the disabled buttons and the spinner row appear while the call is
    /// pending.
    /// </summary>
    private bool _isRefreshing { get; set; } = false;

    /// <summary>
    /// Register is offered only for None, and Try Again only for Rejected. Pending, Approved and
    /// Unknown offer only the refresh button.
    /// </summary>
    private bool CanRegister => _brokerResponse.Status == BrokerRegistrationStatus.None;
    /// <summary>
    /// Always true, so the refresh button and its tour step are always present.
    /// </summary>
    private bool CanRefresh => true;
    private bool CanRetry => _brokerResponse.Status == BrokerRegistrationStatus.Rejected;

    /// <summary>
    /// Reviewer and review time are shown only for these two decided states, whatever else the
    /// response carries.
    /// </summary>
    private bool IsApprovedOrRejected => _brokerResponse.Status is 
        BrokerRegistrationStatus.Approved or 
        BrokerRegistrationStatus.Rejected;

    /// <summary>
    /// Null outside Approved, which makes the render tree skip the Network line. Reason works the
    /// same way for Rejected.
    /// </summary>
    private string Network => _brokerResponse.Status == BrokerRegistrationStatus.Approved
        ? _brokerResponse.Network
        : null;

    private string Reason => _brokerResponse.Status == BrokerRegistrationStatus.Rejected
        ? _brokerResponse.Reason
        : null;

    private string Reviewer => IsApprovedOrRejected
        ? _brokerResponse.Reviewer
        : null;
    
    /// <summary>
    /// Both checks are needed because ReviewedAt is nullable. The value is converted to local time
    /// for display; for example, a UTC value of 14:00 is shown as 16:00 on a machine at UTC+2.
    /// </summary>
    private DateTime? ReviewedAt => IsApprovedOrRejected && _brokerResponse.ReviewedAt.HasValue
        ? _brokerResponse.ReviewedAt.Value.ToLocalTime()
        : null;

    /// <summary>
    /// Any status value not listed falls to the last arm, whose text is not localized.
    /// </summary>
    private string Header => _brokerResponse.Status switch
    {
        BrokerRegistrationStatus.Approved => L["This device is registered as a broker with the Gateway."],
        BrokerRegistrationStatus.None => L["This device has not been registered as a broker with the Gateway."],
        BrokerRegistrationStatus.Pending => L["Device broker registration is pending approval."],
        BrokerRegistrationStatus.Rejected => L["Device broker registration has been denied."],
        BrokerRegistrationStatus.Unknown => L["Unable to obtain broker registration status."],
        _ => "Invalid broker response status.",
    };

    /// <summary>
    /// Appended to "alert alert-" in the render tree, so Approved yields "alert alert-success", a
    /// Bootstrap contextual alert class.
    /// </summary>
    private string AlertClass => _brokerResponse.Status switch
    {
        BrokerRegistrationStatus.Approved => "success",
        BrokerRegistrationStatus.None => "primary",
        BrokerRegistrationStatus.Pending => "info",
        BrokerRegistrationStatus.Rejected => "danger",
        BrokerRegistrationStatus.Unknown => "warning",
        _ => "danger",
    };

    /// <summary>
    /// Initialized so the computed properties have an object to read before the first check
    /// returns. It is replaced wholesale by each service call.
    /// </summary>
    private BrokerRegistrationResponse _brokerResponse = new();

    #region Layout

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "profile-section-broker");
        builder.AddAttribute(2, "class", "d-flex flex-column h-100");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, L["PPM Broker"].Value);
        builder.CloseElement();
        builder.CloseElement();

        // While loading, only the header is emitted and the outer div is closed at the end.
        if (!_isLoading)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex flex-column feature-section");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "id", "broker-status");
            builder.AddAttribute(11, "class", "d-flex flex-row");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "alert alert-" + AlertClass + " py-3 w-100");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-column align-items-center");

            builder.OpenElement(16, "h5");
            builder.AddContent(17, Header);
            builder.CloseElement();

            // Reason is non-empty only for Rejected, so this line appears only after a denial and
            // shows the server's text as is, without localization.
            if (!string.IsNullOrEmpty(Reason))
            {
                builder.OpenElement(18, "span");
                builder.AddContent(19, _brokerResponse.Reason);
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(Network))
            {
                builder.OpenElement(20, "span");
                builder.OpenElement(21, "inline");
                builder.AddAttribute(22, "class", "font-weight-bold");
                builder.AddContent(23, L["Network"].Value);
                builder.AddContent(24, ": ");
                builder.CloseElement();
                builder.AddContent(25, Network);
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(Reviewer))
            {
                builder.OpenElement(26, "span");
                builder.OpenElement(27, "inline");
                builder.AddAttribute(28, "class", "font-weight-bold");
                builder.AddContent(29, L["Reviewer"].Value);
                builder.AddContent(30, ": ");
                builder.CloseElement();
                builder.AddContent(31, Reviewer);
                builder.CloseElement();
            }

            if (ReviewedAt.HasValue)
            {
                builder.OpenElement(32, "span");
                builder.OpenElement(33, "inline");
                builder.AddAttribute(34, "class", "font-weight-bold");
                builder.AddContent(35, L["Reviewed At"].Value);
                builder.AddContent(36, ": ");
                builder.CloseElement();
                // The boxed DateTime is rendered as text using the current culture's default date
                // and time format.
                builder.AddContent(37, ReviewedAt);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, " \n            ");

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "d-flex justify-content-center align-items-center");

            // A single button serves both actions, and the label below is chosen by CanRegister.
            if (CanRegister || CanRetry)
            {
                builder.OpenElement(41, "button");
                builder.AddAttribute(42, "id", "broker-register-button");
                builder.AddAttribute(43, "type", "button");
                builder.AddAttribute(44, "class", "btn btn-outline-primary mx-3");
                builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RegisterAsBrokerAsync));
                // A false value makes Blazor leave the disabled attribute out of the element.
                builder.AddAttribute(46, "disabled", _isRefreshing);
                builder.OpenElement(47, "text");
                builder.AddContent(48, CanRegister ? L["Register this device"].Value : L["Try Again"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (CanRefresh)
            {
                builder.OpenElement(49, "button");
                builder.AddAttribute(50, "id", "broker-refresh-button");
                builder.AddAttribute(51, "type", "button");
                builder.AddAttribute(52, "class", "btn btn-outline-primary mx-3");
                builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckBrokerStatusAsync));
                builder.AddAttribute(54, "disabled", _isRefreshing);
                builder.OpenElement(55, "text");
                builder.AddContent(56, L["Refresh"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(57, "\n            ");

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "d-flex justify-content-center align-items-center mt-3");

            if (_isRefreshing)
            {
                builder.OpenElement(60, "div");
                builder.AddAttribute(61, "class", "refreshing-with-spinner");
                builder.AddMarkupContent(62, "<span class=\"spinner-border spinner-border-sm mr-2\" role=\"status\"></span>");
                builder.OpenElement(63, "span");
                builder.AddContent(64, L["Refreshing"].Value);
                builder.AddContent(65, "...");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion

    /// <summary>
    /// The first status check finishes before _isLoading is cleared, so the status panel never
    /// renders from the placeholder response.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await CheckBrokerStatusAsync();

        _isLoading = false;
    }

    private async Task RegisterAsBrokerAsync()
    {
        _isRefreshing = true;
        // The registration call returns the new status directly, for example Pending, so no
        // separate check is needed afterwards.
        _brokerResponse = await BrokerService.RegisterAsBrokerAsync(CancellationToken.None);
        _isRefreshing = false;
        
        // Tour steps are rebuilt after each status change because whether the register button
        // exists depends on the status.
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps(L));
    }

    private async Task CheckBrokerStatusAsync()
    {
        _isRefreshing = true;
        _brokerResponse = await BrokerService.CheckBrokerStatusAsync(CancellationToken.None);
        _isRefreshing = false;

        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps(L));
    }
    
    /// <summary>
    /// Unlike the address book version this is an instance method, because it reads the current
    /// status. Its selectors must match the ids rendered in BuildRenderTree.
    /// </summary>
    public List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        var steps = new List<DriverStep>
        {
            new()
            {
                element = "#broker-status",
                popover = new()
                {
                    title = L["Broker Registration Status"],
                    description = L["Shows the current status of this device's broker registration with the Gateway."]
                }
            },
        };

        // Mirrors the button condition in BuildRenderTree; if the two differ, the tour points at
        // an element that is not rendered.
        if (CanRegister || CanRetry)
        {
            steps.Add(new ()
            {
                element = "#broker-register-button",
                popover = new ()
                {
                    title = L["Register as a Broker"],
                    description = L["Attempts to register this device as a broker with the Gateway."]
                }
            });
        }

        if (CanRefresh)
        {
            steps.Add(new ()
            {
                element = "#broker-refresh-button",
                popover = new ()
                {
                    title = L["Refresh Registration Status"],
                    description = L["Checks for updates on this device's broker registration status with the Gateway."]
                }
            });
        }
        
        return steps;
    }
}
