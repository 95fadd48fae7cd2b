/*
 * Runs a modal dialog in which the user signs in to an app integration and watches its progress.
 * BuildRenderTree wraps a header and a body fragment in a ConfirmationModalDialog, and the body
 * switches on _authenticationState. Clicking the sign-in icon runs RegisterAsync and then
 * HandleAzureRegistrationAsync. That method gives AuthProcessor a context whose OnProgressChanged
 * callback is UpdateProgressAsync, so each reported stage sets the state, the progress bar and the
 * dialog buttons. The Cancel button cancels _cts, and the Close button is passed on to the parent.
 * SetAppIntegrationUserSettings must be called only after the dialog has rendered, because
 * ResetState dereferences _dialog without a null check.
 */
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations
{
    /// <summary>
    /// Represents a dialog for registering application integrations within a Blazor component.
    /// </summary>
    public class AppRegistrationDialog : ComponentBase
    {
        /// <summary>
        /// Represents the possible authentication states during the registration process.
        /// </summary>
        private enum AuthenticationState
        {
            /// <summary>
            /// This is the default value (0), so a new component starts on the sign-in view.
            /// </summary>
            NotAuthenticated,
            Authenticating,
            Authenticated,
            AuthenticationFailed
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IStringLocalizer<Localization> L { get; set; }

        [Inject]
        private ILoginIdProvider _loginIdProvider { get; set; }

        [Inject]
        private IAppIntegrationsSource _appIntegrationSource { get; set; }

        [Inject]
        private AppIntegrationAuthProcessor AuthProcessor { get; set; }

        /// <summary>
        /// Captured only when the body renders a state other than NotAuthenticated, so it is null
        /// until the first sign-in attempt renders.
        /// </summary>
        private ProgressBarComponent _progressBar;
        private ConfirmationModalDialog _dialog;

        /// <summary>
        /// These three option sets are swapped in through _dialog.SetOptions as the flow moves on:
        /// Cancel while authenticating, a disabled Cancel once registration starts, and Close when
        /// finished.
        /// </summary>
        private List<ConfirmationDialogOption> _dialogOptionsCancel =
        [
            new()
            {
                ButtonType = ConfirmationButtonType.Cancel
            }
        ];
        private List<ConfirmationDialogOption> _dialogOptionsCancelDisabled =
        [
            new()
            {
                ButtonType = ConfirmationButtonType.Cancel,
                Disabled = true
            }
        ];

        private List<ConfirmationDialogOption> _dialogOptionsClose =
        [
            new()
            {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Close"
            }
        ];

        /// <summary>
        /// The unique identifier for the modal dialog component used in the registration process.
        /// </summary>
        public string DialogId { get; } = "app-registration-dialog";

        /// <summary>
        /// User settings related to the app registration process.
        /// </summary>
        [Parameter]
        public AppIntegrationUserSettings Settings { get; set; }

        /// <summary>
        /// Invoked only when the Ok (Close) option is chosen; Cancel is handled inside this
        /// component.
        /// </summary>
        [Parameter]
        public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

        /// <summary>
        /// Rebuilt on each attempt; it carries the cancellation token and the progress callback
        /// into AuthProcessor.
        /// </summary>
        private AppIntegrationAuthContext _appIntegrationAuthContext { get; set; }
        /// <summary>
        /// A new source is created per attempt, and the dialog's Cancel option signals it.
        /// </summary>
        private CancellationTokenSource _cts { get; set; }

        /// <summary>
        /// At render time this is looked up through L a second time, so it is used as a localizer
        /// key as well as display text.
        /// </summary>
        private string _progressMessage { get; set; } = string.Empty;

        private AuthenticationState _authenticationState { get; set; }

        /// <summary>
        /// The parent frame uses sequence numbers 0–6, 10 and 34, and the fragments use 7–9 and
        /// 11–33. Each frame keeps its own constant number so Blazor's diff can match frames, so
        /// new markup needs numbers that are not yet used.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConfirmationModalDialog>(0);
            builder.AddComponentParameter(1, "DialogId", DialogId);
            builder.AddComponentParameter(2, "DialogSize", DialogSize.Medium);
            builder.AddComponentParameter(3, "Static", true);
            builder.AddComponentParameter(4, "Options", _dialogOptionsClose);
            builder.AddComponentParameter(5, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenInternalAsync));
            builder.AddAttribute(6, "HeaderContent", new RenderFragment(BuildHeaderContent));
            builder.AddAttribute(10, "BodyContent", new RenderFragment(BuildBodyContent));
            // Sets _dialog after the first render. Before that, any method that calls
            // _dialog.SetOptions would throw.
            builder.AddComponentReferenceCapture(34, value => _dialog = (ConfirmationModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildHeaderContent(RenderTreeBuilder builder)
        {
            // With no app selected, the header is left empty rather than formatting a null name.
            if (Settings?.App == null)
            {
                return;
            }

            builder.OpenElement(7, "h1");
            builder.AddAttribute(8, "class", "modal-title");
            builder.AddContent(9, string.Format(L["Register with {0}"].Value, Settings.App.AppName));
            builder.CloseElement();
        }

        private void BuildBodyContent(RenderTreeBuilder builder)
        {
            if (Settings?.App == null)
            {
                return;
            }

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex flex-column h-100 my-auto justify-content-center align-items-center");

            // Before any attempt, the body shows only a sign-in control or an "unsupported" alert.
            // The progress bar is not rendered yet.
            if (_authenticationState == AuthenticationState.NotAuthenticated)
            {
                // Only Azure has a sign-in path. RegisterAsync ignores every other type.
                if (Settings.App.AppType == AppIntegrationType.Azure)
                {
                    builder.OpenElement(13, "i");
                    builder.AddAttribute(14, "class", "login-provider-microsoft clickable m-2");
                    builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RegisterAsync));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "area-footer my-auto w-100");
                    builder.OpenElement(18, "div");
                    builder.AddAttribute(19, "class", "alert alert-danger d-flex flex-column align-items-center");
                    builder.AddAttribute(20, "role", "alert");
                    builder.OpenElement(21, "div");
                    builder.OpenElement(22, "span");
                    builder.AddContent(23, L["Unsupported app integration"].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                // Every other state shows a message line above the progress bar.
                builder.OpenElement(24, "span");
                builder.AddAttribute(25, "class", "m-2");
                if (_authenticationState == AuthenticationState.Authenticated)
                {
                    builder.AddContent(26, string.Format(L["Authenticated to {0}"].Value, Settings.App.AppName));
                }
                else if (_authenticationState == AuthenticationState.AuthenticationFailed)
                {
                    // The failure text is a fixed localized prefix followed by the latest progress
                    // message.
                    builder.AddContent(27, $"{L["Authentication failed."]}: ");
                    builder.AddContent(28, L[_progressMessage].Value);
                }
                else
                {
                    builder.AddContent(29, L[_progressMessage].Value);
                }
                builder.CloseElement();

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "d-flex m-2 w-100");
                builder.OpenComponent<ProgressBarComponent>(32);
                // This is the only place _progressBar is assigned.
                builder.AddComponentReferenceCapture(33, value => _progressBar = (ProgressBarComponent)value);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Sets the set of app integration user settings to be used by the component.
        /// </summary>
        /// <param name="settings">The set of app integration user settings to be applied.</param>
        public void SetAppIntegrationUserSettings(AppIntegrationUserSettings settings)
        {
            Settings = settings;

            // Returns the dialog to the sign-in view for the newly supplied app.
            ResetState();
        }

        /// <summary>
        /// _progressBar is null-checked because it may never have rendered. _dialog is not
        /// null-checked and must already be captured.
        /// </summary>
        private void ResetState()
        {
            _authenticationState = AuthenticationState.NotAuthenticated;
            _progressMessage = string.Empty;
            _progressBar?.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Success);
            _progressBar?.SetProgressPercentage(0);
            _dialog.SetOptions(_dialogOptionsClose);
        }

        /// <summary>
        /// Cancel only signals the running attempt and does not close anything. When no attempt has
        /// started, _cts is null and nothing happens. Options other than Cancel and Ok are ignored.
        /// </summary>
        private async Task OnOptionChosenInternalAsync(ConfirmationDialogEventArgs e)
        {
            if (e.Option == ConfirmationButtonType.Cancel)
            {
                _cts?.Cancel();
            }
            else if (e.Option == ConfirmationButtonType.Ok)
            {
                await OnOptionChosenAsync.InvokeAsync(e);
            }
        }

        private async Task RegisterAsync()
        {
            var integrationType = Settings.App.AppType;
            // Only Azure has a handler; any other integration type returns without changing state.
            switch (integrationType)
            {
                case AppIntegrationType.Azure:
                    await HandleAzureRegistrationAsync();
                    break;
            }
        }

        private async Task HandleAzureRegistrationAsync()
        {
            _authenticationState = AuthenticationState.Authenticating;

            // The await yields, so Blazor can render the Authenticating branch. That render
            // creates _progressBar before UpdateProgressAsync dereferences it.
            await Task.Delay(1);

            await UpdateProgressAsync(AuthenticationProgress.StartAuthentication);

            try
            {
                _cts = new CancellationTokenSource();
                _appIntegrationAuthContext = new AppIntegrationAuthContext
                {
                    Integration = Settings?.App,
                    CancellationToken = _cts.Token,
                    OnProgressChanged = UpdateProgressAsync
                };

                // If the result is not an AppIntegrationUserSettings, for example null, the method
                // returns early. The state stays whatever the progress callbacks set, and the
                // finally block still runs.
                if (await AuthProcessor.AuthenticateAsync(_appIntegrationAuthContext) is not AppIntegrationUserSettings settings)
                {
                    return;
                }

                // The new settings are stored both on the dialog's Data and on this component.
                _dialog.Data = Settings = settings;

                await UpdateProgressAsync(AuthenticationProgress.AuthenticationComplete);
            }
            catch (Exception)
            {
                await UpdateProgressAsync(AuthenticationProgress.AuthenticationFailed);
            }
            finally
            {
                // Runs on success, on an early return and on an exception, so the dialog always
                // ends with a full, static bar and the Close button.
                ProgressFinished();
            }
        }

        private void SetProgressMessage(string message)
        {
            _progressMessage = message;
            // Requests a re-render so the new message appears straight away, before the switch
            // below runs.
            StateHasChanged();
        }

        /// <summary>
        /// InvokeAsync dispatches onto the renderer's context, so AuthProcessor can report progress
        /// from its own continuation. An explicit message replaces the default text from
        /// progress.GetMessage(L).
        /// </summary>
        private async Task UpdateProgressAsync(AuthenticationProgress progress, string? message = null)
        {
            await InvokeAsync(async () =>
            {
                SetProgressMessage(message == null ? progress.GetMessage(L) : message);

                // Percentages rise through the stages: discovery 10, browser 20, auth code 60,
                // response 75, registration 80 and complete 100. Failures keep the current
                // percentage and switch the bar to Error.
                switch (progress)
                {
                    case AuthenticationProgress.StartAuthentication:
                        _authenticationState = AuthenticationState.Authenticating;
                        _progressBar.SetProgressPercentage(0);
                        _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Success);
                        _dialog.SetOptions(_dialogOptionsCancel);
                        break;
                    case AuthenticationProgress.RetrievingDiscoveryData:
                        _progressBar.SetProgressPercentage(10);
                        break;
                    case AuthenticationProgress.BrowserLaunched:
                        _progressBar.SetProgressPercentage(20);
                        break;
                    case AuthenticationProgress.RedeemingAuthCode:
                        // The JS function raiseWindow is awaited before the bar moves to 60.
                        await JSRuntime.InvokeAsync<bool>("raiseWindow");
                        _progressBar.SetProgressPercentage(60);
                        break;
                    case AuthenticationProgress.ProcessingResponse:
                        _progressBar.SetProgressPercentage(75);
                        break;
                    case AuthenticationProgress.LoginError:
                        _authenticationState = AuthenticationState.AuthenticationFailed;
                        _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Error);
                        break;
                    case AuthenticationProgress.RegisterAppIntegration:
                        _progressBar.SetProgressPercentage(80);
                        // Once registration starts, Cancel stays visible but disabled.
                        _dialog.SetOptions(_dialogOptionsCancelDisabled);
                        break;
                    case AuthenticationProgress.RegistrationFailed:
                        _authenticationState = AuthenticationState.AuthenticationFailed;
                        _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Error);
                        break;
                    case AuthenticationProgress.AuthenticationFailed:
                        _authenticationState = AuthenticationState.AuthenticationFailed;
                        _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Error);
                        break;
                    case AuthenticationProgress.AuthenticationCanceled:
                        // A canceled attempt goes back to the sign-in view. The finally block in
                        // HandleAzureRegistrationAsync then still sets the bar to 100% and shows
                        // Close.
                        ResetState();
                        break;
                    case AuthenticationProgress.AuthenticationComplete:
                        _authenticationState = AuthenticationState.Authenticated;
                        _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Success);
                        _progressBar.SetProgressPercentage(100);
                        break;
                    default:
                        break;
                }

                StateHasChanged();
            });
        }

        /// <summary>
        /// Sets the bar to 100% even after a failure; the Error status that was set earlier stays
        /// in place.
        /// </summary>
        private void ProgressFinished()
        {
            _progressBar.SetProgressPercentage(100);
            _progressBar.SetIsAnimated(false);
            _dialog.SetOptions(_dialogOptionsClose);
        }
    }
}
