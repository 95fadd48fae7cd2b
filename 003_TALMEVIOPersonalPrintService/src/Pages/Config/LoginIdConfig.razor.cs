/*
 * Lets the user pick one login ID format from three radio options (username only, domain and
 * username, or user principal name) and writes that choice into the shared ConfigModel.
 * OnInitialized builds the option list and picks the initial selection from the configured
 * LoginIdMethods. BuildRenderTree draws one radio per option. Each change goes through
 * UpdateLoginIdMethod, which rebuilds Model.Login.LoginIdMethods in place. The Back and Next
 * buttons only raise the parent's callbacks, so the parent decides which step follows and reads
 * the updated Model.
 */
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class LoginIdConfig : ComponentBase
    {
        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

        [Parameter]
        public ConfigModel Model { get; set; }

        [Parameter]
        public EventCallback OnNext { get; set; }

        [Parameter]
        public EventCallback OnBack { get; set; }

        /// <summary>
        /// Always one of the entries in Methods once OnInitialized has run, and it is the option
        /// whose CreateMethod result ends the rebuilt list.
        /// </summary>
        private LoginMethod SelectedMethod { get; set; }

        private IReadOnlyList<LoginMethod> Methods { get; set; }

        /// <summary>
        /// Configured types that have no radio option here but must survive a change of format;
        /// every other existing entry is dropped when the user picks an option.
        /// </summary>
        private readonly HashSet<LoginIdMethodType> SpecialMethodTypes = new HashSet<LoginIdMethodType>
        {
            LoginIdMethodType.File,
            LoginIdMethodType.MacDefaults,
            LoginIdMethodType.WindowsRegistry
        };

        /// <summary>
        /// Relies on OnInitialized having filled Methods, which Blazor guarantees runs before the
        /// first render. The layout is a header, explanatory text, the option list, and a bar with
        /// the Back and Next buttons.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row feature-header");
            builder.OpenElement(2, "h1");
            builder.AddContent(3, L["Configure Login ID"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n\n");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column feature-section overflow-auto");
            builder.OpenElement(7, "p");
            builder.AddContent(8, L["Select which format to use for login IDs."].Value);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n");
            builder.AddMarkupContent(10, "<p>If using MFPsecure, this should match the <span class=\"font-weight-bold\">Username attribute</span> in the MFPsecure Configuration.</p>\n");

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "config-login-id-method-list mx-4 d-flex flex-column flex-grow-1 flex-shrink-0");
            // Sequence numbers 13 to 31 repeat on every pass because they mark source positions
            // for Blazor's diff, not elements. With no key, rows are matched by position.
            foreach (var method in Methods)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "config-login-id-method mr-auto");
                builder.AddAttribute(15, "title", method.Tooltip);

                builder.OpenElement(16, "label");
                builder.AddAttribute(17, "class", "d-flex flex-row align-items-center selectable clickable px-2 py-1");
                builder.OpenElement(18, "input");
                builder.AddAttribute(19, "name", "login-id-method-" + method.Method.ToString());
                builder.AddAttribute(20, "type", "radio");
                builder.AddAttribute(21, "value", method.Method.ToString());
                // The checked state compares enum values rather than object references.
                builder.AddAttribute(22, "checked", method.Method == SelectedMethod?.Method);
                // Each foreach iteration has its own method variable, so every radio's handler
                // passes its own option. Because the callback's receiver is this component, it
                // re-renders afterwards and the checked states update.
                builder.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => UpdateLoginIdMethod(method)));
                builder.CloseElement();
                builder.AddMarkupContent(24, "\n                ");
                builder.OpenElement(25, "span");
                builder.AddAttribute(26, "class", "font-weight-bold ml-2");
                builder.AddContent(27, method.Description);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(28, "\n            ");
                builder.OpenElement(29, "p");
                builder.AddAttribute(30, "class", "ml-5 mb-2 font-weight-light");
                builder.AddContent(31, method.Example);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\n");

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "d-flex flex-row feature-section");
            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "class", "btn btn-primary btn-wide mr-auto");
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackAsync));
            builder.AddContent(38, G["Back"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n    ");
            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "class", "btn btn-primary btn-wide");
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextAsync));
            builder.AddContent(43, G["Next"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // A null parameter is replaced only within this component, so the parent does not see
            // the new object. Ensuring that Login exists lets UpdateLoginIdMethod dereference it
            // without a check.
            Model ??= new ConfigModel();
            Model.Login ??= new LoginConfiguration();
            
            Methods = new[]
            {
                new LoginMethod
                {
                    Method = LoginIdMethodType.Username,
                    Description = L["Username Only"],
                    Example = L["JOHNDOE"],
                    Tooltip = L["The plain username / sAMAccountName with no domain qualifier."]
                },
                new LoginMethod
                {
                    Method = LoginIdMethodType.WindowsDownLevelLogonName,
                    Description = L["Domain and Username"],
                    Example = L["EXAMPLE\\JOHNDOE"],
                    Tooltip = L["The username with the NETBIOS domain name qualifier in DOMAIN\\USER form."]
                },
                new LoginMethod
                {
                    Method = LoginIdMethodType.WindowsUserPrincipalName,
                    Description = L["User Principal Name"],
                    Example = L["john.doe@example.org"],
                    Tooltip = L["The Windows User Principal Name, which is often the same as the user's email address."]
                }
            };
            
            // The keys cannot collide because the three options use distinct types, so
            // ToDictionary cannot throw here.
            var values = Methods.ToDictionary(m => m.Method);
            IEnumerable<LoginIdMethod> configuredMethods = Model?.Login?.LoginIdMethods
                ?.Where(m => m != null);

            if (configuredMethods != null)
            {
                // The first configured entry matching a shown option wins. TalmevioLoginId and the
                // special types have no option, so they are skipped. Example: [TalmevioLoginId,
                // File, WindowsUserPrincipalName] selects "User Principal Name".
                foreach (var configuredMethod in configuredMethods)
                {
                    if (values.TryGetValue(configuredMethod.Method, out var method))
                    {
                        SelectedMethod = method;
                        return;
                    }
                }
            }
            
            // Reached when there is no list, an empty list, or no entry matching a shown option.
            // In each case the first option, Username, is selected.
            SelectedMethod = Methods[0];
        }

        private void UpdateLoginIdMethod(LoginMethod method)
        {
            // This must be set before the rebuild because the last entry added below comes from
            // SelectedMethod.
            SelectedMethod = method;
            
            // A missing list or null entries contribute no special entries. OnInitialized only
            // ensures Login exists.
            var specialMethods = (Model.Login.LoginIdMethods ?? Enumerable.Empty<LoginIdMethod>())
                .Where(m => m != null && SpecialMethodTypes.Contains(m.Method))
                .ToList();
            
            // The list is rebuilt as TalmevioLoginId first, then the special entries, then the
            // chosen format. Example: [TalmevioLoginId, File, Username] with "User Principal Name"
            // picked becomes [TalmevioLoginId, File, WindowsUserPrincipalName].
            Model.Login.LoginIdMethods = new List<LoginIdMethod>
            {
                new LoginIdMethod
                {
                    Method = LoginIdMethodType.TalmevioLoginId
                }
            };
            // The special entries are kept as the same objects, in their original relative order,
            // including any duplicates.
            Model.Login.LoginIdMethods.AddRange(specialMethods);
            Model.Login.LoginIdMethods.Add(SelectedMethod.CreateMethod());
        }

        private async Task BackAsync()
        {
            // The component is passed as the argument, and navigation is left entirely to the
            // parent.
            await OnBack.InvokeAsync(this);
        }

        private async Task NextAsync()
        {
            await OnNext.InvokeAsync(this);
        }

        /// <summary>
        /// Holds the localized display text for one radio option together with the login ID type
        /// that the option stands for.
        /// </summary>
        private class LoginMethod
        {
            public string Tooltip { get; set; }
            public string Description { get; set; }
            public string Example { get; set; }
            public LoginIdMethodType Method { get; set; }

            /// <summary>
            /// Returns a new object on each call, so entries in the model are never shared with the
            /// option that produced them.
            /// </summary>
            public LoginIdMethod CreateMethod()
            {
                return new LoginIdMethod
                {
                    Method = this.Method
                };
            }
        }
    }
}
