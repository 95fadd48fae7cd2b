using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Creates instances for <see cref="CustomizableStringLocalizer"/>, based on a resource factory
/// </summary>
public class CustomizableStringLocalizerFactory : IStringLocalizerFactory
{
    private readonly ResourceManagerStringLocalizerFactory _resourceFactory;
    private readonly CustomizationConfiguration _config;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="resourceFactory">base resource factory</param>
    /// <param name="config">customization configuration</param>
    public CustomizableStringLocalizerFactory(ResourceManagerStringLocalizerFactory resourceFactory, IOptions<CustomizationConfiguration> config)
    {
        _resourceFactory = resourceFactory;
        // A missing options value gives an empty configuration, so every lookup falls through to
        // the .resx resources.
        _config = config?.Value ?? new CustomizationConfiguration();
    }

    /// <summary>
    /// Creates a new <see cref="CustomizableStringLocalizer"/> instance
    /// </summary>
    /// <param name="baseName">Base name of resource</param>
    /// <param name="location">Resource location</param>
    public IStringLocalizer Create(string baseName, string location)
        => new CustomizableStringLocalizer(_resourceFactory.Create(baseName, location), _config);

    /// <summary>
    /// Creates a new <see cref="CustomizableStringLocalizer"/> instance
    /// </summary>
    /// <param name="resourceSource">Base resource source type</param>
    public IStringLocalizer Create(Type resourceSource)
        => new CustomizableStringLocalizer(_resourceFactory.Create(resourceSource), _config);
}
