using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;

namespace TALMEVIO.Configuration;

/// <summary>
///     Record AppSettingsConfigurationAdditionContext.
/// </summary>
public record AppSettingsConfigurationAdditionContext(
    IConfigurationBuilder Builder,
    AppSettingsConfiguration Configuration,
    string ApplicationRoot,
    PhysicalFileProvider ApplicationRootFileProvider);
