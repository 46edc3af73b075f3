/*
 * Writes a license file with an empty key and signature next to the executable. It then clicks
 * Button1 on a shown MainForm and checks that the text box reports an unlicensed state and the
 * expected hardware ID.
 */
using System.IO;
using System.Windows.Forms;
using IniConfig;
using LicenseExamination;
using Licensing;
using Xunit;

public class MainFormTests
{
    [Fact]
    public void CheckLicenseStateListsUnlicensedAndTheCurrentHardwareId()
    {
        string stray = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "stray.license");
        File.WriteAllText(stray, "[License]\nPublicKey=\nSignature=\n");
        try
        {
            h.LicenseManager2.ResetState();
            using (MainForm form = new MainForm())
            {
                form.Show();
                form.Button1.PerformClick();
                IniDocument.LicenseFile template = LicenseValidator.CurrentLicense;
                // The expected ID is computed from the current license's own flags, so no
                // machine-specific value is hardcoded.
                string hardwareId = IniDocument.LicenseKeys.GetFallbackKey(template.UseProcessor, template.UseBoard, template.UseBios, template.UseNetwork);
                Assert.Contains("License.Status.Licensed = False", form.TextBox1.Text);
                Assert.Contains("Current hardware ID = " + hardwareId, form.TextBox1.Text);
            }
        }
        finally
        {
            // Runs in finally so the file is removed even when an assertion fails.
            File.Delete(stray);
        }
    }
}
