/*
 * Tests that a fallback key has one dash-separated part per enabled hardware flag plus a final
 * part hashed from the machine name. They also check that matching a key ignores case and missing
 * dashes but rejects a key whose machine hash differs.
 */
using System;
using IniConfig;
using Xunit;

public class LicenseKeysTests
{
    public LicenseKeysTests()
    {
        // xUnit builds a new instance for each test, so this initialization runs before every
        // test.
        Bootstrap.RuntimeInitializer.Initialize();
    }

    [Fact]
    public void FallbackKeyHasAPartPerSelectedFlagAndOneForTheMachineName()
    {
        string all = IniDocument.LicenseKeys.GetFallbackKey(true, true, true, true);
        string some = IniDocument.LicenseKeys.GetFallbackKey(true, false, true, false);

        // Four flags plus the machine part give five parts; two flags plus the machine part give
        // three.
        Assert.Equal(5, all.Split('-').Length);
        Assert.Equal(3, some.Split('-').Length);
        Assert.EndsWith("-" + IniDocument.Crc32.ComputeStringHashHex(Environment.MachineName), all);
        Assert.NotEqual(all, some);
    }

    [Fact]
    public void MatchesHardwareIdIgnoresCaseAndDashesButRefusesAnotherMachine()
    {
        string id = IniDocument.LicenseKeys.GetFallbackKey(true, true, true, true);
        // Keeps every part through the last dash and swaps only the machine-name hash.
        string another = id.Substring(0, id.LastIndexOf('-') + 1) + IniDocument.Crc32.ComputeStringHashHex("another machine");

        Assert.True(IniDocument.LicenseKeys.MatchesHardwareId(id.ToLowerInvariant(), true, true, true, true));
        Assert.True(IniDocument.LicenseKeys.MatchesHardwareId(id.Replace("-", ""), true, true, true, true));
        Assert.False(IniDocument.LicenseKeys.MatchesHardwareId(another, true, true, true, true));
    }
}
