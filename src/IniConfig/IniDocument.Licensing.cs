using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace IniConfig {
	internal sealed partial class IniDocument
	{
		/// <summary>
		/// The 96-digit legacy key text, three decimal digits a byte, as LicenseKey.Import reads it
		/// back.
		/// </summary>
		internal static string DecodeKey(byte[] keyBytes)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte item in keyBytes)
			{
				text.Append(item.ToString(CultureInfo.InvariantCulture).PadLeft(3, '0'));
			}
			return text.ToString();
		}

		/// <summary>
		/// SHA-1 of the UTF-8 text.
		/// </summary>
		internal static byte[] ComputeHash(string text)
		{
			return new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		internal static string HashText(string text)
		{
			return BitConverter.ToString(ComputeHash(text)).Replace("-", "");
		}

		internal static string ComputeFileHash(string path)
		{
			return BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(File.ReadAllBytes(path))).Replace("-", "");
		}

		/// <summary>
		/// FormatDate and ParseDate share one culture-free round-trip format, so a stored date
		/// reads back to the same tick and kind.
		/// </summary>
		internal static string FormatDate(DateTime date)
		{
			return date.ToString("o", CultureInfo.InvariantCulture);
		}

		internal static DateTime ParseDate(string text)
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// RSACryptoServiceProvider is sealed, so this derives from RSA and hands the key on to one.
		/// A new instance carries a fresh random key.
		/// </summary>
		internal sealed class RsaKeyProvider : RSA
		{
			private RSACryptoServiceProvider provider;
			public RsaKeyProvider()
			{
				provider = new RSACryptoServiceProvider();
			}
			public override RSAParameters ExportParameters(bool includePrivateParameters)
			{
				return provider.ExportParameters(includePrivateParameters);
			}
			public override void ImportParameters(RSAParameters parameters)
			{
				provider.ImportParameters(parameters);
			}
			/// <summary>
			/// Checks an RSA PKCS#1 signature over the SHA-1 hash of data.
			/// </summary>
			public bool Verify(byte[] data, byte[] signature)
			{
				return provider.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
			}
		}

		/// <summary>
		/// The Windows IP_ADAPTER_INFO record, up to the fields MacAddressReader reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct NetworkAdapterInfo
		{
			public IntPtr Next;
			public int ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string Description;
			public uint AddressLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Address;
		}

		/// <summary>
		/// Identifiers of this machine. Each is built from the selected hardware values (processor,
		/// board, BIOS, network adapter) and one more source, each as Crc32 text, joined with "-".
		/// A value that cannot be read counts as the empty string.
		/// </summary>
		internal static class LicenseKeys
		{
			internal static string GetFallbackKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, Environment.MachineName);
			}
			internal static string GetProductKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, ReadManagementValue("Win32_OperatingSystem", "SerialNumber"));
			}
			internal static string GetNamedKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, Environment.UserName);
			}
			internal static string GetBoardKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, ReadManagementValue("Win32_BaseBoard", "Product"));
			}
			internal static string GetBiosKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, ReadManagementValue("Win32_BIOS", "Version"));
			}
			internal static string GetNetworkKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				string addresses = "";
				try
				{
					foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
					{
						addresses += item.GetPhysicalAddress().ToString();
					}
				}
				catch
				{
				}
				return Build(useProcessor, useBoard, useBios, useNetwork, addresses);
			}
			internal static string GetInstallKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				return Build(useProcessor, useBoard, useBios, useNetwork, AppDomain.CurrentDomain.BaseDirectory);
			}
			internal static string GetMachineId()
			{
				return IniDocument.Crc32.ComputeStringHashHex(Environment.MachineName);
			}
			internal static string GetHostKey()
			{
				return Dns.GetHostName();
			}
			/// <summary>
			/// Case and dashes are ignored, so "ab-cd" matches "ABCD".
			/// </summary>
			internal static bool MatchesHardwareId(string hardwareId, bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
			{
				string current = GetFallbackKey(useProcessor, useBoard, useBios, useNetwork);
				return string.Equals(hardwareId.Replace("-", ""), current.Replace("-", ""), StringComparison.OrdinalIgnoreCase);
			}
			private static string Build(bool useProcessor, bool useBoard, bool useBios, bool useNetwork, string extra)
			{
				ArrayList parts = new ArrayList();
				if (useProcessor)
				{
					parts.Add(IniDocument.Crc32.ComputeStringHashHex(ReadManagementValue("Win32_Processor", "ProcessorId")));
				}
				if (useBoard)
				{
					parts.Add(IniDocument.Crc32.ComputeStringHashHex(ReadManagementValue("Win32_BaseBoard", "SerialNumber")));
				}
				if (useBios)
				{
					parts.Add(IniDocument.Crc32.ComputeStringHashHex(ReadManagementValue("Win32_BIOS", "SerialNumber")));
				}
				if (useNetwork)
				{
					parts.Add(IniDocument.Crc32.ComputeStringHashHex(IniDocument.MacAddressReader.GetMacAddress()));
				}
				parts.Add(IniDocument.Crc32.ComputeStringHashHex(extra));
				return string.Join("-", (string[])parts.ToArray(typeof(string)));
			}
			/// <summary>
			/// The first non-null value of the property among the class's WMI instances. Where WMI
			/// cannot answer (under Mono it throws), the value is the empty string.
			/// </summary>
			private static string ReadManagementValue(string className, string property)
			{
				try
				{
					foreach (ManagementBaseObject item in new ManagementClass(className).GetInstances())
					{
						if (item[property] != null)
						{
							return item[property].ToString();
						}
					}
				}
				catch
				{
				}
				return "";
			}
		}

		/// <summary>
		/// A licence file, or the program's template, read from UTF-8 INI text: [License] holds the
		/// fields, [Values] any keys for the program. Signature signs the text without its own line.
		/// </summary>
		internal sealed class LicenseFile
		{
			private Stream stream;
			private string unsignedText;
			private string signature;
			public string FileName;
			public string Passphrase;
			public IniDocument.LicenseKey PublicKey;
			public bool IsMachineBound;
			public bool UseProcessor;
			public bool UseBoard;
			public bool UseBios;
			public bool UseNetwork;
			public string HardwareId;
			public IniDocument.IniWriterModel IniModel;
			public DateTime ExpirationDate;
			public global::License.EvaluationType EvaluationType;
			public int EvaluationTime;
			public int NumberOfUses;
			public int NumberOfInstances;
			public SortedList Values;
			public LicenseFile()
			{
				FileName = "";
				Passphrase = "";
				PublicKey = new IniDocument.LicenseKey();
				HardwareId = "";
				ExpirationDate = DateTime.MinValue;
				Values = new SortedList();
			}
			/// <summary>
			/// Keeps the file open until Close, and throws CryptographicException unless the text
			/// is signed with the template's key.
			/// </summary>
			public void Load(string path, string passphrase, IniDocument.LicenseFile template)
			{
				Passphrase = passphrase;
				stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
				try
				{
					byte[] data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);
					this.LoadFromBytes(data);
					if (!IniDocument.LicenseKey.VerifySignature(template.PublicKey.GetRsaProvider(), Encoding.UTF8.GetBytes(unsignedText), Convert.FromBase64String(signature)))
					{
						throw new CryptographicException("The licence signature does not hold.");
					}
				}
				catch
				{
					this.Close();
					throw;
				}
			}
			/// <summary>
			/// Decrypts data first when a passphrase is set (Rijndael CBC, key SHA-256 and IV MD5
			/// of the passphrase), then reads the fields. No signature is checked here.
			/// </summary>
			public void LoadFromBytes(byte[] data)
			{
				if (Passphrase.Length > 0)
				{
					byte[] secret = Encoding.UTF8.GetBytes(Passphrase);
					RijndaelManaged cipher = new RijndaelManaged();
					cipher.Mode = CipherMode.CBC;
					data = cipher.CreateDecryptor(new SHA256Managed().ComputeHash(secret), new MD5CryptoServiceProvider().ComputeHash(secret)).TransformFinalBlock(data, 0, data.Length);
				}
				string text = new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd();
				ArrayList unsignedLines = new ArrayList();
				signature = "";
				foreach (string line in text.Split('\n'))
				{
					if (line.TrimStart().StartsWith("Signature=", StringComparison.Ordinal))
					{
						signature = line.Substring(line.IndexOf('=') + 1).Trim();
					}
					else
					{
						unsignedLines.Add(line);
					}
				}
				unsignedText = string.Join("\n", (string[])unsignedLines.ToArray(typeof(string)));
				IniDocument.IniWriterModel model = new IniDocument.IniWriterModel(new StringReader(text));
				IniDocument.IniSection section = model.GetSections().Find("License");
				FileName = ReadValue(section, "FileName");
				// Only the template names its passphrase. A licence file keeps the one it was
				// opened with.
				if (ReadValue(section, "Passphrase").Length > 0)
				{
					Passphrase = ReadValue(section, "Passphrase");
				}
				PublicKey.Import(ReadValue(section, "PublicKey"));
				IsMachineBound = ReadFlag(section, "MachineBound");
				HardwareId = ReadValue(section, "HardwareId");
				UseProcessor = ReadFlag(section, "UseProcessor");
				UseBoard = ReadFlag(section, "UseBoard");
				UseBios = ReadFlag(section, "UseBios");
				UseNetwork = ReadFlag(section, "UseNetwork");
				string settings = ReadValue(section, "Settings");
				IniModel = settings.Length == 0 ? null : new IniDocument.IniWriterModel(new StringReader(Encoding.UTF8.GetString(Convert.FromBase64String(settings))));
				string date = ReadValue(section, "ExpirationDate");
				ExpirationDate = date.Length == 0 ? DateTime.MinValue : IniDocument.ParseDate(date);
				string evaluationType = ReadValue(section, "EvaluationType");
				EvaluationType = evaluationType.Length == 0 ? global::License.EvaluationType.Trial_Days : (global::License.EvaluationType)Enum.Parse(typeof(global::License.EvaluationType), evaluationType);
				int.TryParse(ReadValue(section, "EvaluationTime"), out EvaluationTime);
				int.TryParse(ReadValue(section, "NumberOfUses"), out NumberOfUses);
				int.TryParse(ReadValue(section, "NumberOfInstances"), out NumberOfInstances);
				Values = new SortedList();
				IniDocument.IniSection values = model.GetSections().Find("Values");
				for (int i = 0; values != null && i < values.GetKeyCount(); i++)
				{
					Values[values.GetKey(i).Name.Trim()] = values.GetKey(i).GetValue().Trim();
				}
			}
			public void Close()
			{
				if (stream != null)
				{
					stream.Close();
					stream = null;
				}
			}
			private static bool ReadFlag(IniDocument.IniSection section, string key)
			{
				bool flag;
				bool.TryParse(ReadValue(section, key), out flag);
				return flag;
			}
			/// <summary>
			/// The trimmed value of a key, or the empty string when the section lacks it.
			/// </summary>
			private static string ReadValue(IniDocument.IniSection section, string key)
			{
				for (int i = 0; i < section.GetKeyCount(); i++)
				{
					if (section.GetKey(i).Name.Trim() == key)
					{
						return section.GetKey(i).GetValue().Trim();
					}
				}
				return "";
			}
		}
	}
}
