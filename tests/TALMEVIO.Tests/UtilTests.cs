using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using TALMEVIO.CommandLine;
using TALMEVIO.Cryptography;
using TALMEVIO.Extensions;
using TALMEVIO.Security;
using TALMEVIO.Util.JSON;

namespace TALMEVIO.Tests;

public class UtilTests
{
    [Fact]
    public void MinifierDropsCommentsAndWhitespaceOutsideStrings()
    {
        var json = "{\n  // comment\n  \"a\": \"x // y /* z */\", /* block\n comment */ \"b\" : [1, 2],\n \"c\": \"q\\\"  s\"\n}";
        Assert.Equal("{\"a\":\"x // y /* z */\",\"b\":[1,2],\"c\":\"q\\\"  s\"}", new Minifier().Minify(json));
    }

    [Fact]
    public void MinifierEndsStringAfterEscapedBackslash()
    {
        Assert.Equal("{\"p\":\"C:\\\\\",\"a\":1}", new Minifier().Minify("{ \"p\": \"C:\\\\\", \"a\": 1 }"));
    }

    public class Options
    {
        [Option("s", LongName = "server", Required = true)] public string? Server { get; set; }
        [Option("p", LongName = "port")] public int Port { get; set; } = 631;
        [Option("v", LongName = "verbose")] public bool Verbose { get; set; }
        [Option("i", LongName = "include")] public List<string>? Include { get; set; }
        [Option(shortName: "h", IsHelp = true)] public bool Help { get; set; }
    }

    [Fact]
    public void ParserFillsOptionsFromArguments()
    {
        var parser = new Parser<Options>();
        var opts = parser.Parse(new[] { "--server", "127.0.0.1", "-p", "9100", "-v", "-i", "a", "--include", "b", "extra" });
        Assert.Equal(("127.0.0.1", 9100, true), (opts.Server, opts.Port, opts.Verbose));
        Assert.Equal(new[] { "a", "b" }, opts.Include);
        Assert.Equal(new[] { "extra" }, parser.UnknownArguments);

        parser.Parse(new[] { "-h" }, out var help);
        Assert.True(help);
        Assert.Contains("--server", parser.GetUsage(new UsageOptions("tool", "1.0", "tool -s host") { IncludeLongNames = true }));
    }

    [Theory]
    [InlineData(typeof(MissingOptionException), "-p", "1")]
    [InlineData(typeof(MissingOptionValueException), "-s")]
    [InlineData(typeof(InvalidOptionValueException), "-s", "h", "-p", "many")]
    [InlineData(typeof(UnknownArgumentFound), "-s", "h", "--nope")]
    public void ParserReportsBadCommandLines(Type expected, params string[] args)
    {
        var parser = new Parser<Options> { ErrorOnUnknownArguments = true };
        var ex = Assert.ThrowsAny<CommandLineParserException>(() => parser.Parse(args));
        Assert.IsType(expected, ex);
    }

    [Fact]
    public void ParserChecksRequiredOptionsOnEveryParse()
    {
        var parser = new Parser<Options>();
        parser.Parse(new[] { "-s", "host" });
        Assert.Throws<MissingOptionException>(() => parser.Parse(new[] { "-p", "1" }));
    }

