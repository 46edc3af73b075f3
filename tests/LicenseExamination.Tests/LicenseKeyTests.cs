/*
 * Tests LicenseKey import and signature checking, the CRC-32 check value, and the date round trip.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IniConfig;
using Xunit;

public class LicenseKeyTests
{
    [Fact]
    public void ImportKeepsBytesAndRsaKeyOfAPairAndOtherTextGivesARandomKey()
    {
        byte[] bytes = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
        string xml = new IniDocument.RsaKeyProvider().ToXmlString(false);
        IniDocument.LicenseKey key = new IniDocument.LicenseKey();

        key.Import(Convert.ToBase64String(bytes) + "|" + xml);
        Assert.Equal(bytes, key.GetKeyBytes());
        Assert.Equal(xml, key.GetRsaProvider().ToXmlString(false));

        // Text that is neither form still leaves 32 key bytes, but new ones unlike the imported
        // bytes.
        key.Import("neither legacy digits nor a pair");
        Assert.Equal(32, key.GetKeyBytes().Length);
        Assert.NotEqual(bytes, key.GetKeyBytes());
    }

    [Fact]
    public void VerifySignatureHoldsOnlyForTheSignedDataAndTheMatchingKey()
    {
        RSACryptoServiceProvider signer = new RSACryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes("test data");
        byte[] signature = signer.SignData(data, new SHA1CryptoServiceProvider());
        IniDocument.RsaKeyProvider matching = new IniDocument.RsaKeyProvider();
        // matching receives only the signer's public key, which is all verification needs.
        matching.FromXmlString(signer.ToXmlString(false));

        Assert.True(IniDocument.LicenseKey.VerifySignature(matching, data, signature));
        Assert.False(IniDocument.LicenseKey.VerifySignature(matching, Encoding.UTF8.GetBytes("test datA"), signature));
        Assert.False(IniDocument.LicenseKey.VerifySignature(new IniDocument.RsaKeyProvider(), data, signature));
    }

    [Fact]
    public void Crc32OfTheCheckStringGivesItsKnownBytes()
    {
        // Must run first: the CRC table is built here.
        Bootstrap.RuntimeInitializer.Initialize();
        // The standard CRC-32 check value of "123456789" is 0xCBF43926, which appears here low
        // byte first.
        Assert.Equal(new byte[] { 0x26, 0x39, 0xF4, 0xCB }, IniDocument.Crc32.ComputeStringHash("123456789"));
    }

    [Fact]
    public void FormatDateAndParseDateRoundTrip()
    {
        // DateTime.Now has Local kind; the "o" text keeps every tick and the offset, and
        // RoundtripKind reads it back as Local.
        DateTime now = DateTime.Now;
        DateTime back = IniDocument.ParseDate(IniDocument.FormatDate(now));
        Assert.Equal(now, back);
        Assert.Equal(now.Kind, back.Kind);
    }
}
