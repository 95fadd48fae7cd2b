#nullable disable

using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class DirectorConfig : ComponentBase
    {
        /// <summary>
        /// Must be non-null wherever it is dereferenced below; TestAsync and NextAsync write the
        /// parsed URL and login settings back into it.
        /// </summary>
        [Parameter] public ConfigModel Model { get; set; }
        /// <summary>
        /// OnInitialized overwrites this from Model, so a value passed by the parent is not kept.
        /// Afterwards it holds the raw text of the input box, which may not parse.
        /// </summary>
        [Parameter] public string DirectorUrl { get; set; }
        [Inject] private IDirectorUriTester DirectorUriTester { get; set; }
        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }
        [Inject] private IStringLocalizer<Localization> G { get; set; }

        [Parameter] public EventCallback OnNext { get; set; }
        [Parameter] public EventCallback OnBack { get; set; }

        private bool IsTesting { get; set; }
        private TestState State { get; set; }
        private string StateDetails { get; set; }
        /// <summary>
        /// Next appears when the box still holds the saved URL or the last test succeeded.
        /// Otherwise the same slot shows Skip.
        /// </summary>
        private bool CanNext => IsUrlUnchanged || State == TestState.Successful;

        private Uri OriginalUrl { get; set; }

        private bool IsUrlUnchanged => OriginalUrl is not null && OriginalUrl.ToString().Equals(DirectorUrl);

        private enum TestState
        {
            /// <summary>
            /// This is the default, and no render case matches it, so no result panel is shown.
            /// </summary>
            NotTested,
            Successful,
            FailedDueToCertificate,
            FailedDueToCommunication,
            FailedDueToUnknownReason,
            FailedInvalidUrl,
            FailedDueToInvalidHost,
        }

        /// <summary>
        /// Sequence numbers are literal constants, unique within this method, so consecutive
        /// renders can be diffed. Give new nodes unused literals and never compute them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row feature-header");
            builder.OpenElement(2, "h1");
            builder.AddContent(3, L["Configure Personal Print Director"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column feature-section overflow-auto");

            builder.OpenElement(7, "p");
            builder.AddContent(8, "If you wish to use MFPsecure and the Personal Print Director to allow users to manage roaming user profile settings, enter the Personal Print Director URL below. Otherwise, you can ");
            builder.OpenElement(9, "a");
            builder.AddAttribute(10, "href", "#");
            // preventDefault below stops the "#" link from navigating. Skipping saves nothing.
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SkipAsync));
            builder.AddEventPreventDefaultAttribute(12, "onclick", true);
            builder.AddContent(13, "skip this step");
            builder.CloseElement();
            builder.AddContent(14, ".");
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n");

            builder.OpenElement(16, "p");
            builder.OpenElement(17, "b");
            builder.AddContent(18, G["NOTE:"].Value);
            builder.CloseElement();
            builder.AddContent(19, " ");
            builder.AddContent(20, L["Just as with ServerX, it is recommended to use HTTPS for this URL along with an appropriate certificate."].Value);
            builder.CloseElement();
            builder.AddMarkupContent(21, "\n");

            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "url");
            builder.AddAttribute(24, "name", "url");
            builder.AddAttribute(25, "class", "form-control w-100 px-1");
            builder.AddAttribute(26, "aria-required", "true");
            // Binding runs on change, not on each keystroke. So DirectorUrl, and with it CanNext,
            // updates only when the browser commits the field.
            builder.AddAttribute(27, "value", BindConverter.FormatValue(DirectorUrl));
            builder.AddAttribute(28, "onchange", EventCallback.Factory.CreateBinder(this, value => { DirectorUrl = value; }, DirectorUrl));
            // This tells the renderer that the change event writes "value" itself, so the bound
            // value is tracked as current.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(29, "\n");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex flex-row w-100 my-3");
            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "class", "btn btn-outline-primary btn-wide");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestAsync));
            // The button is disabled while a test runs, so a second click cannot start an
            // overlapping test.
            builder.AddAttribute(35, "disabled", IsTesting);
            if (IsTesting)
            {
                builder.AddMarkupContent(36, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\n            <span class=\"sr-only\"></span>");
                builder.AddContent(37, L["Testing"].Value);
            }
            else
            {
                builder.AddContent(38, L["Test"].Value);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n");

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "id", "director-test-results");
            builder.AddAttribute(42, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column");
            // Failure panels receive Model.DirectorUrl, which TestAsync sets to the parsed URL
            // before testing. FailedInvalidUrl uses none because the model is not updated in that
            // case.
            switch (State)
            {
                case TestState.Successful:
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "alert alert-success");
                    builder.AddAttribute(45, "role", "alert");
                    builder.OpenElement(46, "h4");
                    builder.AddAttribute(47, "class", "alert-heading");
                    builder.AddContent(48, L["Connection Successful"].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(49, "\n                ");
                    builder.OpenElement(50, "p");
                    builder.AddContent(51, L["Successfully connected to {0}!", Model.DirectorUrl.Host].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;
                case TestState.FailedInvalidUrl:
                    builder.OpenElement(52, "div");
                    builder.AddAttribute(53, "class", "alert alert-danger");
                    builder.AddAttribute(54, "role", "alert");
                    builder.OpenElement(55, "h4");
                    builder.AddAttribute(56, "class", "alert-heading");
                    builder.AddContent(57, L["Invalid Personal Print Director URL"].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(58, "\n                ");
                    builder.OpenElement(59, "p");
                    builder.AddContent(60, L["Please enter a valid URL."].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;
                case TestState.FailedDueToCertificate:
                    builder.OpenComponent<FailedDueToCertificate>(61);
                    builder.AddComponentParameter(62, nameof(FailedDueToCertificate.Uri), Model.DirectorUrl);
                    builder.AddComponentParameter(63, nameof(FailedDueToCertificate.ServiceName), "Personal Print Director");
                    builder.CloseComponent();
                    break;
                case TestState.FailedDueToCommunication:
                    builder.OpenComponent<FailedDueToCommunication>(64);
                    builder.AddComponentParameter(65, nameof(FailedDueToCommunication.Uri), Model.DirectorUrl);
                    builder.AddComponentParameter(66, nameof(FailedDueToCommunication.ServiceName), "Personal Print Director");
                    builder.AddComponentParameter(67, nameof(FailedDueToCommunication.Details), StateDetails);
                    builder.CloseComponent();
                    break;
                case TestState.FailedDueToUnknownReason:
                    builder.OpenComponent<FailedDueToUnknownReason>(68);
                    builder.AddComponentParameter(69, nameof(FailedDueToUnknownReason.Uri), Model.DirectorUrl);
                    builder.AddComponentParameter(70, nameof(FailedDueToUnknownReason.ServiceName), "Personal Print Director");
                    builder.AddComponentParameter(71, nameof(FailedDueToUnknownReason.Details), StateDetails);
                    builder.CloseComponent();
                    break;
                case TestState.FailedDueToInvalidHost:
                    builder.OpenComponent<FailedDueToInvalidHost>(72);
                    builder.AddComponentParameter(73, nameof(FailedDueToInvalidHost.Uri), Model.DirectorUrl);
                    builder.AddComponentParameter(74, nameof(FailedDueToInvalidHost.Details), StateDetails);
                    builder.CloseComponent();
                    break;
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(75, "\n");

            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "d-flex flex-row feature-section");
            builder.OpenElement(78, "button");
            builder.AddAttribute(79, "class", "btn btn-primary btn-wide mr-auto");
            builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackAsync));
            builder.AddContent(81, G["Back"].Value);
            builder.CloseElement();
            if (CanNext)
            {
                builder.OpenElement(82, "button");
                builder.AddAttribute(83, "class", "btn btn-primary btn-wide");
                builder.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextAsync));
                builder.AddContent(85, G["Next"].Value);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(86, "button");
                builder.AddAttribute(87, "class", "btn btn-warning btn-wide");
                builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SkipAsync));
                builder.AddContent(89, L["Skip"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // This is captured once and stays the reference for IsUrlUnchanged, even after tests
            // overwrite Model.DirectorUrl.
            OriginalUrl = Model?.DirectorUrl;
            DirectorUrl = OriginalUrl?.ToString();
            // An example address is prefilled when nothing is saved. OriginalUrl stays null, so
            // the example never counts as unchanged and needs a successful test before Next.
            if (string.IsNullOrEmpty(DirectorUrl))
            {
                DirectorUrl = "https://server.example.org/PersonalPrintDirector";
            }
        }

        /// <summary>
        /// Stores the parsed URL in Model even when the test then fails, and maps the outcome to
        /// one TestState. The event callback re-renders after the method returns.
        /// </summary>
        private async Task TestAsync()
        {
            IsTesting = true;
            State = TestState.NotTested;
            StateDetails = null;
            // Shows the spinner and clears the previous result before the awaited test starts.
            StateHasChanged();

            // Relative input such as "server/path" fails here.
            if (!Uri.TryCreate(DirectorUrl, UriKind.Absolute, out Uri directorUrl))
            {
                // The early return skips the reset at the end, so IsTesting is cleared here as
                // well.
                IsTesting = false;
                State = TestState.FailedInvalidUrl;
                return;
            }
            Model.DirectorUrl = directorUrl;

            try
            {
                await DirectorUriTester.TestDirectorUri(directorUrl);
                State = TestState.Successful;
            }
            catch (HttpRequestException ex) when (ex.InnerException is HttpRequestTlsValidationException)
            {
                // Only TLS validation failures land here. These filtered clauses must stay above
                // the general catch, which takes everything else, including HttpRequestException
                // with other causes.
                StateDetails = ex.ToString();
                State = TestState.FailedDueToCertificate;
            }
            catch (HttpRequestException ex) when (ex.InnerException is System.Net.Sockets.SocketException)
            {
                // A socket error can mean the name does not resolve. When the lookup throws,
                // CheckForInvalidHost has already set FailedDueToInvalidHost with its own details.
                if (!CheckForInvalidHost(directorUrl.Host))
                {
                    StateDetails = ex.ToString();
                    State = TestState.FailedDueToCommunication;
                }
            }
            catch (Exception ex)
            {
                // The same DNS check runs before falling back to an unknown error.
                if (!CheckForInvalidHost(directorUrl.Host))
                {
                    StateDetails = ex.ToString();
                    State = TestState.FailedDueToUnknownReason;
                }
            }

            IsTesting = false;
        }

        private async Task SkipAsync()
        {
            // Advances without touching Model, so DirectorUrl and Login keep what they held,
            // including a URL written by an earlier test.
            await OnNext.InvokeAsync(this);
        }

        /// <summary>
        /// Returns true, having already set State and StateDetails, when the lookup throws for any
        /// reason. Returns false when the host resolves.
        /// </summary>
        private bool CheckForInvalidHost(string host)
        {
            try
            {
                // The result is unused; only whether the call throws matters.
                System.Net.Dns.GetHostEntry(host);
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
            // The box is parsed again because it may have changed since the last test.
            if (Uri.TryCreate(DirectorUrl, UriKind.Absolute, out Uri directorUrl))
            {
                Model.DirectorUrl = directorUrl;
                // Creates login settings only when none exist, then selects Director
                // authentication.
                Model.Login ??= new LoginConfiguration();
                Model.Login.AuthenticationMethod = Configuration.AuthenticationMethod.Director;
                await OnNext.InvokeAsync(this);
            }
            else
            {
                // Stays on the page and shows the invalid-URL panel.
                State = TestState.FailedInvalidUrl;
            }
        }

        private async Task BackAsync()
        {
            await OnBack.InvokeAsync(this);
        }
    }
}
