using System.Text.Json;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Gateway.API.Models.Privacy;
using TALMEVIO.Gateway.API.Models.Security;

namespace TALMEVIO.Gateway.API.Tests;

public class DefaultJsonObjectSerializerTests
{
    public class Sample
    {
        public string? DisplayName { get; set; }
        public string? Unset { get; set; }
        public AppIntegrationType AppType { get; set; }
        public SecurityGeneralAuthority Rights { get; set; }
        public PrivateDataType1 Privacy { get; set; }
        public TimeSpan Timeout { get; set; }
        public UsernameString? Username { get; set; }
    }

    [Fact]
    public void WritesCamelCaseStringAndHexFlagEnumsAndReadsThemBack()
    {
        var serializer = new DefaultJsonObjectSerializer();
        var sample = new Sample
        {
            DisplayName = "Bob",
            AppType = AppIntegrationType.MicrosoftGraph,
            Rights = (SecurityGeneralAuthority)0x1F,
            Privacy = PrivateDataType1.Username | PrivateDataType1.EmailAddress,
            Timeout = TimeSpan.FromMinutes(90),
            Username = new UsernameString("bob"),
        };

        var json = serializer.SerializeJson(sample);
        var back = serializer.DeserializeJson<Sample>(json)!;

        var root = JsonDocument.Parse(json).RootElement;
        Assert.Equal("Bob", root.GetProperty("displayName").GetString());
        Assert.False(root.TryGetProperty("unset", out _));
        Assert.Equal("microsoftGraph", root.GetProperty("appType").GetString());
        Assert.Equal("0000001f", root.GetProperty("rights").GetString());
        Assert.Equal("00000012", root.GetProperty("privacy").GetString());
        Assert.Equal("bob", root.GetProperty("username").GetString());
        Assert.Equal((sample.AppType, sample.Rights, sample.Privacy, sample.Timeout), (back.AppType, back.Rights, back.Privacy, back.Timeout));
        Assert.Equal("bob", back.Username!.Get(new PrivacyFlags(PrivateDataType1.All)));
    }

    [Theory]
    [InlineData(PrivateDataType1.Username, "bob")]
    [InlineData(PrivateDataType1.EmailAddress, "***")]
    public void RedactsPrivateDataTheOptionsDoNotAllow(PrivateDataType1 allowed, string expected)
    {
        var options = DefaultJsonObjectSerializer.GetDefaultOptions(privateDataOptions: new PrivateDataSerializerOptions(allowed, new ConstantPrivateDataRedactor("***")));

        var json = JsonSerializer.Serialize(new Sample { Username = new UsernameString("bob") }, options);

        Assert.Equal(expected, JsonDocument.Parse(json).RootElement.GetProperty("username").GetString());
    }

    [Theory]
    [InlineData("\"0x1f\"", 0x1F)]
    [InlineData("31", 0x1F)]
    public void ReadsHexWithPrefixAndPlainNumbers(string value, uint expected)
    {
        var back = new DefaultJsonObjectSerializer().DeserializeJson<Sample>($$"""{"rights":{{value}}}""")!;

        Assert.Equal((SecurityGeneralAuthority)expected, back.Rights);
    }
}
