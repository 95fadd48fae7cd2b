#nullable disable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class FailedDueToCertificate : ComponentBase
    {
        /// <summary>
        /// This is dereferenced to choose a hint, so it must be non-null. The caller passes the URL
        /// that was just tested.
        /// </summary>
        [Parameter] public Uri Uri { get; set; }
        [Parameter] public string ServiceName { get; set; }

        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddAttribute(2, "role", "alert");

            builder.OpenElement(3, "h4");
            builder.AddAttribute(4, "class", "alert-heading");
            builder.AddContent(5, L["SSL / TLS Certificate Error"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n    ");

            builder.OpenElement(7, "p");
            builder.AddContent(8, L["Failed to connect to {0} due to an invalid or untrusted SSL / TLS certificate. Please verify that:", ServiceName].Value);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n    ");

            builder.OpenElement(10, "ul");
            if (!Uri.Host.Contains('.'))
            {
                // The branches use distinct sequence numbers (11 to 16) so the renderer can tell
                // which hint was emitted.
                builder.OpenElement(11, "li");
                builder.AddContent(12, L["The URL uses a fully qualified domain name if required to match the certificate presented by the server."].Value);
                builder.CloseElement();
            }
            else if (IPAddress.TryParse(Uri.Host, out IPAddress address))
            {
                builder.OpenElement(13, "li");
                builder.AddContent(14, L["The certificate contains a Subject Alternative Name (SAN) entry for the specified IP address ({0}).", address.ToString()].Value);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(15, "li");
                builder.AddContent(16, L["The '{0}' host matches either the Common Name (CN) or a Subject Alternative Name (SAN) entry in the certificate.", Uri.Host].Value);
                builder.CloseElement();
            }

            // The remaining checks are listed whatever form the host takes.
            builder.OpenElement(17, "li");
            builder.AddContent(18, L["The CA used to sign the certificate is trusted by this computer and all other computers where the Personal Print Manager will be used."].Value);
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n        ");

            builder.OpenElement(20, "li");
            builder.AddContent(21, L["The certificate is not expired or revoked and meets all other requirements for a valid certificate as determined by your local operating system."].Value);
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n        ");

            builder.OpenElement(23, "li");
            builder.AddContent(24, L["The server supports one of the protocols and cipher suites supported by your local operating system."].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
