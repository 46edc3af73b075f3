/*
 * Supplies licenses through the LicenseProvider hook and starts a polling check when the license
 * manager reports new data. GetLicense builds the license from an empty byte array and compares
 * two reads of h.LicenseManager2.akl(). When they differ, it sets isVerified and calls
 * CheckLicense. CheckLicense then re-arms itself on the static checkTimer every two seconds until
 * aix() succeeds. The registry helpers copy a key tree under HKEY_CURRENT_USER, or save a key's
 * values to a text file and write them back.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace Licensing
{
    internal partial class LicenseValidator : LicenseProvider
    {
		internal static IniConfig.IniDocument.LicenseFile CurrentLicense;
		private System.Threading.Timer licenseTimer;
		private System.Threading.Timer retryTimer;
		private Type licensedType;
		private IniConfig.IniDocument.LicenseFile activeLicense;
		private static int checkCount;
		private static int failureCount;
		private static int minorVersion;
		private static int buildVersion;
		private static string machineKey;
		private static string productName;
		private static string keyName;
		private static string boardKey;
		private static string biosKey;
		private static string networkKey;
		private static string fallbackKey;
		private static string installKey;
		private static string hostKey;
		private static int graceDays;
		private static int gracePeriod;
		private static string licenseText;
		private static DateTime installedAt;
		private static DateTime lastCheckedAt;
		/// <summary>
		/// Shared by every CheckLicense call; it is created only while isVerified holds and is
		/// stopped and cleared otherwise.
		/// </summary>
		private static System.Threading.Timer checkTimer;
		/// <summary>
		/// Set by GetLicense, and cleared by CheckLicense once aix() succeeds.
		/// </summary>
		private static bool isVerified;
		private static bool isChecking;
		private static bool isLoaded;
		private static bool isDisabled;
		private static object readLock;
		private static object stateLock;
		private static CheckScheduler scheduler;
		private static byte[] cachedLicense;

		[DllImport("Kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern bool TerminateProcess(IntPtr processHandle, Int32 exitCode);

		[DllImport("Kernel32.dll", EntryPoint = "GetCurrentProcess", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern IntPtr GetCurrentProcess();

		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
			byte[] bytes = h.LicenseManager2.akl();
			System.ComponentModel.License license = abp(new byte[0]);
			// The != on byte arrays compares references, so this holds only when akl() returns a
			// different array instance than the first call.
			if (h.LicenseManager2.akl() != null && h.LicenseManager2.akl().Length > 20 && h.LicenseManager2.akl() != bytes)
			{
				LicenseValidator.isVerified = true;
				LicenseValidator.CheckLicense(null);
			}
			return license;
		}

		/// <summary>
		/// Creates or opens the target under HKEY_CURRENT_USER and copies the whole tree into it;
		/// returns true unless an exception escapes.
		/// </summary>
		private bool CloneRegistryKey(RegistryKey source, string targetPath)
        {
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(targetPath);
			CopyKeyContents(source, registryKey);
			registryKey.Close();
			return true;
		}

		/// <summary>
		/// Copies values first, then recurses depth-first into each subkey, opening source children
		/// read-only.
		/// </summary>
		private void CopyKeyContents(RegistryKey source, RegistryKey target)
        {
			foreach (string name in source.GetValueNames())
			{
				object value = source.GetValue(name);
				target.SetValue(name, value);
			}
			foreach (string subKeyName in source.GetSubKeyNames())
			{
				RegistryKey sourceChild = source.OpenSubKey(subKeyName, false);
				RegistryKey targetChild = target.CreateSubKey(subKeyName);
				CopyKeyContents(sourceChild, targetChild);
			}
		}

		/// <summary>
		/// Builds name, separator, value, separator, and so on; for values A=1 and B=2 the text is
		/// A, 1, B, 2 joined by the separator.
		/// </summary>
		private void SaveRegistryValues(RegistryKey source, string fileName)
        {
			string text = "";
			foreach (string name in source.GetValueNames())
			{
				string valueText = source.GetValue(name).ToString();
				if (text.Length > 0)
				{
					text += StringTable.Lookup.Get(3730);
				}
				text += name;
				text += StringTable.Lookup.Get(3730);
				text += valueText;
			}
			new IniConfig.IniDocument().WriteText(text, fileName);
		}

		private void RestoreRegistryValues(string fileName, string targetPath)
		{
			string[] parts = new IniConfig.IniDocument().ReadText(fileName).Split(new char[] { '|' });
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(targetPath);
			// Pairs consecutive entries as name and value; with five parts, two pairs are written
			// and the fifth part is ignored.
			for (int i = 0; i < parts.Length / 2; i++)
			{
				// Every value is written back as a string, whatever its type was when saved.
				registryKey.SetValue(parts[i * 2], parts[i * 2 + 1]);
			}
			registryKey.Close();

		}

		internal static void CheckLicense(object state)
        {
			if (LicenseValidator.isVerified)
			{
				// Once aix() succeeds, polling stops for good and aiw() receives the current akl()
				// data.
				if (h.LicenseManager2.aix())
				{
					LicenseValidator.isVerified = false;
					if (LicenseValidator.checkTimer != null)
					{
						// Change(-1, -1) disables the timer so no further callbacks are scheduled.
						LicenseValidator.checkTimer.Change(-1, -1);
						LicenseValidator.checkTimer = null;
					}
					h.LicenseManager2.aiw(h.LicenseManager2.akl());
					return;
				}
				if (LicenseValidator.checkTimer == null)
				{
					// First call only: later ticks reach this method with the timer already set
					// and return without change.
					LicenseValidator.checkTimer = new System.Threading.Timer(new TimerCallback(LicenseValidator.CheckLicense), null, 2000, 2000);
					return;
				}
			}
			else if (LicenseValidator.checkTimer != null)
			{
				LicenseValidator.checkTimer.Change(-1, -1);
				LicenseValidator.checkTimer = null;
			}
		}
	}
}
