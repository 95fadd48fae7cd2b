/*
 * Renders a three-column Blazor form for the VSPA settings in the supplied configuration model and
 * writes each user change straight back into Model.Vspa. Radio groups send the chosen enum name,
 * which the handlers parse back into the enum. Checkboxes use Blazor's two-way binder. The
 * terminal info modes are kept in the ModeOptions working list. OnParametersSet builds it from
 * Model.Vspa.TerminalInfoModes: those modes come first, enabled and in stored order, and the
 * remaining catalog modes follow, disabled. The check, move-up and move-down handlers reorder that
 * list and then call ModeOptionsUpdated, which stores the enabled modes, in list order, as the new
 * TerminalInfoModes and re-renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// The whole render tree is built by hand in BuildRenderTree, so any new markup must be added
    /// there with its own sequence numbers.
    /// </summary>
    public class VspaConfig : ComponentBase
    {
        /// <summary>
        /// CSS classes shared by every clickable option label and the text span beside its input,
        /// so all groups look the same.
        /// </summary>
        private const string OptionLabelClass = "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center";
        private const string OptionTextClass = "font-weight-normal ml-2";

        /// <summary>
        /// Catalog of every terminal info mode the form can show. Its order sets where modes that
        /// are not in the saved list appear. These instances are only read or cloned and never
        /// enabled directly.
        /// </summary>
        private static readonly VspaTerminalInfoModeOption[] AllModeOptions =
        [
                new()
                {
                    DisplayName = "Citrix",
                    Mode = Configuration.VspaTerminalInfoMode.Citrix,
                    ToolTip = "Determines terminal name and IP address based on registry values specific to Citrix XenApp (Windows only)."
                },
                new()
                {
                    DisplayName = "VMware",
                    Mode = Configuration.VspaTerminalInfoMode.VMware,
                    ToolTip = "Determines terminal name and IP address based on registry values specific to VMware Horizon View (Windows only)."
                },
                new()
                {
                    DisplayName = "Local Machine",
                    Mode = Configuration.VspaTerminalInfoMode.LocalMachine,
                    ToolTip = "Determines terminal name based on the local machine name and IP address based on the IP used when connecting to the TALMEVIO/Gateway."
                },
                new()
                {
                    DisplayName = "Remote Desktop",
                    Mode = Configuration.VspaTerminalInfoMode.RemoteDesktop,
                    ToolTip = "Determines terminal name and IP address by retrieving session details from the Windows Remote Desktop Services API (Windows only)."
                },
                new()
                {
                    DisplayName = "PPM Registry Values",
                    Mode = Configuration.VspaTerminalInfoMode.PPM,
                    ToolTip = "Determines terminal name and IP address based on 'PPM_Client_Name' and 'PPM_Client_IP' under 'HKCU\\Volatile Environment' in the registry (Windows only)."
                },
                new()
                {
                    DisplayName = "Environment",
                    Mode = Configuration.VspaTerminalInfoMode.Environment,
                    ToolTip = "Determines terminal name and IP address based on 'PPM_Client_Name' and 'PPM_Client_IP' environment variables."
                }
        ];
        /// <summary>
        /// Working list in display order, with enabled options first. It starts as the shared
        /// catalog instances, and OnParametersSet replaces it with fresh clones so IsEnabled
        /// changes never touch the catalog.
        /// </summary>
        private List<VspaTerminalInfoModeOption> ModeOptions { get; set; } = [.. AllModeOptions];

        /// <summary>
        /// Render and OnParametersSet read Model.Vspa without null checks, so the parent must pass
        /// a Model whose Vspa is set.
        /// </summary>
        [Parameter] public ConfigModel Model { get; set; }
        /// <summary>
        /// Each visible string is looked up by its English text as the key, and .Value gives the
        /// localized result.
        /// </summary>
        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that Blazor's diff uses to match frames between
            // renders. They must stay constant per call site and must not be computed, or updates
            // may patch the wrong element.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row");

            // Left column
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

            // Operational mode
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column");
            // The title on the group container gives the whole radio group a hover hint.
            builder.AddAttribute(6, "title", L["The mode of operation for VSPA functionality"].Value);
            builder.OpenElement(7, "label");
            builder.AddContent(8, L["Operational Mode"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n            ");

            builder.OpenElement(10, "label");
            builder.AddAttribute(11, "class", OptionLabelClass);
            builder.AddAttribute(12, "title", L["No VSPA functionality is performed, even when invoked from the command line"].Value);
            builder.OpenElement(13, "input");
            builder.AddAttribute(14, "type", "radio");
            builder.AddAttribute(15, "name", "operation");
            // Radio values are the enum member names, so OperationChanged can round-trip them with
            // Enum.TryParse.
            builder.AddAttribute(16, "value", Configuration.VspaOperation.Disabled.ToString());
            // The checked state is recomputed from the model on every render, so the model stays
            // the single source of truth for which radio is selected.
            builder.AddAttribute(17, "checked", Model.Vspa.Operation == Configuration.VspaOperation.Disabled);
            // All three radios share the "operation" name so the browser unchecks the others, and
            // each routes to the same parsing handler.
            builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OperationChanged));
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                ");
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", OptionTextClass);
            builder.AddContent(22, L["Disabled"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n            ");

            builder.OpenElement(24, "label");
            builder.AddAttribute(25, "class", OptionLabelClass);
            builder.AddAttribute(26, "title", L["VSPA connections are initiated automatically"].Value);
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "radio");
            builder.AddAttribute(29, "name", "operation");
            builder.AddAttribute(30, "value", Configuration.VspaOperation.Automatic.ToString());
            builder.AddAttribute(31, "checked", Model.Vspa.Operation == Configuration.VspaOperation.Automatic);
            builder.AddAttribute(32, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OperationChanged));
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n                ");
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", OptionTextClass);
            builder.AddContent(36, L["Automatic"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(37, "\n            ");

            builder.OpenElement(38, "label");
            builder.AddAttribute(39, "class", OptionLabelClass);
            builder.AddAttribute(40, "title", L["VSPA connections can only be processed manually from the command line"].Value);
            builder.OpenElement(41, "input");
            builder.AddAttribute(42, "type", "radio");
            builder.AddAttribute(43, "name", "operation");
            builder.AddAttribute(44, "value", Configuration.VspaOperation.CommandLine.ToString());
            builder.AddAttribute(45, "checked", Model.Vspa.Operation == Configuration.VspaOperation.CommandLine);
            builder.AddAttribute(46, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OperationChanged));
            builder.CloseElement();
            builder.AddMarkupContent(47, "\n                ");
            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "class", OptionTextClass);
            builder.AddContent(50, L["Command Line"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n        ");

            // Mapping address family
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "d-flex flex-column");
            builder.AddAttribute(54, "title", L["The address family to use when mapping to printers from the VSPA database"].Value);
            builder.OpenElement(55, "label");
            builder.AddContent(56, L["Mapping Address Family"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n            ");

            builder.OpenElement(58, "label");
            builder.AddAttribute(59, "class", OptionLabelClass);
            builder.OpenElement(60, "input");
            builder.AddAttribute(61, "type", "radio");
            // A separate group name keeps these radios independent of the operation radios above.
            builder.AddAttribute(62, "name", "addressfamily");
            builder.AddAttribute(63, "value", Configuration.VspaAddressFamily.IPv4.ToString());
            builder.AddAttribute(64, "checked", Model.Vspa.AddressFamily == Configuration.VspaAddressFamily.IPv4);
            builder.AddAttribute(65, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, AddressFamilyChanged));
            builder.CloseElement();
            builder.AddMarkupContent(66, "\n                ");
            builder.OpenElement(67, "span");
            builder.AddAttribute(68, "class", OptionTextClass);
            builder.AddContent(69, L["IPv4"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(70, "\n            ");

            builder.OpenElement(71, "label");
            builder.AddAttribute(72, "class", OptionLabelClass);
            builder.OpenElement(73, "input");
            builder.AddAttribute(74, "type", "radio");
            builder.AddAttribute(75, "name", "addressfamily");
            builder.AddAttribute(76, "value", Configuration.VspaAddressFamily.IPv6.ToString());
            builder.AddAttribute(77, "checked", Model.Vspa.AddressFamily == Configuration.VspaAddressFamily.IPv6);
            builder.AddAttribute(78, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, AddressFamilyChanged));
            builder.CloseElement();
            builder.AddMarkupContent(79, "\n                ");
            builder.OpenElement(80, "span");
            builder.AddAttribute(81, "class", OptionTextClass);
            builder.AddContent(82, L["IPv6"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(83, "\n        ");

            // Printer activity reporting
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "d-flex flex-column");
            builder.AddAttribute(86, "title", L["Updates the VSPA database when printers are installed, removed, or set as the default printer."].Value);
            builder.OpenElement(87, "label");
            builder.AddContent(88, L["Printer Activity Reporting"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(89, "\n            ");

            builder.OpenElement(90, "label");
            builder.AddAttribute(91, "class", OptionLabelClass);
            builder.OpenElement(92, "input");
            builder.AddAttribute(93, "type", "checkbox");
            // FormatValue, CreateBinder and SetUpdatesAttributeName("checked") together are the
            // expansion of @bind on a checkbox. The lambda writes the new bool into the model, and
            // the renderer is told the event changes the "checked" property so it keeps the DOM in
            // step.
            builder.AddAttribute(94, "checked", BindConverter.FormatValue(Model.Vspa.ReportPrinterAdd));
            builder.AddAttribute(95, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Vspa.ReportPrinterAdd = value, Model.Vspa.ReportPrinterAdd));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(96, "\n                ");
            builder.OpenElement(97, "span");
            builder.AddAttribute(98, "class", OptionTextClass);
            builder.AddContent(99, L["Report printer installs"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\n            ");

            builder.OpenElement(101, "label");
            builder.AddAttribute(102, "class", OptionLabelClass);
            builder.OpenElement(103, "input");
            builder.AddAttribute(104, "type", "checkbox");
            builder.AddAttribute(105, "checked", BindConverter.FormatValue(Model.Vspa.ReportPrinterDelete));
            builder.AddAttribute(106, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Vspa.ReportPrinterDelete = value, Model.Vspa.ReportPrinterDelete));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n                ");
            builder.OpenElement(108, "span");
            builder.AddAttribute(109, "class", OptionTextClass);
            builder.AddContent(110, L["Report printer removals"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(111, "\n            ");

            builder.OpenElement(112, "label");
            builder.AddAttribute(113, "class", OptionLabelClass);
            builder.OpenElement(114, "input");
            builder.AddAttribute(115, "type", "checkbox");
            builder.AddAttribute(116, "checked", BindConverter.FormatValue(Model.Vspa.ReportDefaultPrinter));
            builder.AddAttribute(117, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Vspa.ReportDefaultPrinter = value, Model.Vspa.ReportDefaultPrinter));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(118, "\n                ");
            builder.OpenElement(119, "span");
            builder.AddAttribute(120, "class", OptionTextClass);
            builder.AddContent(121, L["Report default printer changes"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(122, "\n        ");

            // Mapping type for reporting
            builder.OpenElement(123, "div");
            builder.AddAttribute(124, "class", "d-flex flex-column");
            builder.AddAttribute(125, "title", L["When reporting a printer install or removal, determines the item type to map the printer against"].Value);
            builder.OpenElement(126, "label");
            builder.AddContent(127, L["Mapping Type for Reporting"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(128, "\n            ");

            builder.OpenElement(129, "label");
            builder.AddAttribute(130, "class", OptionLabelClass);
            builder.OpenElement(131, "input");
            builder.AddAttribute(132, "type", "radio");
            // Mapping type radios follow the same enum-name pattern, handled by
            // MappingTypeChanged.
            builder.AddAttribute(133, "name", "mappingtype");
            builder.AddAttribute(134, "value", Configuration.VspaMappingType.Terminal.ToString());
            builder.AddAttribute(135, "checked", Model.Vspa.MappingType == Configuration.VspaMappingType.Terminal);
            builder.AddAttribute(136, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, MappingTypeChanged));
            builder.CloseElement();
            builder.AddMarkupContent(137, "\n                ");
            builder.OpenElement(138, "span");
            builder.AddAttribute(139, "class", OptionTextClass);
            builder.AddContent(140, L["Terminal"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(141, "\n            ");

            builder.OpenElement(142, "label");
            builder.AddAttribute(143, "class", OptionLabelClass);
            builder.OpenElement(144, "input");
            builder.AddAttribute(145, "type", "radio");
            builder.AddAttribute(146, "name", "mappingtype");
            builder.AddAttribute(147, "value", Configuration.VspaMappingType.User.ToString());
            builder.AddAttribute(148, "checked", Model.Vspa.MappingType == Configuration.VspaMappingType.User);
            builder.AddAttribute(149, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, MappingTypeChanged));
            builder.CloseElement();
            builder.AddMarkupContent(150, "\n                ");
            builder.OpenElement(151, "span");
            builder.AddAttribute(152, "class", OptionTextClass);
            builder.AddContent(153, L["User"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(154, "\n\n    ");

            // Middle column
            builder.OpenElement(155, "div");
            // The id and the vspa-terminal-info-option-* classes give stable hooks to each
            // checkbox, label and move button in this list.
            builder.AddAttribute(156, "id", "vspa-terminal-info-options");
            builder.AddAttribute(157, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

            // Terminal info modes
            builder.OpenElement(158, "div");
            builder.AddAttribute(159, "class", "d-flex flex-column");
            builder.AddAttribute(160, "title", L["Sets a preferred method to use for retrieving terminal session information"].Value);
            builder.OpenElement(161, "label");
            builder.AddContent(162, L["Terminal Info Mode"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(163, "\n            ");
            builder.OpenElement(164, "ul");
            builder.AddAttribute(165, "class", "list-group list-group-flush");

            // Computed once per render, before the loop, and used to disable move-down buttons at
            // and below the last enabled option. It is -1 when nothing is enabled.
            var lastEnabledIndex = ModeOptions.FindLastIndex(x => x.IsEnabled);
            // Every row reuses the same sequence numbers 166–193, so the keyed checkbox below
            // helps the diff follow options when their order changes.
            for (var index = 0; index < ModeOptions.Count; index++)
            {
                // Declared inside the loop so each event lambda below captures its own option
                // rather than a shared loop variable.
                var modeOption = ModeOptions[index];

                builder.OpenElement(166, "li");
                builder.AddAttribute(167, "style", "list-style: none");
                builder.AddAttribute(168, "title", modeOption.ToolTip);
                builder.OpenElement(169, "label");
                builder.AddAttribute(170, "class", OptionLabelClass);

                builder.OpenElement(171, "input");
                builder.AddAttribute(172, "type", "checkbox");
                builder.AddAttribute(173, "class", "vspa-terminal-info-option-cb");
                builder.AddAttribute(174, "checked", modeOption.IsEnabled);
                // The lambda passes the row's option object, not its index, so the handler finds
                // the option's current position itself.
                builder.AddAttribute(175, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ModeOptionChanged(e, modeOption)));
                // Keys the checkbox by its mode so that, after a reorder, Blazor moves the
                // existing input with its option instead of reusing it for another mode.
                builder.SetKey(modeOption.Mode);
                builder.CloseElement();
                builder.AddMarkupContent(176, "\n                            ");

                builder.OpenElement(177, "span");
                builder.AddAttribute(178, "class", "vspa-terminal-info-option-label font-weight-normal ml-2 flex-shrink-1 flex-grow-1");
                builder.AddContent(179, modeOption.DisplayName);
                builder.CloseElement();
                builder.AddMarkupContent(180, "\n                            ");

                builder.OpenElement(181, "button");
                builder.AddAttribute(182, "type", "button");
                builder.AddAttribute(183, "class", "btn btn-outline-primary mx-2 px-2 vspa-terminal-info-option-move-up");
                // Move-up is available only for enabled options below the top. Example: with
                // options 0–2 enabled, rows 1 and 2 can move up and row 0 cannot.
                builder.AddAttribute(184, "disabled", !modeOption.IsEnabled || index == 0);
                builder.AddAttribute(185, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => MoveOptionUp(modeOption)));
                builder.AddMarkupContent(186, "<i class=\"bi bi-caret-up-fill\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(187, "\n                            ");

                builder.OpenElement(188, "button");
                builder.AddAttribute(189, "type", "button");
                builder.AddAttribute(190, "class", "btn btn-outline-primary mx-2 px-2 vspa-terminal-info-option-move-down");
                // Move-down is available only for enabled options above the last enabled one. With
                // options 0–2 enabled, lastEnabledIndex is 2, so rows 0 and 1 can move down.
                // Disabled rows therefore can never be moved by these buttons.
                builder.AddAttribute(191, "disabled", !modeOption.IsEnabled || index >= lastEnabledIndex);
                builder.AddAttribute(192, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => MoveOptionDown(modeOption)));
                builder.AddMarkupContent(193, "<i class=\"bi bi-caret-down-fill\"></i>");
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(194, "\n        ");

            // Printer install behavior
            builder.OpenElement(195, "div");
            builder.AddAttribute(196, "class", "d-flex flex-column");
            builder.AddAttribute(197, "title", L["Controls how VSPA printers are installed."].Value);
            builder.OpenElement(198, "label");
            builder.AddContent(199, L["Printer Install Behavior"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(200, "\n            ");

            builder.OpenElement(201, "label");
            builder.AddAttribute(202, "class", OptionLabelClass);
            builder.AddAttribute(203, "title", "If enabled, existing VSPA printers will still be deleted and recreated on connect. Otherwise, existing VSPA printers will be left as-is.");
            builder.OpenElement(204, "input");
            builder.AddAttribute(205, "type", "checkbox");
            builder.AddAttribute(206, "checked", BindConverter.FormatValue(Model.Vspa.RecreatePrintersOnConnect));
            builder.AddAttribute(207, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Vspa.RecreatePrintersOnConnect = value, Model.Vspa.RecreatePrintersOnConnect));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(208, "\n                ");
            builder.OpenElement(209, "span");
            builder.AddAttribute(210, "class", OptionTextClass);
            builder.AddContent(211, L["Recreate printers on connect"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Right column
            builder.AddMarkupContent(212, "\n    <div class=\"d-flex flex-column flex-grow-1 flex-shrink-1\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Runs before the first render and again whenever the parent supplies parameters, so
        /// ModeOptions is rebuilt from the model each time. Enabled order survives because
        /// ModeOptionsUpdated keeps the model in step. Disabled options return to catalog order.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            ModeOptions = [];
            // Stored modes that have no catalog entry are skipped and so drop out of the list.
            foreach (var mode in Model.Vspa.TerminalInfoModes)
            {
                var option = AllModeOptions.FirstOrDefault(x => x.Mode == mode);
                if (option is not null)
                {
                    // Each stored mode gets an enabled clone, in the stored order, forming the
                    // enabled prefix.
                    ModeOptions.Add(option.CloneAndEnable(true));
                }
            }
            // Catalog modes not already added are appended disabled, in catalog order. Example:
            // stored [VMware, PPM] gives VMware, PPM (enabled), then Citrix, Local Machine, Remote
            // Desktop, Environment (disabled).
            foreach (var option in AllModeOptions.Where(x => ModeOptions.All(y => x.Mode != y.Mode)))
            {
                ModeOptions.Add(option.CloneAndEnable());
            }
        }

        /// <summary>
        /// If the value does not parse as a VspaOperation, the model keeps its previous value.
        /// </summary>
        private void OperationChanged(ChangeEventArgs e)
        {
            if (Enum.TryParse<Configuration.VspaOperation>(e.Value?.ToString() ?? string.Empty, out var value))
            {
                Model.Vspa.Operation = value;
            }
        }

        /// <summary>
        /// Toggles an option and moves it so enabled options stay ahead of disabled ones, then
        /// saves the new order.
        /// </summary>
        private void ModeOptionChanged(ChangeEventArgs e, VspaTerminalInfoModeOption option)
        {
            // A checkbox change carries a bool. A null value is treated as unchecked.
            var enable = Convert.ToBoolean(e.Value ?? false);
            // The position is taken before IsEnabled changes. The flag is then set before the
            // searches below, so the disable branch's FindLastIndex no longer counts this option.
            var indexBefore = ModeOptions.IndexOf(option);
            option.IsEnabled = enable;

            int indexAfter;
            if (enable)
            {
                indexAfter = indexBefore; // Keep index the same by default

                // When enabling, the option moves to the first disabled slot above it, which is
                // the end of the enabled prefix. Example: [Citrix✓, VMware✓, Local, RD, PPM, Env]
                // and enabling PPM at 4 finds index 2, giving [Citrix, VMware, PPM, Local, RD,
                // Env]. If no disabled option is above it, it stays put.
                for (var i = 0; i < indexBefore; i++)
                {
                    if (!ModeOptions[i].IsEnabled)
                    {
                        indexAfter = i; // Change the index if there is a disabled option that comes before this option
                        break;
                    }
                }
            }
            else
            {
                // When disabling, the target is just past the last still-enabled option. If this
                // was the last enabled option, or none remain enabled, it stays where it is.
                var indexOfEnabled = ModeOptions.FindLastIndex(x => x.IsEnabled);
                if (indexOfEnabled != -1)
                {
                    indexAfter = indexOfEnabled + 1; // Move the option to after the last enabled option
                }
                else
                {
                    indexAfter = indexBefore; // Don't move the option if there is no enabled option
                }
            }

            // Removing the option shifts every later item down one place, so a target beyond the
            // old position is decremented. Example: [A✓, B✓, C✓, D…] and disabling A gives target
            // 3, then 2 after removal, so the result is [B, C, A, D…].
            if (indexBefore != indexAfter)
            {
                ModeOptions.Remove(option);
                if (indexBefore < indexAfter)
                {
                    indexAfter--;
                }
                // The target can land past the end after removal. Example: all six enabled and the
                // first is disabled, so the target is 6, decremented to 5, while the count is 5.
                // In that case the option is appended.
                if (indexAfter > ModeOptions.Count - 1)
                {
                    ModeOptions.Add(option);
                }
                else
                {
                    ModeOptions.Insert(indexAfter, option);
                }
            }

            // Saves and re-renders after every toggle, even when the option did not move, because
            // the enabled set itself changed.
            ModeOptionsUpdated();
        }

        /// <summary>
        /// Swaps the option with the one above it. An index below 1 (the top, or not found) leaves
        /// the list unchanged.
        /// </summary>
        private void MoveOptionUp(VspaTerminalInfoModeOption option)
        {
            var index = ModeOptions.IndexOf(option);
            if (index < 1)
            {
                return;
            }

            // The option is removed first, so Insert at index - 1 places it directly above its
            // former neighbour.
            ModeOptions.Remove(option);
            ModeOptions.Insert(index - 1, option);
            ModeOptionsUpdated();
        }

        /// <summary>
        /// Swaps the option with the one below it. Nothing happens when it is already last.
        /// </summary>
        private void MoveOptionDown(VspaTerminalInfoModeOption option)
        {
            var index = ModeOptions.IndexOf(option);
            if (index >= ModeOptions.Count - 1)
            {
                return;
            }

            ModeOptions.Remove(option);
            // After removal the count drops by one. If the option was second to last, index + 1
            // equals the new count and it is appended. Example: six items, moving index 4 gives
            // count 5, so it is appended as the last item.
            if (index + 1 == ModeOptions.Count)
            {
                ModeOptions.Add(option);
            }
            else
            {
                ModeOptions.Insert(index + 1, option);
            }
            ModeOptionsUpdated();
        }

        /// <summary>
        /// Stores the enabled modes in list order as the model's TerminalInfoModes and requests a
        /// re-render so row order and button states follow. Disabled options are left out of the
        /// saved list.
        /// </summary>
        private void ModeOptionsUpdated()
        {
            Model.Vspa.TerminalInfoModes = [.. ModeOptions.Where(x => x.IsEnabled).Select(x => x.Mode)];
            StateHasChanged();
        }

        /// <summary>
        /// Unparsable values leave the stored address family unchanged, the same as
        /// OperationChanged.
        /// </summary>
        private void AddressFamilyChanged(ChangeEventArgs e)
        {
            if (Enum.TryParse<Configuration.VspaAddressFamily>(e.Value?.ToString() ?? string.Empty, out var value))
            {
                Model.Vspa.AddressFamily = value;
            }
        }

        /// <summary>
        /// Unparsable values leave the stored mapping type unchanged.
        /// </summary>
        private void MappingTypeChanged(ChangeEventArgs e)
        {
            if (Enum.TryParse<Configuration.VspaMappingType>(e.Value?.ToString() ?? string.Empty, out var value))
            {
                Model.Vspa.MappingType = value;
            }
        }

        /// <summary>
        /// Per-row view state for one terminal info mode. Display data and mode are set only at
        /// creation, while IsEnabled is the one mutable flag the form toggles.
        /// </summary>
        internal class VspaTerminalInfoModeOption
        {
            public string DisplayName { get; init; }
            public string ToolTip { get; init; }

            public Configuration.VspaTerminalInfoMode Mode { get; init; }

            /// <summary>
            /// True for modes included in the saved TerminalInfoModes. The list keeps these ahead
            /// of disabled ones.
            /// </summary>
            public bool IsEnabled { get; set; }

            /// <summary>
            /// Returns a new instance with the same text and mode and the given enabled state,
            /// which defaults to disabled. This is how working rows are made without changing the
            /// catalog entries.
            /// </summary>
            public VspaTerminalInfoModeOption CloneAndEnable(bool enable = false)
            {
                return new VspaTerminalInfoModeOption
                {
                    DisplayName = DisplayName,
                    ToolTip = ToolTip,
                    IsEnabled = enable,
                    Mode = Mode
                };
            }
        }
    }
}