    [Fact]
    public async Task PromptAnswersNoAtEndOfInput()
    {
        var stdin = Console.In;
        Console.SetIn(new StringReader("maybe\n"));
        try
        {
            Assert.False(await Task.Run(() => PromptHelper.PromptYesOrNoConfirmation("Continue")).WaitAsync(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            Console.SetIn(stdin);
        }
    }

    [Fact]
    public void CiphersRoundTripAndRejectWrongKey()
    {
        var protectedText = StringCipher.Protect("secret ✓", "key-1");
        Assert.NotEqual(protectedText, StringCipher.Protect("secret ✓", "key-1"));
        Assert.Equal("secret ✓", StringCipher.Unprotect(protectedText, "key-1"));
        // A wrong key mostly fails the padding check; when the padding happens to pass, the text differs.
        string? wrongKeyText = null;
        try { wrongKeyText = StringCipher.Unprotect(protectedText, "key-2"); } catch (CryptographicException) { }
        Assert.NotEqual("secret ✓", wrongKeyText);

        var data = RandomNumberGenerator.GetBytes(1000);
        Assert.Equal(data, ByteArrayCipher.Unprotect(ByteArrayCipher.Protect(data, new byte[] { 1, 2, 3 }), new byte[] { 1, 2, 3 }));
    }

    [Fact]
    public async Task HybridEncryptionWithCertificateRoundTrips()
    {
        using var rsa = RSA.Create(2048);
        using var cert = new CertificateRequest("CN=test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));

        Assert.Equal("hello ✓", cert.DecryptStringInBase64(cert.EncryptStringInBase64("hello ✓")));

        var plain = RandomNumberGenerator.GetBytes(100_000);
        var encrypted = new MemoryStream();
        await cert.EncryptWithAES256HybridAsync(new MemoryStream(plain), encrypted);
        var decrypted = new MemoryStream();
        await cert.DecryptWithAES256HybridAsync(new MemoryStream(encrypted.ToArray()), decrypted);
        Assert.Equal(plain, decrypted.ToArray());

        var truncated = encrypted.ToArray().Take(3).ToArray();
        var ex = await Assert.ThrowsAsync<HybridEncryptionException>(() => cert.DecryptWithAES256HybridAsync(new MemoryStream(truncated), new MemoryStream()));
        Assert.Equal(HybridEncryptionErrorType.FailedToReadSymmetricKeyLength, ex.ErrorType);
        using var ecdsa = ECDsa.Create();
        Assert.Throws<HybridEncryptionException>(() => ecdsa.EncryptWithAes256Hybrid(new MemoryStream(plain), new MemoryStream()));
    }

    [Fact]
    public async Task HybridDecryptingStreamDisposesAfterPartialRead()
    {
        using var rsa = RSA.Create(2048);
        var plain = RandomNumberGenerator.GetBytes(10_000);
        var encrypted = new MemoryStream();
        await rsa.EncryptWithAes256HybridAsync(new MemoryStream(plain), encrypted);

        var stream = new HybridDecryptingStream(rsa, new MemoryStream(encrypted.ToArray()));
        var head = new byte[1000];
        Assert.Equal(head.Length, await stream.ReadAsync(head, 0, head.Length));
        Assert.Equal(plain.Take(head.Length), head);
        await stream.DisposeAsync();
    }

    [Fact]
    public async Task TimeoutAfterReportsTimeoutOrCancellation()
    {
        Assert.Equal(7, await Task.FromResult(7).TimeoutAfter(1000, CancellationToken.None, "slow"));
        var ex = await Assert.ThrowsAsync<TimeoutException>(() => Task.Delay(5000).TimeoutAfter(TimeSpan.FromMilliseconds(50), CancellationToken.None, "slow"));
        Assert.Equal("slow", ex.Message);
        using var cts = new CancellationTokenSource(50);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Task.Delay(5000).TimeoutAfter(10_000, cts.Token));
    }

    [Theory]
    [InlineData("abcdef", 4, "abcd")]
    [InlineData("aé€", 4, "aé")]
    [InlineData("a😀b", 4, "a")]
    [InlineData("a😀b", 5, "a😀")]
    public void TruncateToByteLengthKeepsWholeCharacters(string text, int maxBytes, string expected)
    {
        Assert.Equal(expected, text.TruncateToByteLength(maxBytes, Encoding.UTF8));
    }

    [Fact]
    public async Task GenerateCabFileWithOverrideDoesNotReportTheOldCabAsNew()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var inf = Path.Combine(dir, "drv", "x.inf");
        Directory.CreateDirectory(Path.GetDirectoryName(inf)!);
        File.WriteAllText(inf, "[Version]\nDriverVer=01/30/2011,6.0.0.1\n");
        var cab = Path.Combine(dir, "x.cab");
        File.WriteAllText(cab, "old");

        var result = await TALMEVIO.Util.CAB.CabUtils.GenerateCabFile(inf, dir, "x.cab", allowOverride: true);
        Assert.False(result.Success && File.ReadAllText(cab) == "old");
    }
}
