/*
 * Reads the user's custom printer properties from the gateway, downloads each one's icon, and
 * keeps both in the shared memory cache. GetUserPropertiesAsync caches the list under one key; its
 * factory first runs CacheCustomIcons, which writes one icon entry per property keyed by Index. It
 * then reads those entries back through GetCachedIcon to pick each IconUri, so icons must be
 * stored before that loop runs.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.Caching.Memory;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayCustomPrinterPropertiesSource : ICustomPrinterPropertiesSource
{
    private readonly IUserServiceGatewayInteraction _gatewayInteraction;
    private readonly IGatewayClient _gatewayClient;
    private readonly IMemoryCache _memoryCache;
    private readonly ILogger<GatewayCustomPrinterPropertiesSource> _logger;

    public GatewayCustomPrinterPropertiesSource(
        IUserServiceGatewayInteraction gatewayInteraction,
        IGatewayClient gatewayClient,
        IMemoryCache memoryCache,
        ILogger<GatewayCustomPrinterPropertiesSource> logger)
    {
        _gatewayInteraction = gatewayInteraction;
        _gatewayClient = gatewayClient;
        _memoryCache = memoryCache;
        _logger = logger;
    }

    /// <summary>
    /// Success covers the property list and every icon entry, empty ones included; a failed list
    /// fetch is remembered for an hour, so the factory does not rerun in that time.
    /// </summary>
    private static readonly TimeSpan SuccessCacheTime = TimeSpan.FromDays(1);
    private static readonly TimeSpan FailureCacheTime = TimeSpan.FromHours(1);

    public async Task<IEnumerable<PrintServerCustomPrinterProperty>> GetUserPropertiesAsync()
    {
        // Signed-out users get an empty list without any cache read or write.
        if (!await _gatewayInteraction.IsLoggedInAsync())
        {
            return Array.Empty<PrintServerCustomPrinterProperty>();
        }

        var properties = await _memoryCache.GetOrCreateAsync("Gateway:CustomPrinterProperties", async (entry) =>
        {
            try
            {
                var properties = (await _gatewayClient.GetCustomPrinterPropertiesAsync())?.ToList() ??
                                 throw new InvalidDataException("Received null custom printer properties response");

                // Set before the icon step; if anything later throws, the catch replaces it with
                // the one-hour failure time.
                entry.AbsoluteExpirationRelativeToNow = SuccessCacheTime;

                await CacheCustomIcons(properties);

                foreach (var property in properties)
                {
                    var iconData = GetCachedIcon(property.Index);

                    // A property gets a relative link embedding its Index only when an icon with
                    // bytes is cached; failed, inactive or iconless ones get the star image.
                    property.IconUri = iconData == null
                        ? new Uri("images/star.png", UriKind.Relative)
                        : new Uri($"api/user/customization/printerProperty/icon/{property.Index}", UriKind.Relative);
                }

                return properties;
            }
            catch (Exception e)
            {
                // The empty list is what callers receive until this entry expires.
                entry.AbsoluteExpirationRelativeToNow = FailureCacheTime;
                _logger.LogError(e, "Failed to retrieve custom printer properties via the Gateway");
                return new List<PrintServerCustomPrinterProperty>();
            }
        });

        return properties;
    }

    internal IconDataAndType? GetCachedIcon(int index)
    {
        // Null when the entry is missing or expired, was stored as null, or has no Data, so
        // callers only ever get icons with bytes.
        return _memoryCache.TryGetValue<IconDataAndType>(GetIconCacheEntryName(index), out var iconDataAndType) ? iconDataAndType?.Data == null ? null : iconDataAndType : null;
    }

    private async Task CacheCustomIcons(List<PrintServerCustomPrinterProperty> properties)
    {
        // CacheCustomIcon catches its own download errors, so one failed icon does not fail the
        // list.
        var cachingTasks = properties.Select(CacheCustomIcon).ToList();
        await Task.WhenAll(cachingTasks);
    }

    private async Task<IconDataAndType?> CacheCustomIcon(PrintServerCustomPrinterProperty p)
    {
        // Skipped properties still get an entry holding null; the download itself uses IconKey,
        // not IconUri.
        if (p is not { IsActive: true, IconUri: not null })
        {
            CreateIconCacheEntry(p, null);
            return null;
        }
        
        try
        {
            await using MemoryStream ms = new MemoryStream();
            string? contentType = null;
            // The header callback captures the media type for MimeType; without one the stored
            // type falls back to application/octet-stream.
            await _gatewayClient.DownloadCustomPrinterPropertyIconAsync(p.IconKey, ms, onHeadersReceived: (_, contentHeaders) =>
            {
                contentType = contentHeaders?.ContentType?.MediaType;
                return Task.CompletedTask;
            });
            // Position advances with each write, so zero means no bytes arrived; the throw sends
            // that case to the catch, which stores null.
            if (ms.Position == 0)
            {
                throw new InvalidDataException("No custom printer property icon data received from server");
            }

            var bytes = ms.ToArray();

            var result = new IconDataAndType
            {
                Data = bytes,
                MimeType = contentType ?? "application/octet-stream" // fallback content type
            };

            CreateIconCacheEntry(p, result);

            return result;
        }
        catch (Exception e)
        {
            _logger.WithProperty("name", p.Name)
                .WithProperty("text", p.Strings.TryGetValue("en-US", out var str) ? str : "")
                .WithProperty("iconUri", p.IconUri)
                .WithProperty("iconKey", p.IconKey)
                .LogError(e, "Failed to cache custom printer property icon");

            CreateIconCacheEntry(p, null);
            return null;
        }
    }

    /// <summary>
    /// Index 3 gives "CustomPrinterPropertyIcon:3"; reads and writes both build keys here so they
    /// match.
    /// </summary>
    internal static string GetIconCacheEntryName(int iconIndex)
    {
        return $"CustomPrinterPropertyIcon:{iconIndex}";
    }
    
    private void CreateIconCacheEntry(PrintServerCustomPrinterProperty p, IconDataAndType? iconDataAndType)
    {
        // A CreateEntry entry is stored only when disposed, so the using block commits it.
        // Properties sharing an Index overwrite one entry.
        using (var entry = _memoryCache.CreateEntry(GetIconCacheEntryName(p.Index)))
        {
            entry.Value = iconDataAndType;
            entry.AbsoluteExpirationRelativeToNow = SuccessCacheTime;
        }
    }

    internal class IconDataAndType
    {
        public byte[]? Data { get; set; }
        public string? MimeType { get; set; }
    }
}
