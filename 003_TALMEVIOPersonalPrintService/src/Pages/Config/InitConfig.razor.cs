/*
 * A Blazor component that lets the user build the list of printers to install, keeping the
 * displayed chips and the list in Model.Init.PrintersToAdd in step. Typed text goes through
 * AddPrinterAsync, which calls FindVpsxPrinterAsync to turn a name or URL into a VpsxPrinter. That
 * lookup takes one of three paths: a gateway URL built locally with no network call, an IPP
 * attribute query, or a SOAP search on the VPSX server. On start, printers already listed in the
 * model are checked again the same way. Each outcome is stored in State, which picks the single
 * alert shown under the chips.
 */
using TALMEVIO.Extensions;
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.VPSX.SOAP;
using TALMEVIO.VPSX.SOAP.Operations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class InitConfig : ComponentBase
    {
        /// <summary>
        /// Drives the one alert rendered below the chips; Default, and any value without a case in
        /// BuildRenderTree, shows no alert.
        /// </summary>
        private enum PrinterState
        {
            Default,
            Added,
            AlreadyAdded,
            Invalid,
            Blank,
            Deleted,
            Loading,
            Verifying
        }

        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IIPPClientProvider IppClientProvider { get; set; }

        [Inject]
        private ISoapClient SoapClient { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

        /// <summary>
        /// Holds the text box contents; the onchange binder writes it, and it is cleared only after
        /// a printer is added.
        /// </summary>
        private string PrinterInput = string.Empty;

        private PrinterState State { get; set; }

        /// <summary>
        /// The name that the Added, AlreadyAdded, Invalid and Deleted messages put into their text.
        /// It holds the raw input until a lookup succeeds, then the name the lookup returned.
        /// </summary>
        private string ActivePrinterName = string.Empty;

        /// <summary>
        /// Chips keyed by the printer name from the lookup, so the same printer is detected as a
        /// duplicate even when it was entered differently, for example by name and by URL.
        /// </summary>
        private Dictionary<string, VpsxPrinter> PrinterChips { get; set; } = new Dictionary<string, VpsxPrinter>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column mt-3");

            builder.OpenElement(2, "p");
            builder.AddContent(3, L["Select printers that should be installed during product install or upgrade process."].Value);
            builder.CloseElement();

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "id", "init-enter-printer");
            builder.OpenElement(6, "label");
            builder.AddContent(7, L["Enter a printer name or IPP URL"].Value);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-row");
            builder.OpenElement(10, "input");
            builder.AddAttribute(11, "type", "text");
            builder.AddAttribute(12, "class", "form-control w-75");
            // The lambda reads PrinterInput when it runs, so Enter submits whatever the binder
            // last stored.
            builder.AddAttribute(13, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => EnterPrinterInputAsync(e, PrinterInput)));
            builder.AddAttribute(14, "value", BindConverter.FormatValue(PrinterInput));
            builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, value => PrinterInput = value, PrinterInput));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "class", "d-flex flex-shrink-0 ml-2 btn btn-primary");
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => AddPrinterAsync(PrinterInput)));
            builder.AddContent(19, G["Add Printer"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "id", "init-printers-to-install");
            builder.AddAttribute(22, "class", "d-flex flex-column");
            if (PrinterChips.Count > 0)
            {
                builder.OpenElement(23, "label");
                builder.AddContent(24, L["Printers to install"].Value);
                builder.CloseElement();
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "d-flex flex-column");
                foreach (var chip in PrinterChips)
                {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "input-chip d-inline-flex align-items-center mr-auto mb-2");
                    builder.OpenElement(29, "span");
                    // The status icon's CSS class is the printer's Status value in lower case.
                    builder.AddAttribute(30, "class", "printer-status-icon " + chip.Value.Status.ToString().ToLowerInvariant() + " mr-2");
                    builder.CloseElement();
                    builder.OpenElement(31, "span");
                    builder.AddAttribute(32, "class", "mr-3");
                    builder.AddAttribute(33, "title", chip.Value.IppUrl);
                    builder.AddContent(34, chip.Key);
                    builder.CloseElement();
                    builder.OpenElement(35, "span");
                    builder.AddAttribute(36, "class", "delete bi bi-x-circle-fill mr-1");
                    builder.AddAttribute(37, "title", G["Delete"].Value);
                    // Each lambda captures its own chip, so a delete click removes that exact
                    // entry.
                    builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveChip(chip)));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            switch (State)
            {
                case PrinterState.Added:
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "alert alert-success my-3 mr-auto");
                    builder.AddAttribute(41, "role", "alert");
                    builder.AddContent(42, L["{0} has been added.", ActivePrinterName].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.AlreadyAdded:
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "alert alert-warning my-3 mr-auto");
                    builder.AddAttribute(45, "role", "alert");
                    builder.AddContent(46, L["{0} has already been added.", ActivePrinterName].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.Invalid:
                    builder.OpenElement(47, "div");
                    builder.AddAttribute(48, "class", "alert alert-danger my-3 mr-auto");
                    builder.AddAttribute(49, "role", "alert");
                    builder.AddContent(50, L["{0} is not a VPSX printer.", ActivePrinterName].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.Blank:
                    builder.OpenElement(51, "div");
                    builder.AddAttribute(52, "class", "alert alert-info my-3 mr-auto");
                    builder.AddAttribute(53, "role", "alert");
                    builder.AddContent(54, L["Please enter a valid VPSX printer name or IPP URL."].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.Deleted:
                    builder.OpenElement(55, "div");
                    builder.AddAttribute(56, "class", "alert alert-info my-3 mr-auto");
                    builder.AddAttribute(57, "role", "alert");
                    builder.AddContent(58, L["{0} has been removed.", ActivePrinterName].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.Loading:
                    builder.OpenElement(59, "div");
                    builder.AddAttribute(60, "class", "alert alert-primary my-3 mr-auto");
                    builder.AddAttribute(61, "role", "alert");
                    builder.AddMarkupContent(62, "<span class=\"spinner-border spinner-border-sm mr-2\"></span>");
                    builder.AddContent(63, L["Loading printers"].Value);
                    builder.CloseElement();
                    break;
                case PrinterState.Verifying:
                    builder.OpenElement(64, "div");
                    builder.AddAttribute(65, "class", "alert alert-primary my-3 mr-auto");
                    builder.AddAttribute(66, "role", "alert");
                    builder.AddMarkupContent(67, "<span class=\"spinner-border spinner-border-sm mr-2\"></span>");
                    builder.AddContent(68, L["Verifying printer"].Value);
                    builder.CloseElement();
                    break;
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The saved list is copied and then cleared before the loop, because AddPrinterAsync
        /// appends each verified URL to it again. Without the clear every URL would appear twice,
        /// and printers that no longer verify would stay in the list. Entries are awaited one at a
        /// time, so the chips keep the saved order.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            base.OnInitialized();
            State = PrinterState.Loading;
            if (Model.Init.PrintersToAdd != null)
            {
                var printersToAdd = new List<string>(Model.Init.PrintersToAdd);
                Model.Init.PrintersToAdd.Clear();

                foreach (string ippUri in printersToAdd)
                {
                    await AddPrinterAsync(ippUri);
                }
            }
            else
            {
                Model.Init.PrintersToAdd = new List<string>();
            }
            State = PrinterState.Default;
        }

        /// <summary>
        /// async void so it can be handed to a plain callback. The framework re-renders once this
        /// returns at its first await, so StateHasChanged is needed to show the result of the
        /// lookup once it finishes.
        /// </summary>
        private async void EnterPrinterInputAsync(KeyboardEventArgs e, string p)
        {
            if (e.Key == "Enter")
            {
                await AddPrinterAsync(p);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Maps each outcome to a State. ArgumentException, which FindVpsxPrinterAsync throws for
        /// input that fails its format checks, becomes Blank and shows the "enter a valid name"
        /// hint. Any other exception, or a null result, becomes Invalid. Only a new printer changes
        /// PrinterChips and the model, and both are updated together so the chips and PrintersToAdd
        /// stay in step.
        /// </summary>
        private async Task AddPrinterAsync(string printerNameOrUri)
        {
            if (string.IsNullOrEmpty(printerNameOrUri))
            {
                State = PrinterState.Blank;
                return;
            }
            ActivePrinterName = printerNameOrUri;

            VpsxPrinter foundPrinter;
            try
            {
                foundPrinter = await FindVpsxPrinterAsync(printerNameOrUri);
            }
            catch (ArgumentException argEx)
            {
                Log.ForContext<InitConfig>().ForContext("printerNameOrUri", printerNameOrUri).Error(argEx, "Failed to add printer");
                State = PrinterState.Blank;
                return;
            }
            catch (Exception ex)
            {
                Log.ForContext<InitConfig>().ForContext("printerNameOrUri", printerNameOrUri).Error(ex, "Failed to add printer");
                State = PrinterState.Invalid;
                return;
            }
            if (foundPrinter == null)
            {
                State = PrinterState.Invalid;
                return;
            }

            // Duplicates are matched on the printer name the lookup returned, not on the text the
            // user typed.
            if (PrinterChips.TryGetValue(foundPrinter.Printer, out _))
            {
                State = PrinterState.AlreadyAdded;
                return;
            }
            PrinterChips.Add(foundPrinter.Printer, foundPrinter);
            // The model stores the IPP URL, not the name, and RemoveChip later removes it by that
            // same URL.
            Model.Init.PrintersToAdd.Add(foundPrinter.IppUrl);
            State = PrinterState.Added;
            ActivePrinterName = foundPrinter.Printer;
            PrinterInput = string.Empty;
        }

        /// <summary>
        /// Undoes AddPrinterAsync: it removes the chip by name and its URL from the model.
        /// </summary>
        private void RemoveChip(KeyValuePair<string, VpsxPrinter> p)
        {
            PrinterChips.Remove(p.Key);
            Model.Init.PrintersToAdd.Remove(p.Value.IppUrl);
            ActivePrinterName = p.Key;
            State = PrinterState.Deleted;
        }

        private async Task<VpsxPrinter> FindVpsxPrinterAsync(string nameOrUri)
        {
            if (string.IsNullOrEmpty(nameOrUri))
            {
                throw new ArgumentException("Invalid printer name - Cannot be null or empty");
            }

            Uri printerUri;
            string printerName;
            if (Uri.TryCreate(nameOrUri, UriKind.Absolute, out printerUri))
            {
                string[] pathParts = printerUri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (pathParts.Length < 1)
                {
                    throw new ArgumentException("Invalid printer URI - Must contain a printer name in the path");
                }
                // Only Gateway authentication accepts a path with more than one segment, and the
                // last segment is still taken as the name.
                if (Model.Login?.AuthenticationMethod != AuthenticationMethod.Gateway && pathParts.Length > 1)
                {
                    throw new ArgumentException("Invalid printer URI - Path must only specify a VPSX printer name");
                }
                printerName = pathParts[pathParts.Length - 1] = pathParts[pathParts.Length - 1].ToUpperInvariant();
                printerUri = new UriBuilder(printerUri.Scheme, printerUri.Host, printerUri.Port, string.Join('/', pathParts)).Uri;
            }
            else
            {
                // Uses ToUpper, which depends on the current culture, unlike the ToUpperInvariant
                // applied to URI paths.
                printerName = nameOrUri.ToUpper();
            }

            if (!TALMEVIO.Util.Validation.VpsxPrinterNameValidation.IsValid(printerName))
            {
                throw new ArgumentException("Invalid printer name - Must be all alphanumeric, underscore or hyphen");
            }
            // The format check runs first, so this only rejects names longer than 32 characters.
            // Empty input was already rejected at the top.
            if (printerName.Length > 32)
            {
                throw new ArgumentException("Invalid printer name - Must be 1 to 32 characters");
            }

            // In gateway mode nothing is checked over the network. A set GatewayUrl replaces any
            // URI the user typed with one built from GatewayUrl and the name. With no GatewayUrl,
            // a typed URI is kept as rebuilt above, and a bare name returns null.
            if (Model.Login?.AuthenticationMethod == AuthenticationMethod.Gateway)
            {
                if (Model.GatewayUrl != null)
                {
                    printerUri = new UriBuilder(Model.GatewayUrl).WithPath(printerName).Uri;
                }
                if (printerUri == null)
                {
                    return null;
                }

                return new VpsxPrinter
                {
                    IppUrl = printerUri.ToString(),
                    Printer = printerName
                };
            }

            // During the initial load the Loading banner is kept rather than replaced by
            // Verifying.
            if (State != PrinterState.Loading)
            {
                State = PrinterState.Verifying;
            }
            if (printerUri != null)
            {
                // The only attribute requested is prtr-name. The printer name in the response, not
                // the one typed, becomes the chip key, and the typed URI becomes the URL.
                PrinterAttributesResponse printerResponse = await IppClientProvider.UseIppClientAsync(async client =>
                {
                    var response = await client.GetPrinterAttributes(new PrinterAttributesRequest(printerUri, null, null)
                    {
                        RequestedAttributes = new string[] { "prtr-name" },
                        RequestingUserName = GetLoginId()
                    });
                    return response;
                });
                if (!printerResponse.IsSuccess())
                {
                    return null;
                }

                return new VpsxPrinter
                {
                    Printer = printerResponse.Printer.Name,
                    IppUrl = printerUri.ToString()
                };
            }

            if (Model.ServerXUrl == null)
            {
                return null;
            }

            // Requests a single entry filtered by name. The result is then checked for an exact,
            // case-insensitive name match, so a near match returned by the server counts as not
            // found.
            PrinterPage<TALMEVIO.VPSX.Printer7> printerPage = await SoapClient.GetPrinters7PageAsync(Model.ServerXUrl, new VPS_PrtList7()
            {
                UserName = GetLoginId(),
                PrtName = printerName,
                ArrayMax = 1,
                Scroll = 0,
            });
            TALMEVIO.VPSX.Printer7 foundPrinter = printerPage.Printers.FirstOrDefault(x => printerName.Equals(x.Name, StringComparison.OrdinalIgnoreCase));
            if (foundPrinter == null)
            {
                return null;
            }

            return new VpsxPrinter()
            {
                Printer = foundPrinter.Name,
                IppUrl = foundPrinter.IPPURL,
                VPSID = foundPrinter.ServerId
            };
        }

        /// <summary>
        /// Picks the user id sent with IPP and SOAP requests, using the first configured method
        /// that produces a value. For example, with methods [WindowsUserPrincipalName, Username] on
        /// a non-Windows machine, the UPN case falls through and Username returns
        /// Environment.UserName. A null method list returns null, but an empty list, or one where
        /// no method yields a value, falls back to Environment.UserName.
        /// </summary>
        private string GetLoginId()
        {
            if (Model.Login?.LoginIdMethods == null)
            {
                return null;
            }

            foreach (var loginIdMethod in Model.Login.LoginIdMethods)
            {
                switch (loginIdMethod.Method)
                {
                    case Security.LoginIdMethodType.Username:
                        return Environment.UserName;
                    case Security.LoginIdMethodType.WindowsDownLevelLogonName:
                        return $@"{Environment.UserDomainName}\{Environment.UserName}";
                    case Security.LoginIdMethodType.WindowsUserPrincipalName:
                        if (OperatingSystem.IsWindows())
                        {
                            string upn = Win32.UserName.GetUserName(Win32.ExtendedNameFormat.NameUserPrincipal);
                            if (!string.IsNullOrEmpty(upn))
                            {
                                return upn;
                            }
                        }
                        break;
                }
            }
            return Environment.UserName;
        }
    }
}
