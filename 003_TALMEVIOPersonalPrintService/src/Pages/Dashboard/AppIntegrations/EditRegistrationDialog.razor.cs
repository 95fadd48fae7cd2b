/*
 * Shows a modal where the user can mark an existing integration registration for revocation and
 * then apply or cancel. One button toggles _revokeRegistration. Each click enables Apply and sets
 * the dialog's Data to null to revoke, or back to Settings to restore. Every chosen option is
 * forwarded unchanged to the parent's OnOptionChosenAsync. SetAppIntegrationUserSettings depends
 * on _dialog, which is captured at render, so it must run after the first render.
 */
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations
{
    /// <summary>
    /// Represents a dialog component for editing app integration registrations.
    /// </summary>
    public class EditRegistrationDialog : ComponentBase
    {
        /// <summary>
        /// Gets or sets the string localizer used for localization of messages and texts in the dialog.
        /// </summary>
        [Inject]
        private IStringLocalizer<Localization> L { get; set; }

        /// <summary>
        /// Represents the unique identifier for the registration dialog.
        /// </summary>
        public string DialogId { get; } = "edit-registration-dialog";

        /// <summary>
        /// User settings related to the app registration process.
        /// </summary>
        [Parameter]
        public AppIntegrationUserSettings Settings { get; set; }


        /// <summary>
        /// Both Apply and Cancel reach the parent through this callback; this component does not
        /// act on either.
        /// </summary>
        [Parameter]
        public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

        private ConfirmationModalDialog _dialog;

        /// <summary>
        /// This is the initial set: Apply stays disabled until a revoke or restore click.
        /// </summary>
        private List<ConfirmationDialogOption> _dialogOptions =
        [
            new()
            {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Apply",
                Disabled = true
            },
            new()
            {
                ButtonType = ConfirmationButtonType.Cancel
            }
        ];

        /// <summary>
        /// This set is used once the user has clicked revoke or restore, and it enables Apply.
        /// </summary>
        private List<ConfirmationDialogOption> _dialogOptionsDirty =
        [
            new()
            {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Apply"
            },
            new()
            {
                ButtonType = ConfirmationButtonType.Cancel
            }
        ];

        /// <summary>
        /// Chooses which button renders: Revoke when false, Restore when true.
        /// </summary>
        private bool _revokeRegistration;

        /// <summary>
        /// The parent uses sequence numbers 0–6, 10 and 25, and the body fragment uses 11–24. New
        /// frames need numbers that are not yet used.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConfirmationModalDialog>(0);
            builder.AddComponentParameter(1, "DialogId", DialogId);
            builder.AddComponentParameter(2, "DialogSize", DialogSize.Medium);
            builder.AddComponentParameter(3, "Static", true);
            builder.AddComponentParameter(4, "Options", _dialogOptions);
            builder.AddComponentParameter(5, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, e => OnOptionChosenAsync.InvokeAsync(e)));
            builder.AddAttribute(6, "HeaderContent", new RenderFragment(BuildHeaderContent));
            builder.AddAttribute(10, "BodyContent", new RenderFragment(BuildBodyContent));
            builder.AddComponentReferenceCapture(25, value => _dialog = (ConfirmationModalDialog)value);
            builder.CloseComponent();
        }

        private void BuildHeaderContent(RenderTreeBuilder builder)
        {
            if (Settings?.App == null)
            {
                return;
            }

            builder.OpenElement(7, "h1");
            builder.AddAttribute(8, "class", "modal-title");
            builder.AddContent(9, string.Format(L["Modify registration with {0}"].Value, Settings.App.AppName));
            builder.CloseElement();
        }

        private void BuildBodyContent(RenderTreeBuilder builder)
        {
            // The body only needs Settings, while the header also needs Settings.App.
            if (Settings == null)
            {
                return;
            }

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex flex-column h-100 mt-3 justify-content-center align-items-center");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex flex-column w-100 align-items-center");

            // Both branches use the same id, so only the label, style and click direction change.
            if (!_revokeRegistration)
            {
                builder.OpenElement(15, "button");
                builder.AddAttribute(16, "id", "revoke-button");
                builder.AddAttribute(17, "class", "btn btn-danger w-75");
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevokeRegistration(true)));
                builder.AddContent(19, L["Revoke registration"].Value);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(20, "button");
                builder.AddAttribute(21, "id", "revoke-button");
                builder.AddAttribute(22, "class", "btn btn-secondary w-75");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevokeRegistration(false)));
                builder.AddContent(24, L["Restore registration"].Value);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Sets the set of app integration user settings to be used by the component.
        /// </summary>
        /// <param name="settings">The set of app integration user settings to be applied.</param>
        public void SetAppIntegrationUserSettings(AppIntegrationUserSettings settings)
        {
            Settings = settings;

            // Also clears any pending revocation, so a reused dialog always opens with Revoke and
            // a disabled Apply.
            ResetState();
        }

        /// <summary>
        /// This does not reset _dialog.Data; only a later revoke or restore click sets it.
        /// </summary>
        private void ResetState()
        {
            _revokeRegistration = false;
            _dialog.SetOptions(_dialogOptions);
        }

        /// <summary>
        /// Both directions mark the dialog dirty. For example, clicking Revoke and then Restore
        /// leaves Data equal to Settings with Apply still enabled.
        /// </summary>
        private void RevokeRegistration(bool revoke)
        {
            MarkAsDirty(true);
            _revokeRegistration = revoke;
            if (revoke)
                _dialog.Data = null; // Clear settings to indicate revocation
            else
                _dialog.Data = Settings; // Restore settings
        }

        /// <summary>
        /// A false argument restores the set with Apply disabled. Callers in this file pass only
        /// true.
        /// </summary>
        private void MarkAsDirty(bool dirty = true)
        {
            if (!dirty)
            {
                _dialog.SetOptions(_dialogOptions);
                return;
            }

            _dialog.SetOptions(_dialogOptionsDirty);
        }
    }
}
