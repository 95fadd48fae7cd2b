/*
 * Renders and edits a settings page for look-and-feel customization, writing every change straight
 * into the Customization part of the ConfigModel passed in by a parent. The page has four
 * sections: themes, stylesheet URIs, localization string overrides, and UI options. All four are
 * built on every render, and only the current one is shown, using CSS classes. Themes and
 * stylesheets share one alert state (State plus AlertString), which their add and remove methods
 * set and which the render reads to pick a coloured message. The string editor keeps a reference
 * to the selected entry's per-language dictionary, so table edits land in the model directly.
 * OnInitialized must run before the first render so the stylesheet list is non-null and a string
 * is preselected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

/// <summary>
/// The markup is built by hand in BuildRenderTree. Each sequence number must stay fixed for its
/// position in the code so Blazor's diffing can match elements between renders, so don't renumber
/// one without keeping the others unique.
/// </summary>
public class CustomizationConfig : ComponentBase
{
    /// <summary>
    /// These four values are both the keys compared against CurrentSection and the keys looked up
    /// in L for the tab labels. Changing one changes the label lookup too.
    /// </summary>
    private const string ThemesSection = "Themes";
    private const string StylesheetsSection = "Stylesheets";
    private const string StringsSection = "Strings";
    private const string UiOptionsSection = "UI Options";

    // Shared
    ///<summary>
    /// The context. Passed from a parent element
    ///</summary>
    [Parameter] 
    public ConfigModel Model { get; set; } = null!;
    [Inject]
    private IStringLocalizer<ConfigLocalization> L { get; set; } = null!;
    /// <summary>
    /// G holds the shared strings, such as the Add and Delete labels, while L holds strings
    /// specific to this page.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization> G { get; set; } = null!;
    /// <summary>
    /// This is the only visible section. It starts on Themes, and SetSection is the only thing that
    /// changes it.
    /// </summary>
    private string CurrentSection { get; set; } = ThemesSection;
    /// <summary>
    /// Gives the tab whose section is current the "active" class, so exactly one pill is
    /// highlighted.
    /// </summary>
    private string GetNavClasses(string section) => CurrentSection == section ? "active" : string.Empty;
    /// <summary>
    /// Every section stays in the render tree. The current one gets d-flex and the rest get d-none,
    /// so input typed into a hidden section survives switching tabs.
    /// </summary>
    private string GetContentClasses(string section) => CurrentSection == section ? "d-flex" : "d-none";

    // Sections
    private void ShowThemes() => SetSection(ThemesSection);
    /// <summary>
    /// Each Show method is a parameterless handler for one tab's onclick. They all go through
    /// SetSection, so switching tabs also clears any alert.
    /// </summary>
    private void ShowStylesheets() => SetSection(StylesheetsSection);
    private void ShowStrings() => SetSection(StringsSection);
    private void ShowUiOptions() => SetSection(UiOptionsSection);

    // Stylesheets
    private string AlertString { get; set; } = string.Empty;
    /// <summary>
    /// Bound to the stylesheet text box. AddStylesheet clears it only after a successful add, so
    /// rejected input stays in the box for correction.
    /// </summary>
    private string StylesheetInput { get; set; } = string.Empty;
    /// <summary>
    /// Outcome of the last theme or stylesheet action, read by the alert switch at the end of
    /// BuildRenderTree. Unchecked has no case there, so it shows no alert.
    /// </summary>
    private enum UriState { Unchecked, Successful, Invalid, Blank, Removed, AlreadyAdded } 
    /// <summary>
    /// Shared by the Themes and Stylesheets sections. A theme action can therefore leave an alert
    /// that is still set when stylesheet inputs are edited, until SetSection resets it.
    /// </summary>
    private UriState State { get; set; } = UriState.Unchecked;

    // Strings
    private string NewString { get; set; } = null!;
    /// <summary>
    /// Key of the string whose localizations are shown in the table. It is only set together with
    /// SelectedStringLocalizations.
    /// </summary>
    private string SelectedString { get; set; } = null!;
    /// <summary>
    /// Stays null until a string has been selected. BuildRenderTree hides the selector and table
    /// while it is null, which also keeps GetStringLocalization from running on null.
    /// </summary>
    private Dictionary<string, string> SelectedStringLocalizations { get; set; } = null!;

    /// <summary>
    /// Prepares the model before the first render. Model must already be set by the parent, because
    /// it is dereferenced here.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        
        // Replaces a null stylesheet list with an empty one, so the foreach in the render and the
        // Contains and Add calls in AddStylesheet can rely on it.
        Model.Customization.Stylesheets ??= [];

        // Preselects the first existing string so the localization table is visible at once. With
        // no strings, the selection stays null and only the add box is shown.
        if (Model.Customization.Strings.Count > 0)
        {
            var first = Model.Customization.Strings.First();
            SelectLocalizationString(first.Key);
        }
    }

    /// <summary>
    /// Emits the whole page in a fixed order: the tab list, the four section containers, then one
    /// alert after them. Because the alert sits outside the sections, it shows whichever tab is
    /// active.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Section navigation
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "nav nav-pills nav-fill mt-2 border rounded surface-2");

        builder.OpenElement(2, "li");
        builder.AddAttribute(3, "class", "nav-item");
        builder.OpenElement(4, "a");
        builder.AddAttribute(5, "class", "nav-link " + GetNavClasses(ThemesSection));
        // An EventCallback created with this as the receiver re-renders the component after the
        // handler runs, so the new active tab and section appear without calling StateHasChanged
        // by hand.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowThemes));
        builder.AddContent(7, L[ThemesSection]);
        builder.CloseElement();
        builder.CloseElement();
        // Whitespace markup between the list items keeps the spacing that inline elements would
        // have in template markup.
        builder.AddMarkupContent(8, "\n    ");

        builder.OpenElement(9, "li");
        builder.AddAttribute(10, "class", "nav-item");
        builder.OpenElement(11, "a");
        builder.AddAttribute(12, "class", "nav-link " + GetNavClasses(StylesheetsSection));
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowStylesheets));
        builder.AddContent(14, L[StylesheetsSection]);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(15, "\n    ");

        builder.OpenElement(16, "li");
        builder.AddAttribute(17, "class", "nav-item");
        builder.OpenElement(18, "a");
        builder.AddAttribute(19, "class", "nav-link " + GetNavClasses(StringsSection));
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowStrings));
        builder.AddContent(21, L[StringsSection]);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n    ");

        builder.OpenElement(23, "li");
        builder.AddAttribute(24, "class", "nav-item");
        builder.OpenElement(25, "a");
        builder.AddAttribute(26, "class", "nav-link " + GetNavClasses(UiOptionsSection));
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowUiOptions));
        builder.AddContent(28, L[UiOptionsSection]);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(29, "\n\n");

        // Themes section
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "id", "custom-themes");
        // The section visibility class comes first, followed by the layout classes. When visible
        // it is d-flex, so flex-column then takes effect.
        builder.AddAttribute(32, "class", GetContentClasses(ThemesSection) + " flex-column px-2 my-3 overflow-auto");
        builder.OpenElement(33, "span");
        builder.AddContent(34, L[ThemesSection]);
        builder.CloseElement();
        builder.AddMarkupContent(35, "\n    ");

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "id", "custom-themes-add-theme");
        builder.AddAttribute(38, "class", "d-flex flex-column mb-3");
        builder.OpenElement(39, "label");
        builder.AddAttribute(40, "class", "mb-0");
        builder.AddContent(41, L["Add a new theme"]);
        builder.CloseElement();
        builder.AddMarkupContent(42, "\n        ");

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "d-flex flex-row align-items-center");
        builder.OpenElement(45, "label");
        builder.AddAttribute(46, "class", "mr-2");
        builder.AddContent(47, L["Name"]);
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n            ");

        builder.OpenElement(49, "input");
        builder.AddAttribute(50, "type", "text");
        builder.AddAttribute(51, "class", "form-control w-50 mr-3");
        // Pressing Enter in either theme box calls AddTheme with the current bound values, the
        // same as clicking the Add button.
        builder.AddAttribute(52, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e =>
        {
            if (e.Key == "Enter")
                AddTheme(ThemeNameInput, ThemePathInput);
        }));
        // This and the next two calls are the manual form of two-way binding. The value is
        // formatted from the property, onchange writes the new text back through a binder, and
        // SetUpdatesAttributeName tells the renderer that the event updates "value".
        builder.AddAttribute(53, "value", BindConverter.FormatValue(ThemeNameInput));
        builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, value => ThemeNameInput = value, ThemeNameInput));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(55, "\n            ");

        builder.OpenElement(56, "label");
        builder.AddAttribute(57, "class", "mr-2");
        builder.AddContent(58, L["Path"]);
        builder.CloseElement();
        builder.AddMarkupContent(59, "\n            ");

        builder.OpenElement(60, "input");
        builder.AddAttribute(61, "type", "text");
        builder.AddAttribute(62, "class", "form-control mr-2");
        builder.AddAttribute(63, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e =>
        {
            if (e.Key == "Enter")
                AddTheme(ThemeNameInput, ThemePathInput);
        }));
        builder.AddAttribute(64, "value", BindConverter.FormatValue(ThemePathInput));
        builder.AddAttribute(65, "onchange", EventCallback.Factory.CreateBinder(this, value => ThemePathInput = value, ThemePathInput));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(66, "\n            ");

        builder.OpenElement(67, "button");
        builder.AddAttribute(68, "class", "btn btn-primary");
        builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddTheme(ThemeNameInput, ThemePathInput)));
        builder.AddContent(70, G["Add"]);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(71, "\n    ");

        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "d-flex flex-column");
        builder.OpenElement(74, "div");
        builder.AddAttribute(75, "id", "custom-themes-active-theme");
        builder.AddAttribute(76, "class", "d-flex flex-row align-items-center");
        builder.OpenElement(77, "label");
        builder.AddAttribute(78, "class", "mr-2");
        builder.AddContent(79, L["Active Theme"]);
        builder.AddContent(80, ":");
        builder.CloseElement();
        builder.AddMarkupContent(81, "\n            ");

        // The select is not bound with a binder. Its value attribute is set from ActiveTheme, and
        // the onchange handler below writes the chosen option's value back.
        builder.OpenElement(82, "select");
        builder.AddAttribute(83, "class", "form-control w-auto");
        builder.AddAttribute(84, "value", Model.Customization.ActiveTheme);
        builder.AddAttribute(85, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            // The option values are theme keys, so ActiveTheme always receives the name of a theme
            // listed in Themes when the change happens.
            Model.Customization.ActiveTheme = e.Value.ToString()!;
        }));
        // Options reuse the same sequence numbers on each loop pass. This is the normal pattern
        // for repeated content and needs no key for plain options.
        foreach (var option in Model.Customization.Themes)
        {
            builder.OpenElement(86, "option");
            builder.AddAttribute(87, "value", option.Key);
            builder.AddContent(88, option.Key);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(89, "\n        ");

        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "id", "custom-themes-theme-list");
        builder.AddAttribute(92, "class", "d-flex flex-column mt-3 overflow-auto");
        // Each theme is drawn as a chip. Its path is shown only as the hover title, and its name
        // is the visible text.
        foreach (var theme in Model.Customization.Themes)
        {
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "input-chip d-inline-flex align-items-center mr-auto mb-2 overflow-hidden");
            builder.AddMarkupContent(95, "<span class=\"bi bi-palette-fill ml-2 mr-2\"></span>\n                    ");
            builder.OpenElement(96, "span");
            builder.AddAttribute(97, "class", "mr-3 overflow-hidden");
            builder.AddAttribute(98, "title", theme.Value);
            builder.AddContent(99, theme.Key);
            builder.CloseElement();
            // The theme named "Default" gets no delete icon, so it can't be removed from this
            // page.
            if (theme.Key != "Default")
            {
                builder.OpenElement(100, "span");
                builder.AddAttribute(101, "class", "delete bi bi-x-circle-fill mr-1");
                builder.AddAttribute(102, "title", G["Delete"]);
                // The foreach variable is a fresh copy on each iteration, so each lambda removes
                // its own theme key rather than the last one in the loop.
                builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RemoveTheme(theme.Key)));
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(104, "\n\n");

        // Stylesheets section
        builder.OpenElement(105, "div");
        builder.AddAttribute(106, "id", "custom-styles");
        // Same show and hide scheme as the Themes container, keyed on StylesheetsSection.
        builder.AddAttribute(107, "class", GetContentClasses(StylesheetsSection) + " flex-column px-2 my-3 overflow-auto");
        builder.OpenElement(108, "span");
        builder.AddContent(109, L["Custom stylesheet URIs"]);
        builder.CloseElement();
        builder.AddMarkupContent(110, "\n    ");

        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "id", "custom-styles-add-stylesheet");
        builder.AddAttribute(113, "class", "d-flex flex-column");
        builder.OpenElement(114, "label");
        builder.AddContent(115, L["Add a new stylesheet"]);
        builder.CloseElement();
        builder.AddMarkupContent(116, "\n        ");

        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "class", "d-flex flex-row");
        builder.OpenElement(119, "input");
        builder.AddAttribute(120, "type", "text");
        builder.AddAttribute(121, "class", "form-control w-75");
        // Enter in the stylesheet box runs the same validation as the Add button.
        builder.AddAttribute(122, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e =>
        {
            if (e.Key == "Enter")
                AddStylesheet(StylesheetInput);
        }));
        builder.AddAttribute(123, "value", BindConverter.FormatValue(StylesheetInput));
        builder.AddAttribute(124, "onchange", EventCallback.Factory.CreateBinder(this, value => StylesheetInput = value, StylesheetInput));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(125, "\n            ");

        builder.OpenElement(126, "button");
        builder.AddAttribute(127, "class", "btn btn-primary ml-2");
        builder.AddAttribute(128, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddStylesheet(StylesheetInput)));
        builder.AddContent(129, G["Add"]);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(130, "\n    ");

        builder.OpenElement(131, "div");
        builder.AddAttribute(132, "id", "custom-styles-stylesheet-list");
        builder.AddAttribute(133, "class", "d-flex flex-column mt-2");
        // Stylesheets is non-null here because OnInitialized replaced a null list with an empty
        // one.
        foreach (var style in Model.Customization.Stylesheets)
        {
            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "input-chip d-inline-flex align-items-center mr-auto mb-2 overflow-hidden");
            builder.AddMarkupContent(136, "<span class=\"bi bi-palette-fill ml-2 mr-2\"></span>\n                ");
            builder.OpenElement(137, "span");
            builder.AddAttribute(138, "class", "mr-3 overflow-hidden");
            builder.AddContent(139, style);
            builder.CloseElement();
            builder.AddMarkupContent(140, "\n                ");
            builder.OpenElement(141, "span");
            builder.AddAttribute(142, "class", "delete bi bi-x-circle-fill mr-1");
            builder.AddAttribute(143, "title", G["Delete"]);
            // Captures this chip's stylesheet string, so the click removes that exact entry from
            // the list.
            builder.AddAttribute(144, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RemoveStylesheet(style)));
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(145, "\n\n");

        // Strings section
        builder.OpenElement(146, "div");
        builder.AddAttribute(147, "id", "custom-strings");
        // This section uses overflow-hidden instead of overflow-auto, and the table container
        // inside it scrolls on its own.
        builder.AddAttribute(148, "class", GetContentClasses(StringsSection) + " flex-column px-2 my-3 overflow-hidden");
        builder.OpenElement(149, "span");
        builder.AddContent(150, L["Customize localization strings"]);
        builder.CloseElement();
        builder.AddMarkupContent(151, "\n    ");

        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "id", "custom-strings-add-string");
        builder.AddAttribute(154, "class", "d-flex flex-column");
        builder.OpenElement(155, "label");
        builder.AddContent(156, L["Add a new string"]);
        builder.CloseElement();
        builder.AddMarkupContent(157, "\n        ");

        builder.OpenElement(158, "div");
        builder.AddAttribute(159, "class", "d-flex flex-row");
        builder.OpenElement(160, "input");
        builder.AddAttribute(161, "type", "text");
        builder.AddAttribute(162, "class", "form-control w-50");
        // Enter or the Add button both call AddNewString. Unlike themes and stylesheets, a
        // rejected string produces no alert.
        builder.AddAttribute(163, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e =>
        {
            if (e.Key == "Enter")
                AddNewString(NewString);
        }));
        builder.AddAttribute(164, "value", BindConverter.FormatValue(NewString));
        builder.AddAttribute(165, "onchange", EventCallback.Factory.CreateBinder(this, value => NewString = value, NewString));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(166, "\n            ");

        builder.OpenElement(167, "button");
        builder.AddAttribute(168, "class", "btn btn-primary ml-2");
        builder.AddAttribute(169, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddNewString(NewString)));
        builder.AddContent(170, G["Add"]);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // The selector and table appear only after SelectLocalizationString has succeeded once,
        // through initialization, adding a string, or picking one.
        if (SelectedStringLocalizations != null)
        {
            builder.OpenElement(171, "div");
            builder.AddAttribute(172, "id", "custom-strings-select-string");
            builder.AddAttribute(173, "class", "d-flex flex-row align-items-center mt-3");
            builder.OpenElement(174, "label");
            builder.AddContent(175, L["Localization strings for"]);
            builder.CloseElement();
            builder.AddMarkupContent(176, "\n            ");

            builder.OpenElement(177, "select");
            builder.AddAttribute(178, "class", "form-control w-auto ml-2");
            builder.AddAttribute(179, "value", SelectedString);
            // Changing the selected string rebinds the table to that string's dictionary through
            // LocalizationStringChanged.
            builder.AddAttribute(180, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, LocalizationStringChanged));
            foreach (var entry in Model.Customization.Strings)
            {
                builder.OpenElement(181, "option");
                builder.AddAttribute(182, "value", entry.Key);
                builder.AddContent(183, entry.Key);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(184, "\n        ");

            builder.OpenElement(185, "div");
            builder.AddAttribute(186, "id", "custom-strings-local-table");
            builder.AddAttribute(187, "class", "d-flex flex-column mt-2 p-2 overflow-auto");
            builder.OpenElement(188, "table");
            builder.AddAttribute(189, "class", "table table-striped");
            builder.OpenElement(190, "tbody");
            // One table row per supported language. Each row edits the selected string's text for
            // that language.
            foreach (var lang in SupportedLanguages.Languages)
            {
                // The "Automatic" language is stored under the empty-string key and labelled
                // "Default". For example, its row reads and writes
                // SelectedStringLocalizations[""], while any other language uses its own Value as
                // the key.
                var isAutomatic = lang.Value == "Automatic";
                var langKey = isAutomatic ? "" : lang.Value;

                builder.OpenElement(191, "tr");
                builder.OpenElement(192, "th");
                builder.AddAttribute(193, "class", "col-3 align-middle");
                builder.OpenElement(194, "span");
                builder.AddAttribute(195, "class", "w-auto");
                builder.AddContent(196, isAutomatic ? L["Default"] : L[lang.Text]);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(197, "\n                            ");

                builder.OpenElement(198, "td");
                builder.OpenElement(199, "input");
                builder.AddAttribute(200, "type", "text");
                builder.AddAttribute(201, "class", "form-control");
                // A missing key shows as an empty box rather than failing, because
                // GetStringLocalization falls back to an empty string.
                builder.AddAttribute(202, "value", GetStringLocalization(langKey));
                // langKey is declared inside the loop body, so each row's handler writes to its
                // own language key.
                builder.AddAttribute(203, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnStringLocalizationChanged(e, langKey)));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(204, "\n\n");

        // UI options section
        builder.OpenElement(205, "div");
        builder.AddAttribute(206, "id", "custom-ui-options");
        // No overflow class is added here, unlike the other sections, because this section holds
        // only a single checkbox row.
        builder.AddAttribute(207, "class", GetContentClasses(UiOptionsSection) + " flex-column px-2");
        builder.OpenElement(208, "div");
        builder.AddAttribute(209, "id", "custom-ui-options-printer-install");
        builder.AddAttribute(210, "class", "mr-auto");
        builder.OpenElement(211, "label");
        builder.AddContent(212, L["Printer Install"]);
        builder.CloseElement();
        builder.AddMarkupContent(213, "\n        ");

        builder.OpenElement(214, "label");
        builder.AddAttribute(215, "class", "selectable clickable px-2 py-1 mt-0 ml-3 mr-auto d-flex flex-row align-items-center");
        builder.AddAttribute(216, "title", L["Determine whether the user has access to the Show Details button for displaying the full printer install log (Windows only)."]);
        builder.OpenElement(217, "input");
        builder.AddAttribute(218, "type", "checkbox");
        // Checkbox two-way binding: "checked" is formatted from the bool, and the binder writes
        // the new bool straight into PrinterInstall.AllowShowDetails.
        builder.AddAttribute(219, "checked", BindConverter.FormatValue(Model.Customization.PrinterInstall.AllowShowDetails));
        builder.AddAttribute(220, "onchange", EventCallback.Factory.CreateBinder(this,
            value => Model.Customization.PrinterInstall.AllowShowDetails = value,
            Model.Customization.PrinterInstall.AllowShowDetails));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(221, "\n            ");
        builder.OpenElement(222, "span");
        builder.AddAttribute(223, "class", "font-weight-normal ml-2");
        builder.AddContent(224, L["Allow Show Details"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Alerts
        switch (State)
        {
            // Invalid and Blank share one red alert, with the text chosen by which of the two it
            // is. AddTheme also sets Invalid for an empty name or path, so a theme error shows
            // this same alert.
            case UriState.Invalid:
            case UriState.Blank:
                builder.OpenElement(225, "div");
                builder.AddAttribute(226, "class", "alert alert-danger my-3 mr-auto");
                builder.AddAttribute(227, "role", "alert");
                builder.AddContent(228, State == UriState.Invalid ? L["Invalid stylesheet URI."] : L["Stylesheet URI is blank."]);
                builder.CloseElement();
                break;
            case UriState.Successful:
                builder.OpenElement(229, "div");
                builder.AddAttribute(230, "class", "alert alert-success my-3 mr-auto");
                builder.AddAttribute(231, "role", "alert");
                builder.AddContent(232, L["{0} has been added.", AlertString]);
                builder.CloseElement();
                break;
            case UriState.Removed:
                builder.OpenElement(233, "div");
                builder.AddAttribute(234, "class", "alert alert-info my-3 mr-auto");
                builder.AddAttribute(235, "role", "alert");
                builder.AddContent(236, L["{0} has been removed.", AlertString]);
                builder.CloseElement();
                break;
            case UriState.AlreadyAdded:
                builder.OpenElement(237, "div");
                builder.AddAttribute(238, "class", "alert alert-warning my-3 mr-auto");
                builder.AddAttribute(239, "role", "alert");
                builder.AddContent(240, L["{0} has already been added.", AlertString]);
                builder.CloseElement();
                break;
        }
    }

    /// <summary>
    /// Used by every tab click. It resets the alert so a message from one section does not follow
    /// the user into another.
    /// </summary>
    private void SetSection(string section)
    {
        CurrentSection = section;
        State = UriState.Unchecked;
        AlertString = string.Empty;
    }

    /// Themes

    private string ThemeNameInput { get; set; } = string.Empty;
    /// <summary>
    /// Bound to the theme path box. Like ThemeNameInput, AddTheme clears it only on success.
    /// </summary>
    private string ThemePathInput { get; set; } = string.Empty;

    /// <summary>
    /// Validates and adds one theme, setting State and AlertString for the alert. Order of checks:
    /// both fields present, then name not already used, then add. The path is not checked as a URI,
    /// unlike stylesheets.
    /// </summary>
    private void AddTheme(string themeName, string themePath)
    {
        // AlertString is set before validation so the AlreadyAdded alert can name the duplicate
        // theme.
        AlertString = themeName;

        if (string.IsNullOrEmpty(themeName) ||
            string.IsNullOrEmpty(themePath))
        {
            State = UriState.Invalid;
            return;
        }
        // Theme names are dictionary keys, so a duplicate name is reported instead of letting Add
        // throw.
        if (Model.Customization.Themes.ContainsKey(themeName))
        {
            State = UriState.AlreadyAdded;
            return;
        }
        
        Model.Customization.Themes.Add(themeName, themePath);
        // Both inputs are cleared only after a successful add, so the boxes are empty for the next
        // theme.
        ThemeNameInput = ThemePathInput = string.Empty;
        State = UriState.Successful;
    }
    
    /// <summary>
    /// Removing a name that isn't present is harmless, because Dictionary.Remove then just returns
    /// false. The Removed alert is still shown.
    /// </summary>
    private void RemoveTheme(string theme)
    {
        Model.Customization.Themes.Remove(theme);
        State = UriState.Removed;
        AlertString = theme;
    }

    /// Styles

    private void AddStylesheet(string stylesheet)
    {
        AlertString = stylesheet;

        if (string.IsNullOrEmpty(stylesheet))
        {
            State = UriState.Blank;
            return;
        }

        if (!Uri.TryCreate(stylesheet, UriKind.Absolute, out _))
        {
            State = UriState.Invalid;
            return;
        }

        // A duplicate check on the exact string, so two spellings of the same URI that differ in
        // text are both kept.
        if (Model.Customization.Stylesheets.Contains(stylesheet))
        {
            State = UriState.AlreadyAdded;
            return;
        }

        Model.Customization.Stylesheets.Add(stylesheet);
        // Clears the input only on success. Blank, invalid or duplicate input stays visible next
        // to its alert.
        StylesheetInput = string.Empty;
        State = UriState.Successful;
    }

    /// <summary>
    /// Removes the first matching entry and reports it with the info alert, naming the removed URI.
    /// </summary>
    private void RemoveStylesheet(string stylesheet)
    {
        Model.Customization.Stylesheets.Remove(stylesheet);
        State = UriState.Removed;
        AlertString = stylesheet;
    }

    /// Strings

    private void LocalizationStringChanged(ChangeEventArgs e)
    {
        // The option values are the keys of Strings, so the lookup in SelectLocalizationString
        // normally finds the entry.
        SelectLocalizationString(e.Value.ToString()!);
    }

    /// <summary>
    /// Adds an override key with an empty per-language dictionary and makes it the selected string.
    /// Empty or already existing names are ignored without any message.
    /// </summary>
    private void AddNewString(string newString)
    {
        // The input is cleared before validation, so even a rejected name disappears from the box.
        NewString = string.Empty;
        if (string.IsNullOrEmpty(newString)
            || Model.Customization.Strings.ContainsKey(newString))
            return;

        // The new entry starts with no languages, so every row in the table shows an empty box
        // until text is entered.
        Model.Customization.Strings.Add(newString, []);
        SelectLocalizationString(newString);
    }

    /// <summary>
    /// Points the table at an existing entry. If the key is missing, or its dictionary is null, the
    /// previous selection is kept unchanged.
    /// </summary>
    private void SelectLocalizationString(string selectedString)
    {
        // TryGetValue leaves localizations null when the key is absent, which the null check below
        // treats the same as a null stored value.
        Model.Customization.Strings.TryGetValue(selectedString, out var localizations);
        if (localizations == null)
            return;

        SelectedString = selectedString;
        // This holds the same dictionary object stored in the model, not a copy, so edits made
        // through it change Model.Customization.Strings directly.
        SelectedStringLocalizations = localizations;
    }

    /// <summary>
    /// Only called while rendering the table, which happens only when SelectedStringLocalizations
    /// is non-null. A language with no entry shows as an empty string.
    /// </summary>
    private string GetStringLocalization(string lang) =>
        SelectedStringLocalizations.TryGetValue(lang, out var value) ? value : string.Empty;

    /// <summary>
    /// Writes the edited text for one language into the selected string's dictionary, adding the
    /// key if it's new.
    /// </summary>
    private void OnStringLocalizationChanged(ChangeEventArgs e, string lang)
    {
        // Clearing a box stores an empty string under that language rather than removing the key.
        SelectedStringLocalizations[lang] = e.Value.ToString()!;
    }
}
