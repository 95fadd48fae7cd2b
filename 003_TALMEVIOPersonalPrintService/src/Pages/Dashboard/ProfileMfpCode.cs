using TALMEVIO.Gateway.API.Models.CardCode;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

/// <summary>
/// The "My Code" tab: the user's MFP card code can be e-mailed, regenerated and, when the Gateway
/// allows custom codes, replaced by one the user types.
/// </summary>
public class ProfileMfpCode : ComponentBase
{
    #region Injected Properties

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IGatewayMfpCodeService MfpCodeService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ILogger<ProfileMfpCode> Logger { get; set; }

    #endregion

    [Parameter]
    public UserProfileData Profile { get; set; }

    /// <summary>
    /// Null until the options are loaded; the change controls stay hidden until then.
    /// </summary>
    private CardCodeOptionsModel _options;

    private string _newCode = string.Empty;

    /// <summary>
    /// The code returned by the last change or regeneration, shown to the user.
    /// </summary>
    private string _code;

    private string _message;

    private bool _isError;

    private bool CanChange => _options?.ChangeAllowed is true;

    private bool CanEnterCode => CanChange && _options?.CustomCodeAllowed is true;

    #region Layout

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "profile-section-mfp-code");
        builder.AddAttribute(2, "class", "d-flex flex-column h-100");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, L["My Code"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex flex-column feature-section");

        builder.OpenElement(9, "p");
        builder.AddContent(10, L["Your code identifies you at the multifunction printers."].Value);
        builder.CloseElement();

        if (!string.IsNullOrEmpty(_code))
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "id", "mfp-code-value");
            builder.AddAttribute(13, "class", "my-2");
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "font-weight-bold mr-2");
            builder.AddContent(16, L["Your new code"].Value + ":");
            builder.CloseElement();
            builder.OpenElement(17, "span");
            builder.AddContent(18, _code);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (CanEnterCode)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "id", "mfp-code-change");
            builder.AddAttribute(21, "class", "d-flex flex-row align-items-center my-2");
            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "password");
            builder.AddAttribute(24, "class", "form-control w-auto mr-2");
            builder.AddAttribute(25, "placeholder", L["New code"].Value);
            builder.AddAttribute(26, "minlength", _options.MinLength);
            builder.AddAttribute(27, "maxlength", _options.MaxLength);
            builder.AddAttribute(28, "value", BindConverter.FormatValue(_newCode));
            builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _newCode = value, _newCode));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "btn btn-primary");
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeCodeAsync));
            builder.AddContent(34, L["Change Code"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "d-flex flex-row my-2");
        if (CanChange)
        {
            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "id", "mfp-code-generate-button");
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "class", "btn btn-primary mr-2");
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateCodeAsync));
            builder.AddContent(42, L["Generate New Code"].Value);
            builder.CloseElement();
        }
        builder.OpenElement(43, "button");
        builder.AddAttribute(44, "id", "mfp-code-email-button");
        builder.AddAttribute(45, "type", "button");
        builder.AddAttribute(46, "class", "btn btn-primary");
        builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EmailCodeAsync));
        builder.AddContent(48, L["Email My Code"].Value);
        builder.CloseElement();
        builder.CloseElement();

        if (!string.IsNullOrEmpty(_message))
        {
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "alert my-3 " + (_isError ? "alert-danger" : "alert-success"));
            builder.AddAttribute(51, "role", "alert");
            builder.AddContent(52, _message);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _options = await MfpCodeService.GetCardCodeOptionsAsync();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Loading the card code options failed");
            SetMessage(L["Error retrieving code options."], true);
        }

        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps(L));
    }

    private async Task ChangeCodeAsync()
    {
        // Length limits are the Gateway's, e.g. MinLength 4 rejects "123" before any request.
        if (string.IsNullOrEmpty(_newCode) || _newCode.Length < _options.MinLength || _newCode.Length > _options.MaxLength)
        {
            SetMessage(L["The code must be between {0} and {1} characters long.", _options.MinLength, _options.MaxLength], true);
            return;
        }

        await RunChangeAsync(() => MfpCodeService.ChangeCodeAsync(_newCode));
        _newCode = string.Empty;
    }

    private Task GenerateCodeAsync() => RunChangeAsync(MfpCodeService.GenerateNewCodeAsync);

    /// <summary>
    /// Changing and regenerating both report through CodeChangeResultModel; an error in it is shown
    /// instead of a code.
    /// </summary>
    private async Task RunChangeAsync(Func<Task<CodeChangeResultModel>> change)
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();
            var result = await change();
            if (result?.Error is { } error)
            {
                _code = null;
                SetMessage(GetErrorString(error), true);
            }
            else
            {
                _code = result?.Code;
                SetMessage(L["Your code has been changed."], false);
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Changing the card code failed");
            SetMessage(L["Error changing your code."], true);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private async Task EmailCodeAsync()
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();
            var sent = await MfpCodeService.EmailCodeAsync();
            SetMessage(sent ? L["Your code has been sent to your e-mail address."] : L["Your code could not be sent."], !sent);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "E-mailing the card code failed");
            SetMessage(L["Your code could not be sent."], true);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private void SetMessage(string message, bool isError)
    {
        _message = message;
        _isError = isError;
    }

    private string GetErrorString(CodeChangeError error) => error switch
    {
        CodeChangeError.ChangeNotAllowed => L["Changing your code is not allowed."],
        CodeChangeError.CustomCodeNotAllowed => L["Choosing your own code is not allowed."],
        CodeChangeError.InvalidCode => L["The code is not valid."],
        CodeChangeError.InvalidLength => L["The code has an invalid length."],
        CodeChangeError.InvalidCharacter => L["The code contains an invalid character."],
        CodeChangeError.UserNotFound => L["Your user could not be found."],
        _ => L["Error changing your code."]
    };

    /// <summary>
    /// Mirrors the buttons' render conditions so that every step points at an element that exists.
    /// </summary>
    public List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        var steps = new List<DriverStep>();

        if (CanEnterCode)
        {
            steps.Add(new()
            {
                element = "#mfp-code-change",
                popover = new()
                {
                    title = L["Change Code"],
                    description = L["Enter a code of your own choice."]
                }
            });
        }

        if (CanChange)
        {
            steps.Add(new()
            {
                element = "#mfp-code-generate-button",
                popover = new()
                {
                    title = L["Generate New Code"],
                    description = L["Replaces your code with a newly generated one."]
                }
            });
        }

        steps.Add(new()
        {
            element = "#mfp-code-email-button",
            popover = new()
            {
                title = L["Email My Code"],
                description = L["Sends your code to your e-mail address."]
            }
        });

        return steps;
    }
}
