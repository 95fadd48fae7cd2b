/*
 * Code-behind for a Blazor component that lets the user choose the authentication method stored on
 * a shared ConfigModel. On initialization it fills in a missing model or login section and
 * defaults an unset method to Gateway. Selections write straight into Model.Login, tell the parent
 * through AuthorityChanged, and OnNext passes control onward.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class AuthorityConfig
    {
        [Parameter]
        public ConfigModel Model { get; set; }

        [Parameter]
        public EventCallback AuthorityChanged { get; set; }

        [Parameter]
        public EventCallback OnNext { get; set; }

        private bool IsHp => Model.IsHPAdvance;

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

        /// <summary>
        /// The localized label key depends on IsHPAdvance.
        /// </summary>
        private string GatewayName => Model.IsHPAdvance ? L["Gateway"] : L["TALMEVIO/Gateway"];

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Creating the model and its Login section here keeps the later reads of Model.Login
            // from hitting null.
            if (Model == null)
            {
                Model = new ConfigModel();
            }

            if (Model.Login == null)
            {
                Model.Login = new TALMEVIO.PersonalPrint.Service.Configuration.Auth.LoginConfiguration();
            }

            // None counts as unset, so it becomes Gateway, and that change also raises
            // AuthorityChanged.
            if (Model.Login.AuthenticationMethod == AuthenticationMethod.None)
            {
                AuthoritySelected(AuthenticationMethod.Gateway);
            }
        }

        private void AuthoritySelected(AuthenticationMethod auth)
        {
            // Picking the method that is already active changes nothing and notifies no one.
            if (Model.Login.AuthenticationMethod != auth)
            {
                Model.Login.AuthenticationMethod = auth;
                // The callback is not awaited, so this method returns before the parent finishes
                // handling it.
                _ = AuthorityChanged.InvokeAsync(this);
            }
        }

        private async Task NextAsync()
        {
            await OnNext.InvokeAsync(this);
        }

        private bool IsChecked(AuthenticationMethod auth)
        {
            return auth == Model.Login.AuthenticationMethod;
        }
    }
}
