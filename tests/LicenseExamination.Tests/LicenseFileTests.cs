/*
 * Tests that LicenseFile.LoadFromBytes reads every field from plain and passphrase-encrypted text,
 * and that LicenseValidator.GetLicense returns null for a corrupt file, a file signed with another
 * key, and a file with a false signature.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using IniConfig;
using Licensing;
using Xunit;

public class LicenseFileTests
{
    /// <summary>
    /// Builds the "base64 bytes|RSA public XML" pair that LicenseKey.Import reads back into the
    /// same bytes and key.
    /// </summary>
    private static string KeyText(IniDocument.LicenseKey key)
    {
        return Convert.ToBase64String(key.GetKeyBytes()) + "|" + key.GetRsaProvider().ToXmlString(false);
    }

    [Theory]
    [InlineData("")]
    [InlineData("secret")]
    public void LoadFromBytesReadsEveryFieldPlainOrEncrypted(string passphrase)
    {
        IniDocument.LicenseKey key = new IniDocument.LicenseKey();
        DateTime expiration = new DateTime(2027, 1, 31, 12, 0, 0, DateTimeKind.Utc);
        // Signature=AAAA is no real signature; LoadFromBytes only sets it apart from the unsigned
        // text and checks nothing, so every other field still loads.
        string text = "[License]\nFileName=app.license\nPublicKey=" + KeyText(key) + "\nMachineBound=True\nHardwareId=12-34\n"
            + "UseProcessor=True\nUseBoard=False\nUseBios=True\nUseNetwork=False\n"
            + "Settings=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("[Main]\nColor=Blue\n")) + "\n"
            + "ExpirationDate=" + IniDocument.FormatDate(expiration) + "\nEvaluationType=Runtime_Minutes\nEvaluationTime=30\n"
            + "NumberOfUses=5\nNumberOfInstances=2\nSignature=AAAA\n[Values]\nEdition=Pro\n";
        byte[] data = Encoding.UTF8.GetBytes(text);
        if (passphrase.Length > 0)
        {
            byte[] secret = Encoding.UTF8.GetBytes(passphrase);
            // RijndaelManaged defaults to CBC with PKCS7 padding, matching the decryptor
            // LoadFromBytes builds from the same SHA-256 key and MD5 IV.
            data = new RijndaelManaged().CreateEncryptor(new SHA256Managed().ComputeHash(secret), new MD5CryptoServiceProvider().ComputeHash(secret)).TransformFinalBlock(data, 0, data.Length);
        }
        IniDocument.LicenseFile file = new IniDocument.LicenseFile();
        // Set before loading, since decryption runs only for a non-empty passphrase; the text has
        // no Passphrase key, so this one is kept.
        file.Passphrase = passphrase;

        file.LoadFromBytes(data);

        Assert.Equal("app.license", file.FileName);
        Assert.Equal(key.GetKeyBytes(), file.PublicKey.GetKeyBytes());
        Assert.Equal(key.GetRsaProvider().ToXmlString(false), file.PublicKey.GetRsaProvider().ToXmlString(false));
        Assert.True(file.IsMachineBound);
        Assert.Equal("12-34", file.HardwareId);
        Assert.Equal(new[] { true, false, true, false }, new[] { file.UseProcessor, file.UseBoard, file.UseBios, file.UseNetwork });
        Assert.Equal("Blue", file.IniModel.GetSections().Find("Main").GetKey(0).GetValue());
        Assert.Equal(expiration, file.ExpirationDate);
        Assert.Equal(global::License.EvaluationType.Runtime_Minutes, file.EvaluationType);
        Assert.Equal(30, file.EvaluationTime);
        Assert.Equal(5, file.NumberOfUses);
        Assert.Equal(2, file.NumberOfInstances);
        Assert.Equal("Pro", file.Values["Edition"]);
    }

    [Theory]
    [InlineData("corrupt")]
    [InlineData("another key, signed with it")]
    [InlineData("the template's key, wrong signature")]
    public void GetLicenseRefusesTheFile(string kind)
    {
        // CurrentLicense is static and shared, so its value is saved here and put back in finally.
        IniDocument.LicenseFile saved = LicenseValidator.CurrentLicense;
        IniDocument.LicenseFile template = new IniDocument.LicenseFile();
        template.LoadFromBytes(Encoding.UTF8.GetBytes("[License]\nFileName=refused-*.license\n"));
        // The file sits beside the executable under a name that the template's FileName pattern
        // refused-*.license matches.
        string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "refused-test.license");
        byte[] noise = new byte[128];
        new Random().NextBytes(noise);
        if (kind == "corrupt")
        {
            File.WriteAllBytes(path, noise);
        }
        else if (kind == "another key, signed with it")
        {
            RSACryptoServiceProvider signer = new RSACryptoServiceProvider();
            IniDocument.LicenseKey another = new IniDocument.LicenseKey();
            another.GetRsaProvider().FromXmlString(signer.ToXmlString(false));
            // The file carries the signer's own public key and a signature valid for it: with the
            // Signature line removed, the split lines rejoin with "\n" into exactly text.
            // LicenseFile.Load verifies against the template's key, not the one the file names.
            string text = "[License]\nPublicKey=" + KeyText(another) + "\n";
            File.WriteAllText(path, text + "Signature=" + Convert.ToBase64String(signer.SignData(Encoding.UTF8.GetBytes(text), new SHA1CryptoServiceProvider())) + "\n");
        }
        else
        {
            File.WriteAllText(path, "[License]\nPublicKey=" + KeyText(template.PublicKey) + "\nSignature=" + Convert.ToBase64String(noise) + "\n");
        }
        try
        {
            LicenseValidator.CurrentLicense = template;
            // Each of the three files is refused the same way: GetLicense answers null rather than
            // throwing.
            Assert.Null(new LicenseValidator().GetLicense(LicenseManager.CurrentContext, typeof(LicenseValidator), null, false));
        }
        finally
        {
            LicenseValidator.CurrentLicense = saved;
            File.Delete(path);
        }
    }
}
