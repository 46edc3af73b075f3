/*
 * Holds the licence state that the rest of the program reads as plain static fields.
 * ValidateLicense asks LicenseValidator to check the licence once, and an accepted licence reaches
 * aiw, which loads it with the template's passphrase and works out each lock. The trial start date
 * and a uses counter are kept in a per-licence registry key under the current user. ResetState
 * puts everything back to unlicensed defaults and clears the checked flag, so the next
 * ValidateLicense runs the check again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using IniConfig;
using Licensing;

namespace h
{
    /// <summary>
    /// The one store of the licence state that License.Status shows. Licensed is set only by aiw,
    /// which runs for a licence file that LicenseValidator accepted with the template's key.
    /// </summary>
    internal sealed class LicenseManager2
    {
        /// <summary>
        /// True only after aiw finds no expired lock and the instance count within its limit,
        /// through SetDateTimeNow.
        /// </summary>
        internal static bool Licensed;
        internal static bool Expired;
        internal static bool HardwareNotMatched;
        internal static bool Evaluation_Lock_Enabled;
        internal static global::License.EvaluationType Evaluation_Type;
        internal static int Evaluation_Time;
        internal static int Evaluation_Time_Current;
        internal static bool Hardware_Lock_Enabled;
        internal static string License_HardwareID;
        internal static bool Expiration_Date_Lock_Enable;
        internal static DateTime Expiration_Date;
        internal static bool Number_Of_Uses_Lock_Enable;
        internal static int Number_Of_Uses;
        internal static int Number_Of_Uses_Current;
        internal static bool Number_Of_Instances_Lock_Enable;
        internal static int Number_Of_Instances;
        /// <summary>
        /// Refilled with the licence's key/value entries on each aiw, sorted by key.
        /// </summary>
        internal static SortedList KeyValueList = new SortedList();
        private static bool isChecked;
        private static byte[] licenseBytes;
        private static string encodedLicenseKey;

        /// <summary>
        /// Field initializers run before this body, so KeyValueList already exists when ResetState
        /// clears it.
        /// </summary>
        static LicenseManager2()
        {
            ResetState();
        }

        /// <summary>
        /// Runs the licence check once, until ResetState, and answers whether it licensed.
        /// </summary>
        internal static bool ValidateLicense()
        {
            if (!isChecked)
            {
                // The flag is set before the check starts, so a check that throws is not retried
                // and Licensed stays false until ResetState.
                isChecked = true;
                // The result of GetLicense is discarded; the outcome is read back from Licensed.
                new LicenseValidator().GetLicense(LicenseManager.CurrentContext, typeof(LicenseValidator), null, false);
            }
            return Licensed;
        }

        /// <summary>
        /// Every member goes back to its unlicensed default and the accepted bytes are forgotten,
        /// so the next ValidateLicense checks again.
        /// </summary>
        internal static void ResetState()
        {
            isChecked = false;
            licenseBytes = new byte[0];
            encodedLicenseKey = "";
            Licensed = false;
            Expired = false;
            HardwareNotMatched = false;
            Evaluation_Lock_Enabled = false;
            Evaluation_Type = global::License.EvaluationType.Trial_Days;
            Evaluation_Time = 0;
            Evaluation_Time_Current = 0;
            Hardware_Lock_Enabled = false;
            License_HardwareID = "";
            Expiration_Date_Lock_Enable = false;
            // MinValue means no expiration date; aiw compares the licence's date against it to
            // decide whether that lock is on.
            Expiration_Date = DateTime.MinValue;
            Number_Of_Uses_Lock_Enable = false;
            Number_Of_Uses = 0;
            Number_Of_Uses_Current = 0;
            Number_Of_Instances_Lock_Enable = false;
            Number_Of_Instances = 0;
            KeyValueList.Clear();
        }

        /// <summary>
        /// Returns the bytes last given to SetPasswordSha1, or an empty array after ResetState.
        /// </summary>
        internal static byte[] akl()
        {
            return licenseBytes;
        }

        internal static void SetPasswordSha1(byte[] data)
        {
            licenseBytes = data;
        }

        internal static void SetEncodedLicenseKey(string text)
        {
            encodedLicenseKey = text;
        }

        /// <summary>
        /// aiw reads the licence with the template, so it can run once the template is loaded.
        /// </summary>
        internal static bool aix()
        {
            // RetrieveHardwareId and aiw both dereference CurrentLicense without a null check, so
            // they need this to be true first.
            return LicenseValidator.CurrentLicense != null;
        }

        /// <summary>
        /// The current hardware ID, from the template's four Use* flags.
        /// </summary>
        internal static string RetrieveHardwareId()
        {
            IniDocument.LicenseFile template = LicenseValidator.CurrentLicense;
            return IniDocument.LicenseKeys.GetFallbackKey(template.UseProcessor, template.UseBoard, template.UseBios, template.UseNetwork);
        }

        /// <summary>
        /// Applies an accepted licence and evaluates its locks. A lock is on when its limit is set
        /// (a date, or a number above 0). Trial days count from the first check, whose date is kept
        /// in the registry; runtime minutes count from this process's start. The uses counter is
        /// raised once per check. Licensed means no lock expired and the instances are within.
        /// </summary>
        internal static void aiw(byte[] data)
        {
            IniDocument.LicenseFile license = new IniDocument.LicenseFile();
            // The passphrase is set before LoadFromBytes so that loading uses the template's
            // passphrase.
            license.Passphrase = LicenseValidator.CurrentLicense.Passphrase;
            license.LoadFromBytes(data);
            // The key name is a hash of the licence's public key, so each key's trial date and
            // uses counter are stored apart; CreateSubKey also opens an existing key.
            RegistryKey store = Registry.CurrentUser.CreateSubKey("Software\\" + IniDocument.HashText(license.PublicKey.Export()));

            SetProductKeyType(license.IsMachineBound);
            // The hardware ID and its lock flag are only recorded here; HardwareNotMatched changes
            // only through SetHardwareMismatch.
            License_HardwareID = license.HardwareId;

            SetEvaluationExpire(license.ExpirationDate != DateTime.MinValue);
            SetNetworkTime(license.ExpirationDate);
            // Strictly later, so the licence still passes at the exact expiration instant.
            bool expired = Expiration_Date_Lock_Enable && DateTime.Now > Expiration_Date;

            SetLicenseBlackout(license.EvaluationTime > 0);
            SetEvaluationType(license.EvaluationType);
            SetDaysLeft(license.EvaluationTime);
            if (Evaluation_Type == global::License.EvaluationType.Trial_Days)
            {
                if (store.GetValue("FirstCheck") == null)
                {
                    // Written only on the first check, so later checks all measure from that same
                    // moment.
                    store.SetValue("FirstCheck", IniDocument.FormatDate(DateTime.Now));
                }
                // Whole days are truncated, so 2.9 elapsed days count as 2.
                SetDisabledNumberActivations((int)(DateTime.Now - IniDocument.ParseDate((string)store.GetValue("FirstCheck"))).TotalDays);
            }
            else
            {
                // Other evaluation types count whole minutes since this process started, e.g. 90.5
                // minutes gives 90, measured only when the check runs.
                SetDisabledNumberActivations((int)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalMinutes);
            }
            // Strictly greater, so with Evaluation_Time 30 a count of 30 still passes and 31
            // expires.
            expired |= Evaluation_Lock_Enabled && Evaluation_Time_Current > Evaluation_Time;

            SetDisabledKeyStatus(license.NumberOfUses > 0);
            SetActivationsAllowed(license.NumberOfUses);
            int uses;
            // A missing or non-numeric value leaves uses at 0, so the first check counts as use 1.
            int.TryParse(Convert.ToString(store.GetValue("Uses")), out uses);
            SetIsTampered(uses + 1);
            // Saved before the limit test, so a run that turns out expired is still counted.
            store.SetValue("Uses", Number_Of_Uses_Current.ToString());
            store.Close();
            // With Number_Of_Uses 5, checks 1 through 5 pass and the sixth expires.
            expired |= Number_Of_Uses_Lock_Enable && Number_Of_Uses_Current > Number_Of_Uses;

            SetDisableRetrieveActivations(license.NumberOfInstances > 0);
            SetEvalDaysAllowed(license.NumberOfInstances);
            // The count includes this process, so a limit of 1 allows a single running copy.
            bool instancesWithin = !Number_Of_Instances_Lock_Enable
                || Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length <= Number_Of_Instances;

            // Cleared first so that a repeated aiw replaces the entries instead of adding to them.
            KeyValueList.Clear();
            foreach (DictionaryEntry entry in license.Values)
            {
                KeyValueList.Add(entry.Key, entry.Value);
            }
            SetLicenseExpire(expired);
            // Too many instances leave Expired false but still make Licensed false.
            SetDateTimeNow(!expired && instancesWithin);
        }

        /// <summary>
        /// Each setter writes one field with no checks; this one writes Licensed.
        /// </summary>
        internal static void SetDateTimeNow(bool value)
        {
            Licensed = value;
        }

        internal static void SetLicenseExpire(bool value)
        {
            Expired = value;
        }

        internal static void SetHardwareMismatch(bool value)
        {
            HardwareNotMatched = value;
        }

        internal static void SetLicenseBlackout(bool value)
        {
            Evaluation_Lock_Enabled = value;
        }

        internal static void SetEvaluationType(global::License.EvaluationType value)
        {
            Evaluation_Type = value;
        }

        internal static void SetDaysLeft(int value)
        {
            Evaluation_Time = value;
        }

        /// <summary>
        /// Holds the elapsed trial days or minutes that aiw compares with Evaluation_Time.
        /// </summary>
        internal static void SetDisabledNumberActivations(int value)
        {
            Evaluation_Time_Current = value;
        }

        internal static void SetProductKeyType(bool value)
        {
            Hardware_Lock_Enabled = value;
        }

        internal static void SetEvaluationExpire(bool value)
        {
            Expiration_Date_Lock_Enable = value;
        }

        internal static void SetNetworkTime(DateTime value)
        {
            Expiration_Date = value;
        }

        internal static void SetDisabledKeyStatus(bool value)
        {
            Number_Of_Uses_Lock_Enable = value;
        }

        internal static void SetActivationsAllowed(int value)
        {
            Number_Of_Uses = value;
        }

        /// <summary>
        /// Holds the uses count including the current check, which aiw also writes back to the
        /// registry.
        /// </summary>
        internal static void SetIsTampered(int value)
        {
            Number_Of_Uses_Current = value;
        }

        internal static void SetDisableRetrieveActivations(bool value)
        {
            Number_Of_Instances_Lock_Enable = value;
        }

        /// <summary>
        /// Holds the instance limit; 0 goes with the instance lock being off.
        /// </summary>
        internal static void SetEvalDaysAllowed(int value)
        {
            Number_Of_Instances = value;
        }
    }
}
