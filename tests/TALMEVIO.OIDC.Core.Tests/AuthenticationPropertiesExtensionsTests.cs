using Microsoft.AspNetCore.Authentication;
using TALMEVIO.OIDC.Core.Authentication;

namespace TALMEVIO.OIDC.Core.Tests;

public class AuthenticationPropertiesExtensionsTests
{
    [Fact]
    public void ReadsAccessTokenAndExpiry()
    {
        var properties = TicketFixture.Ticket("alice", TimeSpan.FromMinutes(5)).Properties;

        Assert.Equal("token-alice", properties.GetAccessToken());
        Assert.False(properties.IsExpired());
    }

    public static TheoryData<DateTimeOffset?, bool> Expiries => new()
    {
        { null, false },
        { DateTimeOffset.UtcNow.AddMinutes(-1), true },
    };

    [Theory]
    [MemberData(nameof(Expiries))]
    public void IsExpired_OnlyForExpiryInThePast(DateTimeOffset? expiresUtc, bool expired)
    {
        Assert.Equal(expired, new AuthenticationProperties { ExpiresUtc = expiresUtc }.IsExpired());
    }
}
