/*
 * Binds a set of checkboxes to the flags value Model.Login.ActionRequiringRemoteAuth, which
 * records the actions that require remote authentication. Each time parameters are set,
 * OnParametersSet rebuilds two lists of AuthAction rows that read that value live through the
 * shared LoginConfiguration. A row's checkbox change goes through OnChange to ActionChanged, which
 * sets or clears the row's bits and re-renders so every row's checked and disabled state is read
 * again. AllChanged overwrites the whole value at once.
 */
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class AdvancedAuthenticationConfig
    {
        /// <summary>
        /// Never left null after OnParametersSet, which substitutes a fresh ConfigModel so the row
        /// builders below can read Model.Login.
        /// </summary>
        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

        /// <summary>
        /// Rebuilt on every OnParametersSet call, so the rows always point at the current Model's
        /// login settings.
        /// </summary>
        private IReadOnlyList<AuthAction> _leftActions;
        private IReadOnlyList<AuthAction> _rightActions;

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // The null check comes before the lists are built because each row reads Model.Login.
            if (Model is null) Model = new ConfigModel();

            // Left column: UI, ServerX and IPP actions. Indent 1 marks the two IPP rows that sit
            // under All IPP Requests, and each row's DisablingAction is the action of the row
            // above it in that hierarchy.
            _leftActions = new List<AuthAction>()
            {
                new AuthAction()
                {
                    // The row holds the LoginConfiguration object itself, so IsChecked and
                    // IsDisabled reflect edits made through any other row.
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.DashboardAccess,
                    DisablingAction = ActionRequiringRemoteAuth.Any,
                    Text = L["Access Manager UI"],
                    Description = L["Require authentication any time the Personal Print Manager UI is accessed and the user has not previously been authenticated."],
                    Indent = 0
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.ServerXQuery,
                    DisablingAction = ActionRequiringRemoteAuth.Any,
                    Text = L["ServerX Requests"],
                    Description = L["Require authentication for requests against ServerX, including retrieval of printer and location information."],
                    Indent = 0
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.AnyVpsxIpp,
                    DisablingAction = ActionRequiringRemoteAuth.Any,
                    Text = L["All IPP Requests"],
                    Description = L["Require authentication for all IPP requests against the print server."],
                    Indent = 0
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.VpsxIppQuery,
                    DisablingAction = ActionRequiringRemoteAuth.AnyVpsxIpp,
                    Text = L["IPP Queries"],
                    Description = L["Require authentication for IPP query operations against the print server, such as job list and printer status."],
                    Indent = 1
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.VpsxIppAction,
                    DisablingAction = ActionRequiringRemoteAuth.AnyVpsxIpp,
                    Text = L["IPP Actions"],
                    Description = L["Require authentication for IPP actions that impact the system, such as job cancellation."],
                    Indent = 1
                }
            };

            // Right column: print actions nested up to two levels. Secure and standard queue rows
            // depend on All Print to Server, which, like Direct Print, depends on All Print Jobs.
            _rightActions = new List<AuthAction>()
            {
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.AnyPrint,
                    DisablingAction = ActionRequiringRemoteAuth.Any,
                    Text = L["All Print Jobs"],
                    Description = L["Require authentication for all print jobs."],
                    Indent = 0
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.AnyPrintToServer,
                    DisablingAction = ActionRequiringRemoteAuth.AnyPrint,
                    Text = L["All Print to Server"],
                    Description = L["Require authentication for all print jobs destined for a print server."],
                    Indent = 1
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.PrintToPersonalQ,
                    DisablingAction = ActionRequiringRemoteAuth.AnyPrintToServer,
                    Text = L["Print to Secure Print Queues"],
                    Description = L["Require authentication for print jobs destined for a Secure Print Queue."],
                    Indent = 2
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.PrintToServer,
                    DisablingAction = ActionRequiringRemoteAuth.AnyPrintToServer,
                    Text = L["Print to Standard Print Queues"],
                    Description = L["Require authentication for print jobs destined for a standard print server queue."],
                    Indent = 2
                },
                new AuthAction()
                {
                    Config = Model.Login,
                    OnChangeCallback = ActionChanged,
                    Action = ActionRequiringRemoteAuth.DirectPrint,
                    DisablingAction = ActionRequiringRemoteAuth.AnyPrint,
                    Text = G["Direct Print"],
                    Description = L["Require authentication for print jobs sent directly to a printer."],
                    Indent = 1
                }
            };
        }

        /// <summary>
        /// One checkbox row: display text, nesting depth, the flag bits it controls and the bits
        /// whose presence greys it out.
        /// </summary>
        private class AuthAction
        {
            public LoginConfiguration Config { get; set; }
            public string Text { get; set; }
            public string Description { get; set; }
            public int Indent { get; set; }
            public ActionRequiringRemoteAuth Action { get; set; }
            public ActionRequiringRemoteAuth DisablingAction { get; set; }

            /// <summary>
            /// Requires every bit of Action, not just one, so a row whose Action combines several
            /// bits shows as checked only when all of them are stored.
            /// </summary>
            public bool IsChecked => (Config.ActionRequiringRemoteAuth & Action) == Action;
            /// <summary>
            /// Uses the same all-bits test. For example, IPP Queries is disabled only once every
            /// bit of AnyVpsxIpp is present in the stored value.
            /// </summary>
            public bool IsDisabled => (Config.ActionRequiringRemoteAuth & DisablingAction) == DisablingAction;

            /// <summary>
            /// Wired to the component's ActionChanged, so the row itself never changes the
            /// configuration.
            /// </summary>
            public Action<AuthAction, bool> OnChangeCallback { get; set; }

            public void OnChange(ChangeEventArgs e)
            {
                // A null event value counts as unchecked. Convert.ToBoolean accepts a bool or the
                // strings "True" and "False" in any case, and throws FormatException on any other
                // string.
                OnChangeCallback?.Invoke(this, Convert.ToBoolean(e.Value ?? false));
            }
        }

        /// <summary>
        /// Master switch. Checking it stores exactly Any and discards the individual choices.
        /// </summary>
        private void AllChanged(ChangeEventArgs e)
        {
            // Unchecking does not clear the value. It replaces it with the seven individual
            // actions listed here, so those actions keep requiring authentication until their own
            // boxes are cleared.
            if (Convert.ToBoolean(e.Value ?? false)) Model.Login.ActionRequiringRemoteAuth = ActionRequiringRemoteAuth.Any;
            else Model.Login.ActionRequiringRemoteAuth = ActionRequiringRemoteAuth.PrintToPersonalQ
                                                    | ActionRequiringRemoteAuth.PrintToServer
                                                    | ActionRequiringRemoteAuth.DirectPrint
                                                    | ActionRequiringRemoteAuth.ServerXQuery
                                                    | ActionRequiringRemoteAuth.VpsxIppQuery
                                                    | ActionRequiringRemoteAuth.VpsxIppAction
                                                    | ActionRequiringRemoteAuth.DashboardAccess;
        }

        private void ActionChanged(AuthAction action, bool value)
        {
            // The value is the checkbox's new state, as passed from AuthAction.OnChange.
            if (value)
            {
                // ORs in every bit of the row's Action, so checking a row whose Action combines
                // several bits sets all of them at once.
                Model.Login.ActionRequiringRemoteAuth |= action.Action;
            }
            else
            {
                // Clears every bit of the row's Action and leaves other bits untouched.
                Model.Login.ActionRequiringRemoteAuth &= ~action.Action;
            }

            // Re-renders so other rows whose IsChecked or IsDisabled depend on the changed bits
            // update immediately.
            StateHasChanged();
        }
    }
}
