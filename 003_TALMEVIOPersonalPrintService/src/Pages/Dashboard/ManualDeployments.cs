namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard
{
    using System.Linq;
    using TALMEVIO.Logging.Structured;

    public class ManualDeployments : Microsoft.AspNetCore.Components.ComponentBase
  {
    private bool _isLoading = true;
    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<TALMEVIO.PersonalPrint.Service.Localization> L { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.JSInterop.IJSRuntime _jsRuntime { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    private TALMEVIO.PersonalPrint.Service.Areas.User.IPC.ISystemServiceIpc _systemServiceIpc { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Logging.ILogger<TALMEVIO.PersonalPrint.Service.Pages.Dashboard.ManualDeployments> _logger { get; set; }
    private bool _isRefreshing = false;
    private bool _notRegistered = false;
    private string? _errorMessage = null;
    private System.Collections.Generic.List<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment> _pending = new System.Collections.Generic.List<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>();
    private TALMEVIO.PersonalPrint.Service.Pages.Dashboard.ManualDeploymentDialog? _manualDeploymentDialog;
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
      __builder.OpenElement(0, "div");
      __builder.AddAttribute(1, "id", "profile-section-manual-deployments");
      __builder.AddAttribute(2, "class", "d-flex flex-column h-100");
      __builder.OpenElement(3, "div");
      __builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
      __builder.OpenElement(5, "h1");
      __builder.AddContent(6, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["Manual Deployments"]);
      __builder.CloseElement();
      __builder.CloseElement();
      if (!_isLoading)
      {
        // <div id="deployment-status" class="d-flex flex-column feature-section">
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "id", "deployment-status");
        __builder.AddAttribute(9, "class", "d-flex flex-column feature-section");
        if (_notRegistered)
        {
          // <div class="d-flex flex-row flex-grow-0 flex-shrink-0">
          __builder.OpenElement(10, "div");
          __builder.AddAttribute(11, "class", "d-flex flex-row flex-grow-0 flex-shrink-0");
          // <div class="alert alert-primary py-3 w-100">
          __builder.OpenElement(12, "div");
          __builder.AddAttribute(13, "class", "alert alert-primary py-3 w-100");
          // <div class="d-flex flex-column align-items-center">
          __builder.OpenElement(14, "div");
          __builder.AddAttribute(15, "class", "d-flex flex-column align-items-center");
          // <h5>
          __builder.OpenElement(16, "h5");
          __builder.AddContent(17, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["This device has not been registered as a broker with the Gateway."]);
          __builder.CloseElement();
          // </h5>
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
        }
        else if (!string.IsNullOrEmpty(_errorMessage))
        {
          // <div class="d-flex flex-row flex-grow-0 flex-shrink-0">
          __builder.OpenElement(18, "div");
          __builder.AddAttribute(19, "class", "d-flex flex-row flex-grow-0 flex-shrink-0");
          // <div class="alert alert-primary py-3 w-100">
          __builder.OpenElement(20, "div");
          __builder.AddAttribute(21, "class", "alert alert-primary py-3 w-100");
          // <div class="d-flex flex-column align-items-center">
          __builder.OpenElement(22, "div");
          __builder.AddAttribute(23, "class", "d-flex flex-column align-items-center");
          // <h5>
          __builder.OpenElement(24, "h5");
          __builder.AddContent(25, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["Failed to retrieve pending manual MFP deployments."]);
          __builder.CloseElement();
          // </h5>
          __builder.AddMarkupContent(26, "\n                        ");
          // <span>
          __builder.OpenElement(27, "span");
          __builder.AddContent(28, _errorMessage);
          __builder.CloseElement();
          // </span>
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
        }
        else if (_pending.Count == 0)
        {
          // <div class="d-flex flex-row flex-grow-0 flex-shrink-0">
          __builder.OpenElement(29, "div");
          __builder.AddAttribute(30, "class", "d-flex flex-row flex-grow-0 flex-shrink-0");
          // <div class="alert alert-info py-3 w-100">
          __builder.OpenElement(31, "div");
          __builder.AddAttribute(32, "class", "alert alert-info py-3 w-100");
          // <div class="d-flex flex-column align-items-center">
          __builder.OpenElement(33, "div");
          __builder.AddAttribute(34, "class", "d-flex flex-column align-items-center");
          // <h5>
          __builder.OpenElement(35, "h5");
          __builder.AddContent(36, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["No pending manual MFP deployments."]);
          __builder.CloseElement();
          // </h5>
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
        }
        else
        {
          // <div id="manual-deployments-list" class="d-flex flex-row flex-grow-1 flex-shrink-1 overflow-auto mb-2">
          __builder.OpenElement(37, "div");
          __builder.AddAttribute(38, "id", "manual-deployments-list");
          __builder.AddAttribute(39, "class", "d-flex flex-row flex-grow-1 flex-shrink-1 overflow-auto mb-2");
          // <div class="d-flex flex-column w-100 pr-1">
          __builder.OpenElement(40, "div");
          __builder.AddAttribute(41, "class", "d-flex flex-column w-100 pr-1");
          foreach (var printer in _pending)
          {
            __builder.OpenComponent<TALMEVIO.PersonalPrint.Service.Pages.Dashboard.ManualDeploymentRow>(42);
            __builder.AddComponentParameter(43, "Printer", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>(printer));
            __builder.AddComponentParameter(44, "OnDeploy", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>(this, OnDeployAsync)));
            __builder.SetKey(printer.DeviceUniqueId);
            __builder.CloseComponent();
          }
          // </div>
          __builder.CloseElement();
          // </div>
          __builder.CloseElement();
        }
        // <div class="d-flex justify-content-center align-items-center">
        __builder.OpenElement(45, "div");
        __builder.AddAttribute(46, "class", "d-flex justify-content-center align-items-center");
        // <button id="refresh-button" type="button" class="btn btn-outline-primary" @onclick="RefreshAsync">
        __builder.OpenElement(47, "button");
        __builder.AddAttribute(48, "id", "refresh-button");
        __builder.AddAttribute(49, "type", "button");
        __builder.AddAttribute(50, "class", "btn btn-outline-primary");
        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(51, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, RefreshAsync));
        if (_isRefreshing)
        {
          __builder.AddMarkupContent(52, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\n                    <span class=\"sr-only\"></span>");
          __builder.AddContent(53, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["Refreshing"]);
        }
        else
        {
          __builder.AddContent(54, (string)((Microsoft.Extensions.Localization.IStringLocalizer)L)["Refresh"]);
        }
        __builder.CloseElement();
        // </button>
        __builder.CloseElement();
        // </div>
        __builder.CloseElement();
      }
      // </div>
      __builder.CloseElement();
      __builder.AddMarkupContent(55, "\n\n");
      __builder.OpenComponent<TALMEVIO.PersonalPrint.Service.Pages.Dashboard.ManualDeploymentDialog>(56);
      __builder.AddComponentParameter(57, "OnOptionChosenAsync", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogEventArgs>(this, OnManualDeploymentDialogOptionChosenAsync)));
      __builder.AddComponentParameter(58, "OnDeployed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment>(this, PrinterDeployedAsync)));
      __builder.AddComponentReferenceCapture(59, (__value) => {
        _manualDeploymentDialog = (TALMEVIO.PersonalPrint.Service.Pages.Dashboard.ManualDeploymentDialog)__value;
      }
      );
      __builder.CloseComponent();
    }
    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
      await RefreshAsync();
      _isLoading = false;
    }
    private async System.Threading.Tasks.Task RefreshAsync()
    {
      _isRefreshing = true;
      try
      {
        var response = await _systemServiceIpc.GetPendingManualDeploymentsAsync();
        _notRegistered = false;
        _errorMessage = null;
        if (response.PendingRequests != null)
        {
          ((Microsoft.Extensions.Logging.ILogger)_logger).WithProperty("pendingRequests", response.PendingRequests.Select(r => r.PrinterName)).LogInformation("Received pending MFP deployment requests");
          _pending = response.PendingRequests.Select(p => new TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment(p)).ToList();
        }
        else if (response.Error != null)
        {
          _pending.Clear();
          if ("notYetRegistered" == response.Error.ErrorCode)
          {
            ((Microsoft.Extensions.Logging.ILogger)_logger).LogDebug($"Not yet registered as PPM broker - No pending MFP deployment requests available");
            _notRegistered = true;
          }
          else
          {
            ((Microsoft.Extensions.Logging.ILogger)_logger).WithProperty("error", response.Error.Error).WithProperty("errorCode", response.Error.ErrorCode).WithProperty("errorDescription", response.Error.ErrorDescription).LogError("Failed to retrieve pending MFP manual deployments");
            _errorMessage = response.Error.ErrorDescription;
          }
        }
        else
        {
          _pending.Clear();
        }
      }
      catch (System.Exception e)
      {
        ((Microsoft.Extensions.Logging.ILogger)_logger).LogError(e, "Failed to retrieve pending MFP manual deployments");
        _pending.Clear();
        _notRegistered = false;
        _errorMessage = "Failed to retrieve pending MFP manual deployments";
      }
      _isRefreshing = false;
    }
    private async System.Threading.Tasks.Task OnDeployAsync(TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment p)
    {
      _manualDeploymentDialog!.SetPrinter(p);
      await TALMEVIO.PersonalPrint.Service.Shared.IJSRuntimeExtensions.DisplayModalDialogAsync(_jsRuntime, _manualDeploymentDialog.DialogId);
    }
    private async System.Threading.Tasks.Task OnManualDeploymentDialogOptionChosenAsync(TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogEventArgs e)
    {
      await TALMEVIO.PersonalPrint.Service.Shared.IJSRuntimeExtensions.CloseModalDialogAsync(_jsRuntime, _manualDeploymentDialog!.DialogId);
    }
    private System.Threading.Tasks.Task PrinterDeployedAsync(TALMEVIO.PersonalPrint.Service.Models.PrinterManagement.PendingManualDeployment p)
    {
      _pending.RemoveAll(x => x.DeviceUniqueId == p.DeviceUniqueId);
      StateHasChanged();
      return System.Threading.Tasks.Task.CompletedTask;
    }
  }
}
