/*
 * Renders a large modal dialog that shows one print job's properties and spool timestamps. It
 * wraps a ConfirmationModalDialog and builds the dialog's header and body fragments by hand. A
 * parent supplies the job through UpdateJob; until then the body stays empty. The body holds two
 * titled sections, each a striped table whose rows come from label/value cell pairs built by
 * AddField and AddFieldContent. Timestamps use a date format loaded once at initialization, and
 * the single Close option is routed to the parent's OnOptionChosenAsync callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobDetailsDialog : ComponentBase
{
    /// <summary>
    /// Raw markup placed before the label of each second-column field, so the two fields in a row
    /// are visually separated.
    /// </summary>
    private const string Delineator = "<span class=\"delineator mr-3\"></span>";
    private const string SectionBodyClass = "d-flex flex-column surface-2 rounded p-2";

    public string DialogId => "job-details-dialog";

    [Parameter]
    public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }
    [Inject]
    private ILogger<JobsDisplayComponent> Logger { get; set; }
    [Inject]
    private IPreferencesService PreferencesService { get; set; }

    /// <summary>
    /// The only button the dialog offers; it is passed as the Options parameter on every render.
    /// </summary>
    private List<ConfirmationDialogOption> _dialogOptions =
    [
        new ()
        {
            ButtonType = ConfirmationButtonType.Ok,
            ButtonLabel = "Close"
        }
    ];

    private ConfirmationModalDialog _dialog;
    /// <summary>
    /// Stays null until OnInitializedAsync finishes loading the user's preference.
    /// </summary>
    private string _dateTimeFormat;

    private VpsxPrintJob Job { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _dateTimeFormat = await PreferencesService.GetDateTimeFormatAsync();
    }

    /// <summary>
    /// StateHasChanged is needed because the call comes from outside this component's own event
    /// handling. It re-runs BuildRenderTree, so both the header and the body are rebuilt from the
    /// new job.
    /// </summary>
    public void UpdateJob(VpsxPrintJob job)
    {
        Job = job;
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per call site because Blazor's diffing matches
        // frames by sequence between renders.
        builder.OpenComponent<ConfirmationModalDialog>(0);
        builder.AddComponentParameter(1, "DialogId", DialogId);
        builder.AddComponentParameter(2, "DialogSize", DialogSize.Large);
        builder.AddComponentParameter(3, "Options", _dialogOptions);
        builder.AddComponentParameter(4, "OnOptionChosenAsync",
            EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenAsync));
        builder.AddAttribute(5, "HeaderContent", (RenderFragment)RenderHeader);
        builder.AddAttribute(6, "BodyContent", (RenderFragment)RenderBody);
        // Stores the child dialog instance each time the component is rendered.
        builder.AddComponentReferenceCapture(7, value => _dialog = (ConfirmationModalDialog)value);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddAttribute(1, "class", "modal-title");
        builder.AddContent(2, L["Job Details"].Value);
        builder.AddContent(3, " - Spool ID ");
        // While Job is null this adds null, so the header ends with the "Spool ID " text and no
        // value after it.
        builder.AddContent(4, Job?.SpoolId);
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        // The row builders below dereference Job without checks, so this guard is what keeps them
        // from running with no job.
        if (Job == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column overflow-auto");
        AddSection(builder, 2, "job-details-properties", "Document Properties", "font-weight-bold", RenderPropertyRows);
        AddSection(builder, 3, "job-details-spool", "Spool File Events", "font-weight-bold mt-3", RenderSpoolRows);
        builder.CloseElement();
    }

    private void RenderPropertyRows(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");
        // With fullWidth the value cell spans three columns. That matches the four cells (two
        // th/td pairs) of an ordinary row.
        AddField(builder, 1, "File Name", "SpoolAttr-FILENAME", Job.Document, delineated: false, fullWidth: true);
        builder.CloseElement();

        builder.OpenElement(2, "tr");
        // The status description is used as a localization key, so its displayed text comes from
        // the resource lookup.
        AddField(builder, 3, "Status", "SpoolAttr-OWNER", L[Job.StatusDescription].Value);
        AddField(builder, 4, "Printer", "SpoolAttr-HOST", Job.PrinterName, delineated: true);
        builder.CloseElement();

        builder.OpenElement(5, "tr");
        AddField(builder, 6, "Owner", "SpoolAttr-OWNER", Job.UserName);
        AddField(builder, 7, "Host", "SpoolAttr-HOST", Job.Host, delineated: true);
        builder.CloseElement();

        builder.OpenElement(8, "tr");
        AddField(builder, 9, "Data Type", "SpoolAttr-DATATYPE", Job.DataType);
        AddField(builder, 10, "Bytes", "SpoolAttr-BYTES", Job.Size, delineated: true);
        builder.CloseElement();

        builder.OpenElement(11, "tr");
        AddField(builder, 12, "Pages", "SpoolAttr-PAGES", Job.Pages);
        // Lines has no job property behind it and always shows the literal N/A.
        AddField(builder, 13, "Lines", "SpoolAttr-LINES", "N/A", delineated: true);
        builder.CloseElement();

        builder.OpenElement(14, "tr");
        AddField(builder, 15, "Color", "SpoolAttr-COLOR", Job.Color.ToLongText(L));
        AddField(builder, 16, "Duplex", "SpoolAttr-DUPLEX", Job.Duplex.ToLongText(L), delineated: true);
        builder.CloseElement();

        builder.OpenElement(17, "tr");
        AddField(builder, 18, "Page Size", "SpoolAttr-PAGESIZE", Job.PageSize);
        AddField(builder, 19, "Copies", "SpoolAttr-COPIES", Job.Copies, delineated: true);
        builder.CloseElement();

        builder.OpenElement(20, "tr");
        // Delegates uses a custom fragment instead of a plain value so that each name can go on
        // its own line.
        AddFieldContent(builder, 21, "Delegates", "SpoolAttr-DELEGATES", RenderDelegates, delineated: false, fullWidth: true);
        builder.CloseElement();
    }

    private void RenderSpoolRows(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");
        AddField(builder, 1, "Creation Time", "SpoolAttr-CTIME", Job.Submitted.ToText(_dateTimeFormat));
        AddField(builder, 2, "Start Time", "SpoolAttr-STIME", Job.PrintStartTimestamp.ToText(_dateTimeFormat), delineated: true);
        builder.CloseElement();

        builder.OpenElement(3, "tr");
        AddField(builder, 4, "Printed Time", "SpoolAttr-PTIME", Job.PrintCompletedTimestamp.ToText(_dateTimeFormat));
        AddField(builder, 5, "Error Time", "SpoolAttr-ETIME", Job.ErrorTimestamp.ToText(_dateTimeFormat), delineated: true);
        builder.CloseElement();
    }

    private void RenderDelegates(RenderTreeBuilder builder)
    {
        if (string.IsNullOrEmpty(Job.Delegate))
        {
            return;
        }

        // Splitting on a single space with StringSplitOptions.None keeps empty entries. For
        // example, "bob  amy" yields "bob", "" and "amy", which sort to "", "amy", "bob", so a
        // blank line renders first. Each name is followed by a line break.
        foreach (string name in Job.Delegate.Split(" ", StringSplitOptions.None).OrderBy(d => d))
        {
            builder.AddContent(0, name);
            builder.AddMarkupContent(1, "<br>");
        }
    }

    /// <summary>
    /// The region gives the inner sequence numbers 0 to 10 their own scope, so they don't clash
    /// with the caller's numbering. The output is div#id &gt; h5 title &gt; div &gt; table &gt;
    /// tbody &gt; rows. The four CloseElement calls close tbody, table, the inner div and the outer
    /// div, in that order.
    /// </summary>
    private void AddSection(RenderTreeBuilder builder, int sequence, string id, string title, string titleClass, RenderFragment rows)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", id);
        builder.OpenElement(2, "h5");
        builder.AddAttribute(3, "class", titleClass);
        builder.AddContent(4, L[title].Value);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", SectionBodyClass);
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-striped");
        builder.OpenElement(9, "tbody");
        builder.AddContent(10, rows);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddField(RenderTreeBuilder builder, int sequence, string label, string spanId, object value,
        bool delineated = false, bool fullWidth = false)
    {
        // Wraps a plain value in a fragment so that plain values and custom content share the same
        // cell layout.
        AddFieldContent(builder, sequence, label, spanId, content => content.AddContent(0, value), delineated, fullWidth);
    }

    private void AddFieldContent(RenderTreeBuilder builder, int sequence, string label, string spanId, RenderFragment content,
        bool delineated = false, bool fullWidth = false)
    {
        // A region again isolates sequences 0 to 8, which lets two fields in one row reuse the
        // same numbers.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        if (delineated)
        {
            builder.AddMarkupContent(1, Delineator);
        }
        builder.AddContent(2, L[label].Value);
        builder.AddContent(3, ":");
        builder.CloseElement();
        builder.OpenElement(4, "td");
        if (fullWidth)
        {
            // Emitted only for full-width fields. It is added before the span opens because
            // attributes must directly follow their element.
            builder.AddAttribute(5, "colspan", "3");
        }
        builder.OpenElement(6, "span");
        // The span id is what identifies each value within the rendered page.
        builder.AddAttribute(7, "id", spanId);
        builder.AddContent(8, content);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
