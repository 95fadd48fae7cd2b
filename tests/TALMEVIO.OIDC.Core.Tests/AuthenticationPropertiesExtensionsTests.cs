using Microsoft.AspNetCore.Authentication;
using TALMEVIO.OIDC.Core.Authentication;

namespace TALMEVIO.OIDC.Core.Tests;

public class AuthenticationPropertiesExtensionsTests
{
    public static TheoryData<DateTimeOffset?, bool> Expiries => new()
    {
        { null, false },
        { DateTimeOffset.UtcNow.AddMinutes(-1), true },
        { DateTimeOffset.UtcNow.AddMinutes(5), false },
    };

    [Theory]
    [MemberData(nameof(Expiries))]
    public void IsExpired_OnlyForExpiryInThePast(DateTimeOffset? expiresUtc, bool expired)
    {
        Assert.Equal(expired, new AuthenticationProperties { ExpiresUtc = expiresUtc }.IsExpired());
    }
}
