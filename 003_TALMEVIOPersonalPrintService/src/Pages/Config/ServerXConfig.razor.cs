/*
 * Code-behind for a configuration step that lets the user enter a server URL, tests it over SOAP
 * and shows the result before moving on. OnInitialized seeds the URL from the shared Model or from
 * a configured default. TestAsync checks that the URL parses, runs a license check and then a
 * product logon, and turns each outcome into a TestState and a missing-feature value, then logs
 * off any session. The parsed URL is written into the parent's Model both by TestAsync and by
 * NextAsync, while SkipAsync and BackAsync only raise their callbacks.
 */
namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

using System;
using System.Net;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

partial class ServerXConfig
{
    [Parameter]
    public ConfigModel Model { get; set; } = null!;

    [Parameter]
    public string? ServerXUrl { get; set; }

    bool IsTesting { get; set; }

    /// <summary>
    /// Next is allowed without a new test when the URL still matches the loaded one, or after a
    /// test that passed or only warned about missing features.
    /// </summary>
    bool CanNext =>
        IsUrlUnchanged ||
        State is TestState.Successful or TestState.WarnFeaturesNotAvailable;

    TestState State { get; set; }

    TestMissingFeatures MissingFeatures { get; set; }

    string? StateDetails { get; set; }

    Uri? OriginalUrl { get; set; }

    bool IsUrlUnchanged => OriginalUrl is not null &&
                           OriginalUrl.ToString().Equals(ServerXUrl);

    [Parameter]
    public EventCallback OnNext { get; set; }

    [Parameter]
    public EventCallback OnBack { get; set; }

