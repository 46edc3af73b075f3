/*
 * Publishes the licence state as static read-only properties, each of which first calls
 * LicenseManager2.ValidateLicense and then returns the matching LicenseManager2 value. It also
 * defines EvaluationType, the enum that LicenseFile.LoadFromBytes parses a licence's
 * EvaluationType field into.
 */
using System;
using System.Collections;
using h;

namespace License
{
    /// <summary>
    /// LicenseFile.LoadFromBytes maps its text with Enum.Parse, so a field must spell a member name
    /// exactly, as in "Runtime_Minutes"; an empty field becomes Trial_Days.
    /// </summary>
    public enum EvaluationType
    {
        /// <summary>
        /// The default member, with value 0, and what an empty EvaluationType field gives.
        /// </summary>
        Trial_Days,
        Runtime_Minutes
    }

    /// <summary>
    /// The licence state as LicenseManager2 holds it. The first read runs the licence check;
    /// later reads show its result until LicenseManager2.ResetState.
    /// </summary>
    public static class Status
    {
        /// <summary>
        /// Licensed alone returns the result of ValidateLicense itself rather than a stored field.
        /// </summary>
        public static bool Licensed { get { return LicenseManager2.ValidateLicense(); } }
        /// <summary>
        /// The ValidateLicense call comes before each read so that the field shows a checked state
        /// even when it is the first property used; its return value is dropped here.
        /// </summary>
        public static bool Expired { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Expired; } }
        public static bool HardwareNotMatched { get { LicenseManager2.ValidateLicense(); return LicenseManager2.HardwareNotMatched; } }
        public static bool Evaluation_Lock_Enabled { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Evaluation_Lock_Enabled; } }
        public static EvaluationType Evaluation_Type { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Evaluation_Type; } }
        public static int Evaluation_Time { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Evaluation_Time; } }
        public static int Evaluation_Time_Current { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Evaluation_Time_Current; } }
        public static bool Hardware_Lock_Enabled { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Hardware_Lock_Enabled; } }
        public static string License_HardwareID { get { LicenseManager2.ValidateLicense(); return LicenseManager2.License_HardwareID; } }
        public static bool Expiration_Date_Lock_Enable { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Expiration_Date_Lock_Enable; } }
        public static DateTime Expiration_Date { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Expiration_Date; } }
        public static bool Number_Of_Uses_Lock_Enable { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Number_Of_Uses_Lock_Enable; } }
        public static int Number_Of_Uses { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Number_Of_Uses; } }
        public static int Number_Of_Uses_Current { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Number_Of_Uses_Current; } }
        public static bool Number_Of_Instances_Lock_Enable { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Number_Of_Instances_Lock_Enable; } }
        public static int Number_Of_Instances { get { LicenseManager2.ValidateLicense(); return LicenseManager2.Number_Of_Instances; } }
        /// <summary>
        /// Unlike License_HardwareID, which returns the stored field, this one returns what
        /// LicenseManager2.RetrieveHardwareId gives.
        /// </summary>
        public static string HardwareID { get { LicenseManager2.ValidateLicense(); return LicenseManager2.RetrieveHardwareId(); } }
        public static SortedList KeyValueList { get { LicenseManager2.ValidateLicense(); return LicenseManager2.KeyValueList; } }
    }
}
