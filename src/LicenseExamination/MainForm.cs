/*
 * Shows a snapshot of the license state: each click of Button1 reads the License.Status
 * properties, formats them as "name = value" lines, and puts the whole report in TextBox1.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace LicenseExamination
{
    public partial class MainForm
    {
        public MainForm()
        {
            // Must run first: it creates Button1 and TextBox1, and assigning Button1 runs its
            // property setter, which attaches Button1_Click; the handler writes TextBox1, which is
            // null before this call.
            InitializeComponent();
        }

        private void Button1_Click(object sender, System.EventArgs e)
        {
            StringBuilder SB = new StringBuilder();

            SB.AppendLine("License.Status.Licensed = " + License.Status.Licensed.ToString());
            // Blank lines separate the groups: overall state, expiry and hardware match, then one
            // group per lock kind with its enabled flag and limits.
            SB.AppendLine();

            // Expiration expired lock
            SB.AppendLine("License.Status.Expired = " + License.Status.Expired.ToString());
            SB.AppendLine("License.Status.HardwareNotMatched = " + License.Status.HardwareNotMatched.ToString());
            SB.AppendLine();

            // Evaluation based locks.
            SB.AppendLine("License.Status.Evaluation_Lock_Enabled = " + License.Status.Evaluation_Lock_Enabled.ToString());
            SB.AppendLine("License.Status.Evaluation_Type = " + License.Status.Evaluation_Type.ToString());
            SB.AppendLine("License.Status.Evaluation_Time = " + License.Status.Evaluation_Time.ToString());
            SB.AppendLine("License.Status.Evaluation_Time_Current = " + License.Status.Evaluation_Time_Current.ToString());
            SB.AppendLine();

            // Hardware lock
            SB.AppendLine("License.Status.Hardware_Lock_Enabled = " + License.Status.Hardware_Lock_Enabled.ToString());
            SB.AppendLine("License.Status.License_HardwareID = " + License.Status.License_HardwareID);
            SB.AppendLine();

            // Expiration date
            SB.AppendLine("License.Status.Expiration_Date_Lock_Enable = " + License.Status.Expiration_Date_Lock_Enable.ToString());
            SB.AppendLine("License.Status.Expiration_Date = " + License.Status.Expiration_Date.ToString());
            SB.AppendLine();

            // Number of uses
            SB.AppendLine("License.Status.Number_Of_Uses_Lock_Enable = " + License.Status.Number_Of_Uses_Lock_Enable.ToString());
            SB.AppendLine("License.Status.Number_Of_Uses = " + License.Status.Number_Of_Uses.ToString());
            SB.AppendLine("License.Status.Number_Of_Uses_Current = " + License.Status.Number_Of_Uses_Current.ToString());
            SB.AppendLine();

            // Number of instances
            SB.AppendLine("License.Number_Of_Instances_Lock_Enable = " + License.Status.Number_Of_Instances_Lock_Enable.ToString());
            SB.AppendLine("License.Status.Number_Of_Instances = " + License.Status.Number_Of_Instances.ToString());
            SB.AppendLine();

            SB.AppendLine("Current hardware ID = " + License.Status.HardwareID.ToString());
            SB.AppendLine();

            SB.AppendLine("Additional License Information:");
            // Entries are listed only when Licensed is true; otherwise the heading is the report's
            // last line.
            if ((License.Status.Licensed))
            {
                // Walks the list by index from 0 to Count - 1; for an empty list loopTo is -1 and
                // no line is added.
                for (int i = 0, loopTo = License.Status.KeyValueList.Count - 1; i <= loopTo; i++)
                    SB.AppendLine("   Key: " + License.Status.KeyValueList.GetKey(i).ToString() + "; Value: " + License.Status.KeyValueList.GetByIndex(i).ToString());
            }

            // Replaces the previous contents, so each click shows a fresh snapshot rather than
            // appending to the last one.
            TextBox1.Text = SB.ToString();
        }
    }
}
