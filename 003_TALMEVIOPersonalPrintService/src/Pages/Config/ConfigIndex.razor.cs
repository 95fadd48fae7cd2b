/*
 * Drives a step-by-step configuration wizard. On initialization it fills a ConfigModel from bound
 * options and raw configuration sections, then builds an ordered list of visible sections that
 * depends on the chosen authentication method. Next and previous navigation move through that list
 * by position. Leaving the Advanced step first applies that step's pending values. A change of
 * authority rebuilds the list and re-renders, but leaves the current section as it was.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Shared;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;


public partial class ConfigIndex
	{

	/// <summary>
	/// Null until assigned. SetSection calls Apply on it only when leaving the Advanced step.
	/// </summary>
	private AdvancedConfig? _advanced;

	private ConfigSection _currentSection;

	private bool IsHp => Model.IsHPAdvance;


	protected override void OnInitialized()
		{

		base.OnInitialized();

		Model.GatewayUrl = GeneralConfig.Value?.GatewayUrl;
		Model.ServerXUrl = GeneralConfig.Value?.ServerXUrl;
		Model.DirectorUrl = GeneralConfig.Value?.DirectorUrl;
		// GetValue<bool> yields false when the key is absent.
		Model.IsHPAdvance = Configuration.GetValue<bool>("IsHPAdvance");
		Model.Login = LoginConfig.Value ?? new LoginConfiguration();
		// System, User, Printing and Policy get no fallback, so they stay null when their section
		// is missing; the other sections get a fresh default.
		Model.System = Configuration.GetSection("System").Get<SystemConfigModel>();
		Model.User = Configuration.GetSection("User").Get<UserConfigModel>();
		Model.Printing = Configuration.GetSection("Printing").Get<PrintingConfiguration>();
		Model.Policy = Configuration.GetSection("Policy").Get<PolicyConfigModel>();
		Model.Init = Configuration.GetSection("Init").Get<InitConfigModel>() ?? new InitConfigModel();
		Model.Customization = Configuration.GetSection("Customization").Get<CustomizationConfiguration>() ?? new CustomizationConfiguration();
		Model.Vspa = Configuration.GetSection("Vspa").Get<VspaConfiguration>() ?? new VspaConfiguration();

		RebuildVisibleSections();

		// Index 0 always exists because RebuildVisibleSections adds Authority first.
		_currentSection = VisibleSections[0].Section;
		}


	private void RebuildVisibleSections()
		{

		// Cleared first so that rebuilding after an authority change does not duplicate entries.
		VisibleSections.Clear();
		VisibleSections.Add(new VisibleSection(ConfigSection.Authority, L["Authority"]));

		// Example: with Director login the order is Authority, ServerX, Personal Print Director,
		// Login ID, Single Sign-On, Advanced, Save.
		if (IsUsingGateway)
			{

			VisibleSections.Add(new VisibleSection(ConfigSection.Gateway, IsHp ? L["Gateway"] : L["TALMEVIO/Gateway"]));
			VisibleSections.Add(new VisibleSection(ConfigSection.SingleSignOn, L["Single Sign-On"]));
			VisibleSections.Add(new VisibleSection(ConfigSection.Audit, L["Audit"]));
			}
		else
			{

			VisibleSections.Add(new VisibleSection(ConfigSection.ServerX, L["ServerX"]));
			if (IsUsingDirector)
				{

				VisibleSections.Add(new VisibleSection(ConfigSection.Director, L["Personal Print Director"]));
				}

			VisibleSections.Add(new VisibleSection(ConfigSection.LoginIdType, L["Login ID"]));
			VisibleSections.Add(new VisibleSection(ConfigSection.SingleSignOn, L["Single Sign-On"]));
			}

		VisibleSections.Add(new VisibleSection(ConfigSection.Advanced, L["Advanced"]));
		VisibleSections.Add(new VisibleSection(ConfigSection.Done, L["Save"]));
		}


	private void NextSection()
		{

		int index = VisibleSections.FindIndex(x => x.Section == _currentSection);
		// A current section dropped by a rebuild gives -1, so navigation does nothing; at the last
		// entry it stays put.
		if (index == -1 || index + 1 >= VisibleSections.Count) return;

		SetSection(VisibleSections[index + 1]);
		}


	private void PreviousSection()
		{

		int index = VisibleSections.FindIndex(x => x.Section == _currentSection);
		if (index == -1 || index - 1 < 0) return;

		SetSection(VisibleSections[index - 1]);
		}


	private void SetSection(VisibleSection section)
		{

		// Tests the section being left, before reassigning, so Advanced values are applied on any
		// exit from that step.
		if (_currentSection == ConfigSection.Advanced)
			{
			_advanced?.Apply();
			}

		_currentSection = section.Section;
		}


	private string GetClassForSection(VisibleSection section)
		{
		// Returns "active" only for the current section, otherwise an empty string.
		if (section.Section != _currentSection) return string.Empty;

		return "active";
		}


	private void AuthorityChanged()
		{

		// The authentication method decides which sections exist, so the list is rebuilt and a
		// render is requested.
		RebuildVisibleSections();
		StateHasChanged();
		}

	private bool IsUsingGateway => Model.Login.AuthenticationMethod == AuthenticationMethod.Gateway;

	private bool IsUsingDirector => Model.Login.AuthenticationMethod == AuthenticationMethod.Director;


	[Inject]
	private IStringLocalizer<ConfigLocalization> L { get; set; } = default!;

	[Inject]
	private IStringLocalizer<Localization> G { get; set; } = default!;

	[Inject]
	private ILogger<ConfigIndex> Logger { get; set; } = default!;

	[Inject]
	private IOptions<LoginConfiguration> LoginConfig { get; set; } = default!;

	[Inject]
	private IOptions<GeneralServiceConfig> GeneralConfig { get; set; } = default!;

	[Inject]
	private IConfiguration Configuration { get; set; } = default!;


	private ConfigModel Model { get; set; } = new ConfigModel();

	private List<VisibleSection> VisibleSections { get; } = [];

	private record VisibleSection(ConfigSection Section, string DisplayName);


	}
