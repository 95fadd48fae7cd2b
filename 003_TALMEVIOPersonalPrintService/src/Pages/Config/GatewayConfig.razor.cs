/*
 * Renders one configuration step where the user enters a gateway URL, toggles broker registration
 * and can test the URL before moving on. The markup is built by hand in BuildRenderTree.
 * OnInitialized seeds the editable fields from Model, and the input and checkbox write back into
 * GatewayUrl and AllowBrokerRegistration. TestAsync turns a discovery lookup plus a DNS check into
 * a TestState, which the results panel switches on. Model changes only when a test stores the URL
 * or when Next stores the URL and broker flag; Back and Skip just raise the parent callbacks.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using IdentityModel.Client;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class GatewayConfig : ComponentBase
    {
        [Inject] private IGatewayDiscoveryCache GatewayDiscoveryCache { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }

        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject] private IStringLocalizer<Localization> G { get; set; }

        [Parameter]
        public ConfigModel Model { get; set; }

        [Parameter]
        public string GatewayUrl { get; set; }

        [Parameter]
        public bool AllowBrokerRegistration { get; set; }

        [Parameter]
        public EventCallback OnNext { get; set; }

        [Parameter]
        public EventCallback OnBack { get; set; }

        private bool IsTesting { get; set; }

        /// <summary>
        /// Next replaces Skip when the text box still holds the loaded URL or the last test
        /// succeeded. For example, a loaded URL that was never tested still allows Next, because
        /// IsUrlUnchanged is true.
        /// </summary>
        private bool CanNext => IsUrlUnchanged || State == TestState.Successful;

        private TestState State { get; set; }

        private string StateDetails { get; set; }

        /// <summary>
        /// Holds the URL from Model at initialization. It stays null when Model had none, which
        /// keeps IsUrlUnchanged false, so only a successful test enables Next.
        /// </summary>
        private Uri OriginalUrl { get; set; }
        private bool IsUrlUnchanged
        {
            get
            {
                // Uses an ordinal string comparison against Uri.ToString(), the same string that
                // seeded GatewayUrl, so the field counts as unchanged until edited. Any edit, even
                // one to letter case or a trailing slash, counts as a change.
                return OriginalUrl != null && OriginalUrl.ToString().Equals(GatewayUrl);
            }
        }
        private string GatewayName
        {
            get
            {
                // Picks between two localized labels based on a flag on Model. Model must
                // therefore be non-null whenever the page renders.
                return Model.IsHPAdvance ? L["Gateway"] : L["TALMEVIO/Gateway"];
            }
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed constants per source position, and the renderer uses them
            // to match nodes between renders. Each branch below has its own numbers, so added
            // markup needs new unique numbers rather than computed ones.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row feature-header");
            builder.OpenElement(2, "h1");
            builder.AddContent(3, L["Configure {0}", GatewayName].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column feature-section overflow-auto");

            builder.OpenElement(7, "p");
            builder.AddContent(8, L["Enter the {0} URL.", GatewayName].Value);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n");

            builder.OpenElement(10, "p");
            builder.OpenElement(11, "b");
            builder.AddContent(12, G["NOTE:"].Value);
            builder.CloseElement();
            builder.AddContent(13, " ");
            builder.AddContent(14, L["The {0} requires HTTPS. Please ensure the certificate used is signed by a CA that is accessible to and trusted by all users for every workstation where Personal Print Manager will be installed.", GatewayName].Value);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n");

            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "type", "url");
            builder.AddAttribute(18, "name", "url");
            builder.AddAttribute(19, "class", "form-control w-100 px-1");
            builder.AddAttribute(20, "aria-required", "true");
            builder.AddAttribute(21, "value", BindConverter.FormatValue(GatewayUrl));
            // The binder writes the text into GatewayUrl on the DOM change event, which fires when
            // the edit is committed, not on every keystroke. SetUpdatesAttributeName marks "value"
            // as the attribute this event updates.
            builder.AddAttribute<ChangeEventArgs>(22, "onchange",
                EventCallback.Factory.CreateBinder(this, value => GatewayUrl = value, GatewayUrl));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n");

            builder.OpenElement(24, "label");
            builder.AddAttribute(25, "class", "selectable clickable px-2 py-1 mr-auto mt-2 d-flex flex-row align-items-center");
            builder.AddAttribute(26, "title", L["Allows users to register this instance of PPM as a broker that allows the TALMEVIO/Gateway to communicate with devices on a remote network."].Value);
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "checkbox");
            builder.AddAttribute(29, "checked", BindConverter.FormatValue(AllowBrokerRegistration));
            // Same binding for the checkbox. The flag reaches Model only through NextAsync.
            builder.AddAttribute<ChangeEventArgs>(30, "onchange",
                EventCallback.Factory.CreateBinder(this, value => AllowBrokerRegistration = value, AllowBrokerRegistration));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n    ");
            builder.OpenElement(32, "span");
            builder.AddAttribute(33, "class", "ml-2");
            builder.AddContent(34, L["Allow PPM Broker Registration"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\n");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "d-flex flex-row my-3");
            builder.OpenElement(38, "button");
            builder.AddAttribute(39, "class", "btn btn-outline-primary btn-wide");
            builder.AddAttribute<MouseEventArgs>(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestAsync));
            // The button is disabled while a test runs, so a second click cannot start an
            // overlapping test that would race on State and StateDetails.
            builder.AddAttribute(41, "disabled", IsTesting);
            if (IsTesting)
            {
                builder.AddMarkupContent(42, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\n            <span class=\"sr-only\"></span>");
                builder.AddContent(43, L["Testing"].Value);
            }
            else
            {
                builder.AddContent(44, L["Test"].Value);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(45, "\n");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "id", "gateway-test-results");
            builder.AddAttribute(48, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column");
            // NotTested renders an empty panel. The default branch throws for any value outside
            // the enum, such as a cast integer.
            switch (State)
            {
                case TestState.NotTested:
                    break;
                case TestState.Successful:
                    builder.OpenElement(49, "div");
                    builder.AddAttribute(50, "class", "alert alert-success");
                    builder.AddAttribute(51, "role", "alert");
                    builder.OpenElement(52, "h4");
                    builder.AddAttribute(53, "class", "alert-heading");
                    builder.AddContent(54, L["Valid {0} URL", GatewayName].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(55, "\n                ");
                    builder.OpenElement(56, "p");
                    // Reads the host from Model.GatewayUrl, which TestAsync set to the parsed URI
                    // before the lookup, not from the text box, which may have been edited since.
                    builder.AddContent(57, L["Successfully validated {0}!", Model.GatewayUrl.Host].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;
                case TestState.FailedInvalidUrl:
                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "class", "alert alert-danger");
                    builder.AddAttribute(60, "role", "alert");
                    builder.OpenElement(61, "h4");
                    builder.AddAttribute(62, "class", "alert-heading");
                    builder.AddContent(63, L["Invalid {0} URL", GatewayName].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(64, "\n                ");
                    builder.OpenElement(65, "p");
                    builder.AddContent(66, L["Please enter a valid URL."].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;
                case TestState.FailedInvalidGateway:
                    builder.OpenElement(67, "div");
                    builder.AddAttribute(68, "class", "alert alert-danger");
                    builder.AddAttribute(69, "role", "alert");
                    builder.OpenElement(70, "h4");
                    builder.AddAttribute(71, "class", "alert-heading");
                    builder.AddContent(72, L["Not a Valid {0}", GatewayName].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(73, "\n                ");
                    builder.OpenElement(74, "p");
                    builder.AddContent(75, L["Please enter a valid URL to a {0} instance.", GatewayName].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;
                case TestState.FailedDueToCommunication:
                    // The failure components receive the tested URI from Model and the captured
                    // error or exception text.
                    builder.OpenComponent<FailedDueToCommunication>(76);
                    builder.AddComponentParameter(77, "Uri", Model.GatewayUrl);
                    builder.AddComponentParameter(78, "ServiceName", "Gateway");
                    builder.AddComponentParameter(79, "Details", StateDetails);
                    builder.CloseComponent();
                    break;
                case TestState.FailedDueToUnknownReason:
                    builder.OpenComponent<FailedDueToUnknownReason>(80);
                    builder.AddComponentParameter(81, "Uri", Model.GatewayUrl);
                    builder.AddComponentParameter(82, "ServiceName", "Gateway");
                    builder.AddComponentParameter(83, "Details", StateDetails);
                    builder.CloseComponent();
                    break;
                case TestState.FailedDueToInvalidHost:
                    builder.OpenComponent<FailedDueToInvalidHost>(84);
                    builder.AddComponentParameter(85, "Uri", Model.GatewayUrl);
                    builder.AddComponentParameter(86, "Details", StateDetails);
                    builder.CloseComponent();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(87, "\n");

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "d-flex flex-row feature-section");
            builder.OpenElement(90, "button");
            builder.AddAttribute(91, "class", "btn btn-primary btn-wide mr-auto");
            builder.AddAttribute<MouseEventArgs>(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackAsync));
            builder.AddContent(93, G["Back"].Value);
            builder.CloseElement();
            // Only one of Next or Skip is rendered, so Skip is the way forward whenever CanNext is
            // false.
            if (CanNext)
            {
                builder.OpenElement(94, "button");
                builder.AddAttribute(95, "class", "btn btn-primary btn-wide");
                builder.AddAttribute<MouseEventArgs>(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextAsync));
                builder.AddContent(97, G["Next"].Value);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(98, "button");
                builder.AddAttribute(99, "class", "btn btn-warning btn-wide");
                builder.AddAttribute<MouseEventArgs>(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SkipAsync));
                builder.AddContent(101, L["Skip"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <inheritdoc />
        protected override void OnInitialized()
        {
            // Model may be null here. The URL then stays null and the broker flag falls back to
            // false.
            base.OnInitialized();

            OriginalUrl = Model?.GatewayUrl;
            GatewayUrl = OriginalUrl?.ToString();
            AllowBrokerRegistration = Model?.AllowBrokerRegistration ?? false;

            // A missing URL is replaced by a default so the input is never blank. Because
            // OriginalUrl is null in that case, Next still requires a successful test.
            if (string.IsNullOrEmpty(GatewayUrl))
            {
                GatewayUrl = "https://server.example.org/TALMEVIO.Gateway";
            }
        }

        private async Task TestAsync()
        {
            // Clears the previous result and calls StateHasChanged so the spinner and empty panel
            // render before the awaited lookup. The final state renders when the handler
            // completes, because event callbacks trigger a re-render after their task finishes.
            IsTesting = true;
            State = TestState.NotTested;
            StateDetails = null;
            StateHasChanged();

            Uri uri;
            // Only absolute URIs pass this check. On failure the method returns before touching
            // Model, and it clears IsTesting itself.
            if (!Uri.TryCreate(GatewayUrl, UriKind.Absolute, out uri))
            {
                IsTesting = false;
                State = TestState.FailedInvalidUrl;
                return;
            }

            // Model gets the new URI before the lookup, so Model holds it whatever the outcome.
            // The result panels read it from there.
            Model.GatewayUrl = uri;

            try
            {
                // Issuer-name and endpoint validation are turned off, so a discovery document
                // whose issuer or endpoints differ from the entered URL is still accepted. Only
                // its content is checked below.
                var response = await GatewayDiscoveryCache.GetDiscoveryAsync(uri.ToString(),
                    new DiscoveryPolicy
                    {
                        ValidateIssuerName = false,
                        ValidateEndpoints = false,
                    });

                // A failed discovery is first checked against DNS. If the host does not resolve,
                // CheckForInvalidHost has already set FailedDueToInvalidHost; otherwise the state
                // becomes an unknown failure carrying the response error.
                if (response.IsError)
                {
                    if (!CheckForInvalidHost(uri.Host))
                    {
                        State = TestState.FailedDueToUnknownReason;
                        StateDetails = response.Error;
                    }
                }
                else if (response.Json?.TryGetProperty("api", out var api) == true)
                {
                    // Success requires an "api" object in the discovery JSON whose
                    // "ppm_client_registration" value is a non-blank string. For example, an "api"
                    // object without that entry, or with the value "   ", yields
                    // FailedInvalidGateway.
                    var registrationSupported = api.TryGetString("ppm_client_registration");
                    State = string.IsNullOrWhiteSpace(registrationSupported) ? TestState.FailedInvalidGateway : TestState.Successful;
                }
                else
                {
                    // Reached when the response has no JSON or the JSON has no "api" property.
                    State = TestState.FailedInvalidGateway;
                }
            }
            catch (Exception ex)
            {
                // A thrown exception follows the same DNS-first path as an error response, but
                // StateDetails holds the full exception text.
                if (!CheckForInvalidHost(uri.Host))
                {
                    State = TestState.FailedDueToUnknownReason;
                    StateDetails = ex.ToString();
                }
            }

            // Reached on every path except the invalid-URL return, which clears the flag itself.
            IsTesting = false;
        }

        /// <summary>
        /// Returns true and sets the invalid-host state when resolution throws for any reason. It
        /// returns false and leaves State untouched when the host resolves, so the caller sets its
        /// own failure. Dns.GetHostEntry runs synchronously inside the async handler.
        /// </summary>
        private bool CheckForInvalidHost(string host)
        {
            try
            {
                var hostEntry = Dns.GetHostEntry(host);
                return false;
            }
            catch (Exception ex)
            {
                State = TestState.FailedDueToInvalidHost;
                StateDetails = ex.ToString();
                return true;
            }
        }

        private async Task NextAsync()
        {
            // Re-parses the text box rather than relying on the last test, because Next is also
            // offered for an unchanged, untested URL. On a parse failure it shows the invalid-URL
            // panel and does not advance.
            if (Uri.TryCreate(GatewayUrl, UriKind.Absolute, out var uri))
            {
                Model.GatewayUrl = uri;
                Model.AllowBrokerRegistration = AllowBrokerRegistration;

                await OnNext.InvokeAsync(this);
            }
            else
            {
                State = TestState.FailedInvalidUrl;
            }
        }
        /// <summary>
        /// Advances without copying the text box or the broker flag into Model. A URL stored there
        /// by an earlier test stays in Model.
        /// </summary>
        private async Task SkipAsync()
        {
            await OnNext.InvokeAsync(this);
        }

        /// <summary>
        /// Leaves Model as it is; any URL stored by an earlier test remains.
        /// </summary>
        private async Task BackAsync()
        {
            await OnBack.InvokeAsync(this);
        }

        /// <summary>
        /// Each value has its own branch in the results switch in BuildRenderTree.
        /// </summary>
        private enum TestState
        {
            NotTested = 0,
            Successful = 1,
            FailedDueToCommunication = 2,
            FailedDueToUnknownReason = 3,
            FailedInvalidUrl = 4,
            FailedDueToInvalidHost = 5,
            FailedInvalidGateway = 6,
        }
    }
}
