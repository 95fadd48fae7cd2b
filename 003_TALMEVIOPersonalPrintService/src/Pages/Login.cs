using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages
{
    /// <summary>
    /// The login window the user interface service launches when a login id needs a remote sign-in.
    /// The waiting side is notified under "/login" with the signed-in principal, or with null when
    /// the window is canceled or closed.
    /// </summary>
    [Route("/login")]
    [Layout(typeof(AnonymousLayout))]
    public class Login : ComponentBase, IDisposable
    {
        [Inject]
        private ILogger<Login> Logger { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Inject]
        private IUIWaitNotifier UIWaitNotifier { get; set; } = null!;

        [Inject]
        private PersistentAuthenticationStateProvider PersistentAuthenticationStateProvider { get; set; } = null!;

        /// <summary>
        /// Must equal the URI the waiting side registered, compared case-sensitively.
        /// </summary>
        private const string Uri = "/login";

        /// <summary>
        /// Set after the notification so that Dispose never sends a second "close" event.
        /// </summary>
        private bool _notified = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LoginForm>(0);
            builder.AddComponentParameter(1, "ShowWindowControls", true);
            builder.AddComponentParameter(2, "AllowCancel", true);
            builder.AddComponentParameter(3, "OnAuthenticationSuccess", EventCallback.Factory.Create<AuthenticationTicket>(this, AuthenticationSucceededAsync));
            builder.AddComponentParameter(4, "OnCancel", EventCallback.Factory.Create(this, CancelAsync));
            builder.CloseComponent();
        }

        /// <summary>
        /// The ticket is stored before notifying, so the waiting side already finds the new sign-in.
        /// </summary>
        private async Task AuthenticationSucceededAsync(AuthenticationTicket ticket)
        {
            Logger.LogDebug("Login completed by user");
            await PersistentAuthenticationStateProvider.SetAuthenticationTicketAsync(ticket);

            _ = UIWaitNotifier.NotifyEvent(Uri, ticket.Principal, "close");
            _notified = true;

            await JSRuntime.InvokeAsync<string>("close");
        }

        private async Task CancelAsync()
        {
            Logger.LogDebug("Login canceled by user");
            _ = UIWaitNotifier.NotifyEvent(Uri, null, "close");
            _notified = true;

            await JSRuntime.InvokeAsync<string>("close");
        }

        /// <summary>
        /// A window closed without a button counts as a cancel, so the waiting caller still gets a
        /// "close" event.
        /// </summary>
        public void Dispose()
        {
            if (_notified)
            {
                return;
            }

            Logger.LogDebug("Login closed by user");
            _ = UIWaitNotifier.NotifyEvent(Uri, null, "close");
            _notified = true;
        }
    }
}
