/*
 * Renders, through a hand-built Blazor render tree, an editor for one service's logging settings:
 * a description, drop-downs for minimum level and rolling interval, a bounded retention-count
 * input and, when allowed, a table of per-context level overrides. Level, interval and retention
 * edits are written straight into the bound Config object as they happen. Overrides are edited in
 * a separate working list and copied into Config only when the parent calls Apply. OnInitialized
 * seeds that working state from Config and appends one blank override row, and each row's entry
 * callback appends another blank row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using Serilog;
using Serilog.Events;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

public class IndividualLogConfig : ComponentBase
{
    [Inject]
    private IStringLocalizer<ConfigLocalization> L
    {
        get;
        set;
    }

    [Inject]
    private IStringLocalizer<Localization> G
    {
        get;
        set;
    }

    /// <summary>
    /// Edited in place by the change handlers. A null value is replaced in OnInitialized by a fresh
    /// instance, which the parent's own reference does not point to.
    /// </summary>
    [Parameter]
    public ServiceLoggingConfiguration Config { get; set; }

    [Parameter]
    public string Description { get; set; }

    /// <summary>
    /// When false, the overrides table is not rendered and Apply returns without touching
    /// Config.Overrides.
    /// </summary>
    [Parameter]
    public bool IsOverridesAllowed { get; set; } = true;

    /// <summary>
    /// Current text of the level select, passed as SelectedValue to every option. Config.Level is
    /// only updated when this text parses as a LogEventLevel.
    /// </summary>
    private string LogLevel
    {
        get;
        set;
    }

    /// <summary>
    /// Same role as LogLevel, for the rolling-interval select and Config.RollingInterval.
    /// </summary>
    private string Interval
    {
        get;
        set;
    }

    /// <summary>
    /// Last message reported by the retention input. Null or empty hides the alert.
    /// </summary>
    private string RetentionError
    {
        get;
        set;
    }

    /// <summary>
    /// Working copy of the overrides: the existing entries sorted, followed by blank rows for new
    /// entries. Only Apply moves it back into Config.
    /// </summary>
    private List<LogLevelOverride> LevelOverrides
    {
        get;
        set;
    } = new();

    /// <summary>
    /// Bounds handed to LimitedIntegerInput for the retention count: 1 to 9999, default 7.
    /// </summary>
    private static readonly IntegerValueLimits RetentionLimits = new()
    {
        IsEditable = true,
        MinValue = 1,
        MaxValue = 9999,
        DefaultValue = 7
    };

    /// <summary>
    /// Sequence numbers are fixed per source position, as Blazor's diffing expects. New elements
    /// need new unique constants, and the repeated number inside the overrides loop is normal for a
    /// loop body.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Description
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row");
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "my-2");
        builder.AddContent(4, Description);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(5, "\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex flex-row");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

        // Log level
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "log-level mr-auto");
        builder.AddAttribute(12, "title", L["Specifies the level of detail to log."].Value);
        builder.OpenElement(13, "label");
        builder.AddContent(14, L["Log Level"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(15, "\n            ");
        builder.OpenElement(16, "select");
        builder.AddAttribute(17, "class", "form-control w-auto");
        // Created with this component as receiver, so Blazor re-renders the component after
        // LogLevelChanged runs.
        builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, LogLevelChanged));

        builder.OpenComponent<SelectOption>(19);
        // Option values are LogEventLevel names, which is exactly what LogLevelChanged parses back
        // with Enum.TryParse.
        builder.AddComponentParameter(20, "Value", LogEventLevel.Fatal.ToString());
        builder.AddComponentParameter(21, "Text", L["Fatal"].Value);
        builder.AddComponentParameter(22, "SelectedValue", LogLevel);
        builder.CloseComponent();
        builder.AddMarkupContent(23, "\n                ");

        builder.OpenComponent<SelectOption>(24);
        builder.AddComponentParameter(25, "Value", LogEventLevel.Error.ToString());
        // This caption comes from the shared localizer G, while the other captions use L.
        builder.AddComponentParameter(26, "Text", G["Error"].Value);
        builder.AddComponentParameter(27, "SelectedValue", LogLevel);
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\n                ");

        builder.OpenComponent<SelectOption>(29);
        builder.AddComponentParameter(30, "Value", LogEventLevel.Warning.ToString());
        builder.AddComponentParameter(31, "Text", L["Warning"].Value);
        builder.AddComponentParameter(32, "SelectedValue", LogLevel);
        builder.CloseComponent();
        builder.AddMarkupContent(33, "\n                ");

        builder.OpenComponent<SelectOption>(34);
        builder.AddComponentParameter(35, "Value", LogEventLevel.Information.ToString());
        builder.AddComponentParameter(36, "Text", L["Information"].Value);
        builder.AddComponentParameter(37, "SelectedValue", LogLevel);
        builder.CloseComponent();
        builder.AddMarkupContent(38, "\n                ");

        builder.OpenComponent<SelectOption>(39);
        builder.AddComponentParameter(40, "Value", LogEventLevel.Debug.ToString());
        builder.AddComponentParameter(41, "Text", L["Debug"].Value);
        builder.AddComponentParameter(42, "SelectedValue", LogLevel);
        builder.CloseComponent();
        builder.AddMarkupContent(43, "\n                ");

        builder.OpenComponent<SelectOption>(44);
        builder.AddComponentParameter(45, "Value", LogEventLevel.Verbose.ToString());
        builder.AddComponentParameter(46, "Text", L["Verbose"].Value);
        builder.AddComponentParameter(47, "SelectedValue", LogLevel);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n\n        ");

        // Rolling interval
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "log-rolling-interval mr-auto");
        builder.AddAttribute(51, "title", L["Specifies the frequency at which a new log file should be created."].Value);
        builder.OpenElement(52, "label");
        builder.AddContent(53, L["Rolling Interval"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(54, "\n            ");
        builder.OpenElement(55, "select");
        builder.AddAttribute(56, "class", "form-control w-auto");
        // Same pattern as the level select: the handler parses the chosen text back into Config.
        builder.AddAttribute(57, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, RollingIntervalChanged));

        builder.OpenComponent<SelectOption>(58);
        // Option values are RollingInterval names, matching what RollingIntervalChanged parses.
        builder.AddComponentParameter(59, "Value", RollingInterval.Infinite.ToString());
        builder.AddComponentParameter(60, "Text", L["Never (always write to the same file)"].Value);
        builder.AddComponentParameter(61, "SelectedValue", Interval);
        builder.CloseComponent();
        builder.AddMarkupContent(62, "\n                ");

        builder.OpenComponent<SelectOption>(63);
        builder.AddComponentParameter(64, "Value", RollingInterval.Month.ToString());
        builder.AddComponentParameter(65, "Text", L["Every Month"].Value);
        builder.AddComponentParameter(66, "SelectedValue", Interval);
        builder.CloseComponent();
        builder.AddMarkupContent(67, "\n                ");

        builder.OpenComponent<SelectOption>(68);
        builder.AddComponentParameter(69, "Value", RollingInterval.Day.ToString());
        builder.AddComponentParameter(70, "Text", L["Every Day"].Value);
        builder.AddComponentParameter(71, "SelectedValue", Interval);
        builder.CloseComponent();
        builder.AddMarkupContent(72, "\n                ");

        builder.OpenComponent<SelectOption>(73);
        builder.AddComponentParameter(74, "Value", RollingInterval.Hour.ToString());
        builder.AddComponentParameter(75, "Text", L["Every Hour"].Value);
        builder.AddComponentParameter(76, "SelectedValue", Interval);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(77, "\n\n        ");

        // Retention count
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "log-retention-count mr-auto");
        builder.AddAttribute(80, "title", L["Specifies how many log files to keep."].Value);
        builder.OpenElement(81, "label");
        builder.AddContent(82, L["Retention Count"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(83, "\n            ");
        builder.OpenComponent<LimitedIntegerInput>(84);
        // Bound directly to Config rather than to a local copy. RetentionChanged writes the new
        // value back into the same property.
        builder.AddComponentParameter(85, "Value", Config.RetentionCount);
        builder.AddComponentParameter(86, "Limits", RetentionLimits);
        builder.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<int>(this, RetentionChanged));
        builder.AddComponentParameter(88, "ErrorChanged", EventCallback.Factory.Create<string>(this, RetentionErrorChanged));
        builder.CloseComponent();

        // The alert exists only while RetentionErrorChanged has reported non-empty text.
        if (!string.IsNullOrEmpty(RetentionError))
        {
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "alert alert-danger my-3");
            builder.AddAttribute(91, "role", "alert");
            builder.AddContent(92, RetentionError);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(93, "\n\n    ");

        // Level overrides
        builder.OpenElement(94, "div");
        builder.AddAttribute(95, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

        if (IsOverridesAllowed)
        {
            builder.OpenElement(96, "label");
            builder.AddContent(97, L["Log Level Overrides"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n            ");
            builder.OpenElement(99, "table");
            builder.OpenElement(100, "thead");
            builder.OpenElement(101, "tr");
            builder.OpenElement(102, "th");
            builder.AddContent(103, L["Context"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(104, "\n                        ");
            builder.OpenElement(105, "th");
            builder.AddContent(106, L["Log Level"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(107, "\n                ");
            builder.OpenElement(108, "tbody");

            // The rows have no key, so Blazor matches them to existing row components by position
            // on each render.
            foreach (var levelOverride in LevelOverrides)
            {
                builder.OpenComponent<LogLevelOverrideRow>(109);
                builder.AddComponentParameter(110, "Model", levelOverride);
                // Every row reports entry through the same handler, which appends another blank
                // row.
                builder.AddComponentParameter(111, "ValueEntered", EventCallback.Factory.Create(this, OverrideValueEntered));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // OnInitialized runs once per component instance, so a Config passed in later by the
        // parent is not reloaded into LogLevel, Interval or LevelOverrides.
        Config ??= new ServiceLoggingConfiguration();

        LogLevel     = Config.Level.ToString();
        Interval     = Config.RollingInterval.ToString();

        // Each key/value pair of Config.Overrides becomes one editable row. The Sort that follows
        // uses LogLevelOverride's own ordering.
        LevelOverrides.AddRange(Config.Overrides.Select(kvp => {return new LogLevelOverride(kvp);}));
        LevelOverrides.Sort();             // Sort existing Overrides, then add a new blank Override for user entry
        LevelOverrides.Add(new LogLevelOverride());
    }

    private void LogLevelChanged(ChangeEventArgs e)
    {
        // A null select value leaves LogLevel null, TryParse then fails and Config.Level keeps its
        // previous value.
        LogLevel = e.Value?.ToString();
        if (Enum.TryParse(LogLevel, out LogEventLevel level))
        {
            Config.Level = level;
        }
    }

    private void RollingIntervalChanged(ChangeEventArgs e)
    {
        // Unparsable or null text only changes the displayed selection, not
        // Config.RollingInterval.
        Interval = e.Value?.ToString();
        if (Enum.TryParse(Interval, out RollingInterval interval))
        {
            Config.RollingInterval = interval;
        }
    }

    private void RetentionChanged(int retentionCount)
    {
        // Stored as received. The only bounds are those in RetentionLimits handed to the input
        // component.
        Config.RetentionCount = retentionCount;
        StateHasChanged();      // Call StateHasChanged to ensure error display
    }

    private void RetentionErrorChanged(string error)
    {
        // This handler is invoked by the child input, so StateHasChanged is called explicitly to
        // add or remove the alert.
        RetentionError = error;
        StateHasChanged();
    }

    private void OverrideValueEntered()
    {
        // Each call appends exactly one blank row, whichever row fired. For example, rows [A,
        // blank] become [A, blank, blank] after one entry.
        LevelOverrides.Add(new LogLevelOverride());
        StateHasChanged();
    }

    /// <summary>
    /// Apply Level Overrides to Configuration Object
    /// </summary>
    public void Apply()
    {
        // With overrides disabled, any overrides already in Config are left untouched.
        if (!IsOverridesAllowed)
        {
            return;
        }

        // Clearing first lets removed or no-longer-valid rows drop out. For example, Config
        // holding {A: Debug} with A's row now invalid ends up with no overrides.
        Config.Overrides.Clear();

        foreach (var context in LevelOverrides.Where(o => {return o.IsValid;}))
        {
            // Assigning through the indexer means that when two valid rows share a Context, the
            // later row's level is the one kept.
            Config.Overrides[context.Context] = Enum.Parse<LogEventLevel>(context.Level);
        }
    }
}
