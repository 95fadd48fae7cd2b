/*
 * Layout component whose only member is an optional injected localizer for configuration text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;



namespace TALMEVIO.PersonalPrint.Service.Pages.Config;


public partial class ConfigLayout : LayoutComponentBase
	{

	[Inject]
	private IStringLocalizer<ConfigLocalization>? L { get; set; }

	}