    /// <inheritdoc/>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        OriginalUrl = Model?.ServerXUrl;
        this.ServerXUrl = this.OriginalUrl?.ToString();
        if (string.IsNullOrEmpty(this.ServerXUrl)) // For new configurations, ServerXUrl will be null, so populate a default.
        {
            // A missing key reads as false, which picks the second default.
            this.ServerXUrl = this.Configuration.GetValue<bool>("IsHPAdvance")
                ? "https://server.example.org/talmevio/nlrswc2.exe/hpac"
                : "https://server.example.org/talmevio/nlrswc2.exe/vpsx";
        }
    }

    async Task TestAsync()
    {
        this.IsTesting = true;

        // Reset presentation state.
        this.State = TestState.NotTested;
        this.MissingFeatures = TestMissingFeatures.None;
        this.StateDetails = null;
        // Re-renders now so the busy state shows before the awaited calls start.
        this.StateHasChanged();

        // Check whether a valid Uri could be constructed.
        if (!Uri.TryCreate(this.ServerXUrl, UriKind.Absolute, out Uri? uri))
        {
            // The final IsTesting reset further down is not reached after this early return, so it
            // is done here.
            this.IsTesting = false;
            this.State = TestState.FailedInvalidUrl;
            return;
        }

        // Track outcomes of individual SOAP methods for test purposes.
        this.Model.ServerXUrl = uri;
        var isLicenseCheckSuccessful = false;
        var isPingSuccessful = false;
        try
        {
            // The license check runs before the logon, and the two flags record how far the test
            // got so the fault handler below can tell which call lacked the method.
            await this.SoapClient.IsMfpsecurePrintLicensedAsync(uri);
            isLicenseCheckSuccessful = true;

            await this.SoapClient.ProductLogonAsync(
                uri,
                this.ProductIDEncoder.EncodeProductIDString("11999"),
                1);

            isPingSuccessful = true;
            this.State = TestState.Successful;
        }
        catch (LogonException exception) when (exception.InnerException is System.ServiceModel.FaultException faultException &&
                                               faultException.Reason.ToString().Contains("Method not available"))
        {
            // nlrswc2.exe does not have the 11999 feature!
            this.State = TestState.WarnFeaturesNotAvailable;
            // A "Method not available" fault wrapped in a LogonException means the logon call was
            // unsupported.
            this.MissingFeatures = TestMissingFeatures.FloorPlan;
        }
        catch (System.ServiceModel.FaultException exception) when (exception.Reason.ToString().Contains("Method not available"))
        {
            this.State = TestState.WarnFeaturesNotAvailable;
            // For example, a fault from the license check leaves both flags false, giving
            // UserProfile; an unwrapped fault from the logon gives FloorPlan.
            if (!isLicenseCheckSuccessful)
            {
                this.MissingFeatures = TestMissingFeatures.UserProfile;
            }
            else if (!isPingSuccessful)
            {
                this.MissingFeatures = TestMissingFeatures.FloorPlan;
            }
            else
            {
                this.MissingFeatures = TestMissingFeatures.Unknown;
            }
        }
        catch (System.ServiceModel.Security.SecurityNegotiationException exception) when (exception.Message.Contains("TLS") || exception.Message.Contains("SSL"))
        {
            // Only negotiation errors whose message mentions TLS or SSL land here; the rest reach
            // the CommunicationException handler, the type they derive from.
            this.State = TestState.FailedDueToCertificate;
            this.StateDetails = exception.ToString();
        }
        catch (System.ServiceModel.CommunicationException exception)
        {
            // When the host does not resolve, the invalid-host state set inside the check takes
            // precedence over the communication error.
            if (!CheckForInvalidHost(uri.Host))
            {
                // ProtocolException is a CommunicationException but is reported as an unknown
                // failure.
                this.State = exception is System.ServiceModel.ProtocolException
                    ? TestState.FailedDueToUnknownReason
                    : TestState.FailedDueToCommunication;
                this.StateDetails = exception.ToString();
            }
        }
        catch (Exception exception)
        {
            if (!CheckForInvalidHost(uri.Host))
            {
                this.State = TestState.FailedDueToUnknownReason;
                this.StateDetails = exception.ToString();
            }
        }

        // This is on purpose outside the try/catch, because we don't want failures here, which are relatively innocuous in this context, to obscure the actual results of the tests we do care about!
        var sessionId = this.SoapClient.SessionId;
        // Log-off is attempted only when the client reports a non-empty session id.
        if (!string.IsNullOrEmpty(sessionId))
        {
            try
            {
                await this.SoapClient.LogoffAsync(uri, sessionId);
            }
            catch (Exception)
            {
                // Log-off failures are innocuous here and must not hide the test results.
            }
        }

        this.IsTesting = false;
    }

    /// <summary>
    /// Returns true and sets State and StateDetails as a side effect when DNS resolution throws;
    /// returns false and changes nothing otherwise.
    /// </summary>
    bool CheckForInvalidHost(string host)
    {
        try
        {
            // A synchronous lookup, so it blocks the calling handler until DNS answers.
            Dns.GetHostEntry(host);
            return false;
        }
        catch (Exception exception)
        {
            this.State = TestState.FailedDueToInvalidHost;
            this.StateDetails = exception.ToString();
            return true;
        }
    }

    async Task NextAsync()
    {
        // The URL is parsed again because it may have been edited after testing; invalid text
        // blocks navigation and shows the invalid-URL state.
        if (Uri.TryCreate(this.ServerXUrl, UriKind.Absolute, out Uri? uri))
        {
            this.Model.ServerXUrl = uri;
            await OnNext.InvokeAsync(this);
        }
        else
        {
            this.State = TestState.FailedInvalidUrl;
        }
    }

    async Task SkipAsync()
    {
        // Moves on without parsing the URL or writing it into the model.
        await OnNext.InvokeAsync(this);
    }

    async Task BackAsync()
    {
        await OnBack.InvokeAsync(this);
    }

    [Inject]
    IVpsxUriProvider VpsxUriProvider { get; set; } = null!;

    [Inject]
    ISoapClient SoapClient { get; set; } = null!;

    [Inject]
    IProductIDEncoder ProductIDEncoder { get; set; } = null!;

    [Inject]
    IConfiguration Configuration { get; set; } = null!;

    [Inject]
    IStringLocalizer<ConfigLocalization> L { get; set; } = null!;

    [Inject]
    IStringLocalizer<Localization> G { get; set; } = null!;

    enum TestMissingFeatures
    {
        /// <summary>
        /// Zero makes None the default value of the property.
        /// </summary>
        None = 0,
        UserProfile,
        FloorPlan,
        Unknown
    }

    enum TestState
    {
        /// <summary>
        /// Listed first, so NotTested is the default state before any test.
        /// </summary>
        NotTested,
        Successful,
        WarnFeaturesNotAvailable,
        FailedDueToCertificate,
        FailedDueToCommunication,
        FailedDueToUnknownReason,
        FailedInvalidUrl,
        FailedDueToInvalidHost
    }
}
