/*
 * Finds, checks and activates a licence file for the component licensing model, and supplies many
 * static one-line wrappers around framework calls plus a small xorshift random generator. abp
 * loads the embedded LicenseSettings.ini into the static CurrentLicense template once.
 * ValidateLicenseFile then turns the template's FileName into either one fixed path or a directory
 * search. TryActivateLicense decides each candidate by its public key and, for machine-bound
 * files, by hardware keys or by the current INI model. An accepted candidate replaces
 * activeLicense, and its file bytes fill the static cachedLicense. abp then passes those bytes to
 * LicenseManager2 and returns them Base64-encoded inside a ValidationLicense.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Collections;
using System.Management;
using IniConfig;
using h;

namespace Licensing
{
    internal partial class LicenseValidator : LicenseProvider
    {
        #region License Provider
        /// <summary>
        /// This attribute ensures that a license can be granted only to this object.
        /// </summary>
        [LicenseProvider(typeof(LicenseValidator))]
        private class ValidatorHost
        {
            /// <summary>
            /// LicenseManager.Validate throws a LicenseException when no valid license can be
            /// granted for the given type, so simply returning from this method means the check
            /// passed.
            /// </summary>
            private void ValidateLicenseType()
            {
                // Verify whether a license has been granted for this type.
                System.ComponentModel.LicenseManager.Validate(typeof(LicenseValidator));
            }

            public ValidatorHost()
            {
                Bootstrap.RuntimeInitializer.Initialize();
            }
        }

        /// <summary>
        /// Holds the owner and key text given at construction and exposes the key through
        /// LicenseKey. Dispose releases nothing, so disposing an instance has no effect on it.
        /// </summary>
        private class ValidationLicense : System.ComponentModel.License
        {
            private object licenseOwner;
            private string keyText;

            /// <summary>Initializes a new instance of the class.</summary>
            /// <param name="owner">The machine or object that is determining whether a valid license has been granted.</param>
            /// <param name="key">A string used to determine whether a valid license has been granted.</param>
            public ValidationLicense(object owner, string key)
            {
                Bootstrap.RuntimeInitializer.Initialize();
                licenseOwner = owner;
                keyText = key;
            }

            /// <summary>
            /// Gets the license key.
            /// </summary>
            public override string LicenseKey { get { return keyText; } }

            /// <summary>
            /// Disposes the license.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        /// <summary>
        /// Constructing an instance starts a process-wide timer, and the first tick of that timer
        /// ends the process.
        /// </summary>
        private class CheckScheduler
        {

            /// <summary>
            /// Static, so every CheckScheduler instance shares one timer, and each new instance
            /// overwrites the reference held by the one before it.
            /// </summary>
            internal static System.Threading.Timer CheckTimer;

            public CheckScheduler()
            {
                Bootstrap.RuntimeInitializer.Initialize();
                // The due time is 1500 * 60 = 90000 ms, so the first tick comes 90 seconds after
                // construction. The period is 30000 ms, but the first tick disposes the timer, so
                // no later tick is expected.
                CheckTimer = new System.Threading.Timer(OnTimerTick, null, 1500 * 60, 500 * 60);
            }
            /// <summary>
            /// Runs on a thread-pool thread, not the UI thread.
            /// </summary>
            internal void OnTimerTick(object state)
            {
                // The timer is disposed before the call below so that no further ticks are queued
                // if that call returns or throws.
                CheckTimer.Dispose();
                try
                {
                    // Passes the result of GetCurrentProcess and the code 1 to TerminateProcess.
                    // Any exception is swallowed, so a failed call simply leaves the process
                    // running.
                    LicenseValidator.TerminateProcess(LicenseValidator.GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }

        }
        #endregion License Provider

        /// <summary>
        /// Each instance starts with an empty LicenseFile in activeLicense. TryActivateLicense
        /// closes that file and replaces it when it accepts a candidate.
        /// </summary>
        public LicenseValidator()
        {
            Bootstrap.RuntimeInitializer.Initialize();
            activeLicense = new IniDocument.LicenseFile();
        }

        /// <summary>
        /// Runs once, before the type is first used, and sets the shared static state that the
        /// validation methods read and write.
        /// </summary>
        static LicenseValidator()
        {
            Bootstrap.RuntimeInitializer.Initialize();
            CurrentLicense = null;
            checkCount = 0;
            // failureCount starts at 1, not at 0, while checkCount starts at 0.
            failureCount = 1;
            minorVersion = 1;
            buildVersion = 1;
            machineKey = "";
            productName = "";
            keyName = "";
            boardKey = "";
            biosKey = "";
            networkKey = "";
            fallbackKey = "";
            installKey = "";
            hostKey = "";
            // int.MaxValue is the starting value here, so no day-based limit applies until
            // something lowers it.
            graceDays = int.MaxValue;
            gracePeriod = 0;
            licenseText = "";
            // Both timestamps hold the local time at which the type was initialized, not the time
            // of any check.
            installedAt = DateTime.Now;
            lastCheckedAt = DateTime.Now;
            checkTimer = null;
            isVerified = false;
            isChecking = false;
            isLoaded = false;
            isDisabled = false;
            readLock = new object();
            stateLock = new object();
            scheduler = null;
            // An empty array, so abp still has bytes to hand on and encode when no candidate file
            // could be read.
            cachedLicense = new byte[0];
        }

        /// <summary>
        /// Loads the template from the embedded LicenseSettings.ini when none is loaded, then
        /// searches for a licence file that it accepts. An accepted file's bytes are handed on to
        /// LicenseManager2; otherwise the result is null. GetLicense passes an empty array.
        /// </summary>
        private System.ComponentModel.License abp(byte[] data)
        {
            // The template is loaded only on the first call. After that the static CurrentLicense
            // is reused, so a change to the embedded resource takes effect only in a new process.
            if (CurrentLicense == null)
            {
                IniDocument.LicenseFile template = new IniDocument.LicenseFile();
                // GetManifestResourceStream returns null when no resource of this name exists, and
                // the BinaryReader constructor below then throws ArgumentNullException.
                Stream stream = (Stream)GetManifestResourceStream2(typeof(LicenseValidator).Assembly, "LicenseSettings.ini");
                BinaryReader reader = new BinaryReader(stream);
                // The whole stream is read in one call. The stream length is cast to int, so the
                // resource is assumed to be smaller than 2 GB.
                LoadLicenseData(template, ReadStreamBytes(reader, (int)GetStreamLength(stream)));
                // Closing the BinaryReader also closes the resource stream underneath it.
                CloseReader(reader);
                CurrentLicense = template;
            }
            // Any rejection, including a missing file or a wrong hardware binding, produces a null
            // license rather than an exception. The exception is a search directory that does not
            // exist, which Directory.GetFiles reports by throwing.
            if (!ValidateLicenseFile(CurrentLicense))
            {
                return null;
            }
            // cachedLicense holds the bytes of the file that TryActivateLicense accepted last. If
            // reading that file failed, it keeps its earlier content, which at first is the empty
            // array set in the static constructor.
            SetLicenseBytes(cachedLicense);
            // The license key is the Base64 text of the same bytes, so an empty cache gives an
            // empty key string.
            return new ValidationLicense(this, (string)EncodeBase64(cachedLicense));
        }

        /// <summary>
        /// Has two modes. If FileName is non-empty and lacks a marker string from
        /// StringTable.Lookup, it names one file, and that file alone is tried. Otherwise FileName,
        /// or a default pattern when it is empty, is used as a wildcard over one directory.
        /// </summary>
        private bool ValidateLicenseFile(IniDocument.LicenseFile template)
        {
            // Fixed-file mode. The directory defaults to the folder that holds the executable.
            if (template.FileName.Length > 0 && template.FileName.IndexOf(StringTable.Lookup.Get(1503179047 ^ 1503195455)) < 0)
            {
                string directory = Path.GetDirectoryName(Application.ExecutablePath);
                string fileName = template.FileName;
                // A FileName with this prefix names an Environment.SpecialFolder. The folder name
                // is taken from the start of FileName, cleaned and parsed, and then replaced by
                // that folder's real path.
                if (fileName.StartsWith(StringTable.Lookup.Get(-1097354150 ^ -1097364910)))
                {
                    try
                    {
                        // folderEnd points just past the first end marker. If the marker is
                        // missing, IndexOf returns -1 and folderEnd becomes 0, so folderName is
                        // empty and Enum.Parse throws.
                        int folderEnd = fileName.IndexOf(StringTable.Lookup.Get(~485396637 ^ -485392710)) + 1;
                        // Three decorating substrings are removed, leaving a bare enum name for
                        // the case-insensitive parse below.
                        string folderName = fileName.Substring(0, folderEnd).Replace(StringTable.Lookup.Get(1755624743 ^ -1972462727 ^ -490074084), "").Replace(StringTable.Lookup.Get(-2059514413 ^ -2059510783), "").Replace(StringTable.Lookup.Get(1189750635 ^ 1189754547), "");
                        // Enum.Parse throws ArgumentException for an unknown name. The catch below
                        // then keeps the executable folder and the raw FileName.
                        Environment.SpecialFolder folder = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), folderName, true);
                        string expanded = Environment.GetFolderPath(folder).ToString() + fileName.Substring(folderEnd);
                        // The expanded path is split at its last separator into a directory and a
                        // bare file name.
                        directory = expanded.Substring(0, expanded.LastIndexOf(StringTable.Lookup.Get(~2028603848 ^ -2028613721)));
                        fileName = expanded.Substring(expanded.LastIndexOf(StringTable.Lookup.Get(471287354 ^ 1748609728 ^ 1949226346)) + 1);
                    }
                    catch
                    {
                    }
                }

                // The directory and the file name are joined with a separator string from
                // StringTable.Lookup.
                string licensePath = directory + StringTable.Lookup.Get(unchecked(-435382651 - 334762041) ^ -770129956) + fileName;
                // A missing file is rejected without any attempt to load it.
                if (!File.Exists(licensePath))
                {
                    return false;
                }
                try
                {
                    // A null result, meaning the public key did not match, counts as rejection in
                    // this mode. Any exception thrown while loading also gives false.
                    return TryActivateLicense(licensePath, template) == true;
                }
                catch
                {
                    return false;
                }
            }

            // Search mode. The default pattern applies only when FileName is empty.
            string pattern = StringTable.Lookup.Get(-1653349707 ^ -1653366101);
            if (template.FileName.Length > 0)
            {
                pattern = template.FileName;
            }
            string searchDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            string searchName = template.FileName;
            // The same special-folder expansion as above is applied, and the file-name part
            // becomes the search pattern. If parsing fails, the executable folder and the
            // unexpanded pattern are used.
            if (searchName.StartsWith(StringTable.Lookup.Get(-1829363414 ^ -1829363934)))
            {
                try
                {
                    int folderEnd = searchName.IndexOf(StringTable.Lookup.Get(1757631812 ^ 1757627548)) + 1;
                    string folderName = searchName.Substring(0, folderEnd).Replace(StringTable.Lookup.Get(-159021373 << 2 ^ -636082866), "").Replace(StringTable.Lookup.Get(1757631812 ^ 1757627542), "").Replace(StringTable.Lookup.Get(-525227211 ^ -525223187), "");
                    Environment.SpecialFolder folder = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), folderName, true);
                    string expanded = Environment.GetFolderPath(folder).ToString() + searchName.Substring(folderEnd);
                    searchDirectory = expanded.Substring(0, expanded.LastIndexOf(StringTable.Lookup.Get(151519889 ^ 151534337)));
                    searchName = expanded.Substring(expanded.LastIndexOf(StringTable.Lookup.Get(151519889 ^ 151534337)) + 1);
                    pattern = searchName;
                }
                catch
                {
                }
            }

            // Directory.GetFiles throws when the directory does not exist. That exception is not
            // caught here, so it reaches the caller of abp.
            string[] files = Directory.GetFiles(searchDirectory, pattern);
            // Files are tried in the order Directory.GetFiles returns them. Files that throw while
            // loading, and files whose key does not match (null), are skipped. The first file that
            // gives true or false decides.
            for (int i = 0; i < files.Length; i++)
            {
                bool? result;
                try
                {
                    result = TryActivateLicense(files[i], template);
                }
                catch
                {
                    continue;
                }
                // For example, if file A has a different key (null) and file B has the right key
                // but the wrong hardware (false), the result is false, and file C is never tried.
                if (result.HasValue)
                {
                    return result.Value;
                }
            }
            // Reached when no file exists or no file carries the template's public key.
            return false;
        }

        // Returns null when the candidate's key does not match the template's key.
        private bool? TryActivateLicense(string path, IniDocument.LicenseFile template)
        {
            // The candidate is decrypted with the template's passphrase, and the template is
            // passed along as the reference.
            IniDocument.LicenseFile candidate = new IniDocument.LicenseFile();
            candidate.Load(path, template.Passphrase, template);

            // The keys must have the same length and the same bytes. For example, a 32-byte key
            // that differs only in its last byte fails the loop below.
            bool keyMatches = candidate.PublicKey.GetKeyBytes().Length == template.PublicKey.GetKeyBytes().Length;
            for (int i = 0; keyMatches && i < candidate.PublicKey.GetKeyBytes().Length; i++)
            {
                if (template.PublicKey.GetKeyBytes()[i] != candidate.PublicKey.GetKeyBytes()[i])
                {
                    keyMatches = false;
                }
            }
            // Keys shorter than 32 bytes are rejected even when they equal the template key, so
            // two empty keys never match.
            if (candidate.PublicKey.GetKeyBytes().Length < 32)
            {
                keyMatches = false;
            }
            // null tells the search loop to go on to the next file, unlike false, which stops the
            // search.
            if (!keyMatches)
            {
                candidate.Close();
                return null;
            }

            // Licences that are not machine-bound skip every hardware and model check and are
            // accepted at once.
            if (candidate.IsMachineBound)
            {
                // The mismatch flag is cleared first, so a mismatch recorded for an earlier file
                // does not carry over when this one passes.
                LicenseManager2.SetHardwareMismatch(false);
                // All nine identifiers are stored in static fields, so they stay set after this
                // call whether or not this candidate is accepted.
                machineKey = IniDocument.LicenseKeys.GetMachineId();
                productName = IniDocument.LicenseKeys.GetProductKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                keyName = IniDocument.LicenseKeys.GetNamedKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                boardKey = IniDocument.LicenseKeys.GetBoardKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                biosKey = IniDocument.LicenseKeys.GetBiosKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                networkKey = IniDocument.LicenseKeys.GetNetworkKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                fallbackKey = IniDocument.LicenseKeys.GetFallbackKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                installKey = IniDocument.LicenseKeys.GetInstallKey(candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork);
                hostKey = IniDocument.LicenseKeys.GetHostKey();
                // When the host key equals a particular string from StringTable.Lookup, the
                // fallback key is used in its place.
                if (hostKey == StringTable.Lookup.Get(unchecked(-1630702734 - 855236783) ^ 1809029549))
                {
                    hostKey = fallbackKey;
                }

                // A non-empty HardwareId binds the licence to one machine identity. An empty
                // HardwareId means the licence is bound to a stored INI model instead.
                string hardwareId = candidate.HardwareId;
                if (hardwareId.Length > 0)
                {
                    // Passes when MatchesHardwareId accepts the ID or when it equals any one of
                    // the nine computed keys, so the licence may be issued for whichever key suits
                    // the machine.
                    bool hardwareMatches = IniDocument.LicenseKeys.MatchesHardwareId(hardwareId, candidate.UseProcessor, candidate.UseBoard, candidate.UseBios, candidate.UseNetwork)
                        || machineKey.ToString() == hardwareId
                        || productName.ToString() == hardwareId
                        || keyName.ToString() == hardwareId
                        || boardKey.ToString() == hardwareId
                        || biosKey.ToString() == hardwareId
                        || networkKey.ToString() == hardwareId
                        || fallbackKey.ToString() == hardwareId
                        || installKey.ToString() == hardwareId
                        || hostKey.ToString() == hardwareId;
                    // A failed match sets the mismatch flag and returns false, and activeLicense
                    // keeps its previous value.
                    if (!hardwareMatches)
                    {
                        LicenseManager2.SetHardwareMismatch(true);
                        candidate.Close();
                        return false;
                    }
                }
                else if (candidate.IniModel == null)
                {
                    // With neither a hardware ID nor a model there is nothing to check against, so
                    // the candidate is refused as a mismatch.
                    LicenseManager2.SetHardwareMismatch(true);
                    candidate.Close();
                    return false;
                }
                else
                {
                    // Compares the current INI model with the licence's model by position. The two
                    // must match in section count, section names, key counts and key values.
                    // Failures on this path do not set the mismatch flag.
                    IniDocument.IniWriterModel currentModel = IniDocument.LoadCurrent();
                    // A different number of sections fails at once, before any section is
                    // compared.
                    if (currentModel.GetSections().Count != candidate.IniModel.GetSections().Count)
                    {
                        candidate.Close();
                        return false;
                    }
                    for (int i = 0; i < currentModel.GetSections().Count; i++)
                    {
                        IniDocument.IniSection currentSection = currentModel.GetSections().GetAt(i);
                        IniDocument.IniSection licensedSection = candidate.IniModel.GetSections().GetAt(i);
                        // Sections are matched by index, not by name, so the same sections in a
                        // different order fail.
                        if (currentSection.GetKeyCount() != licensedSection.GetKeyCount())
                        {
                            candidate.Close();
                            return false;
                        }
                        // Names are compared after trimming, so " Main " and "Main" match, but the
                        // comparison is case-sensitive.
                        if (currentSection.Name.Trim() != licensedSection.Name.Trim())
                        {
                            candidate.Close();
                            return false;
                        }
                        for (int j = 0; j < currentSection.GetKeyCount(); j++)
                        {
                            string currentValue = currentSection.GetKey(j).GetValue();
                            string licensedValue = licensedSection.GetKey(j).GetValue();
                            // A key passes when both values are null, or when both are non-null
                            // and equal after trimming. For example, null against "" fails, and "1
                            // " against "1" passes.
                            if ((currentValue == null) != (licensedValue == null)
                                || (currentValue != null && currentValue.Trim() != licensedValue.Trim()))
                            {
                                candidate.Close();
                                return false;
                            }
                        }
                    }
                }
            }

            // The previous license file is closed before it is replaced, so only the newest
            // accepted file stays open.
            if (activeLicense != null)
            {
                activeLicense.Close();
            }
            activeLicense = candidate;
            try
            {
                // If reading fails, cachedLicense keeps its previous bytes, yet the candidate is
                // still accepted.
                cachedLicense = ReadFileBytes(path);
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Returns the whole file as a new array sized from the file length, read with a single
        /// Read call.
        /// </summary>
        private byte[] ReadFileBytes(string path)
        {
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            stream.Close();
            return data;
        }

        /// <summary>
        /// UseMachineKeyStore is a process-wide static setting, so it affects every
        /// RSACryptoServiceProvider created afterwards and not only the licence code.
        /// </summary>
        internal static void SetMachineKeyStore(bool bValue)
        {
            RSACryptoServiceProvider.UseMachineKeyStore = bValue;
        }

        internal static bool IsLicenseValid()
        {
            return LicenseManager2.ValidateLicense();
        }

        internal static void ResetLicenseState()
        {
            LicenseManager2.ResetState();
        }

        internal static DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        internal static Type ResolveType(RuntimeTypeHandle RTH)
        {
            return Type.GetTypeFromHandle(RTH);
        }

        internal static object GetExecutablePath()
        {
            return Application.ExecutablePath;
        }

        /// <summary>
        /// The casts in these wrappers throw InvalidCastException when given an object of another
        /// type. A null string here throws NullReferenceException.
        /// </summary>
        internal static int GetStringLength(object vString)
        {
            return ((string)vString).Length;
        }

        internal static void EnsureCacheLoaded()
        {
            Bootstrap.RuntimeInitializer.Initialize();
        }

        /// <summary>
        /// Returns null, not an exception, when the assembly has no resource with this exact name.
        /// </summary>
        internal static object GetManifestResourceStream2(object vAssembly, object vName)
        {
            return ((Assembly)vAssembly).GetManifestResourceStream((string)vName);
        }

        internal static object GetReaderBaseStream(object vBinReader)
        {
            return ((BinaryReader)vBinReader).BaseStream;
        }

        internal static void SetStreamPosition(object vStream, long vPosition)
        {
            ((Stream)vStream).Position = vPosition;
        }

        internal static long GetStreamLength(object vStream)
        {
            return ((Stream)vStream).Length;
        }

        /// <summary>
        /// Returns fewer bytes than requested when the stream ends first, and an empty array at the
        /// end of the stream.
        /// </summary>
        internal static object ReadStreamBytes(object vBinaryReader, int vCount)
        {
            return ((BinaryReader)vBinaryReader).ReadBytes(vCount);
        }

        internal static object GetDefaultValue()
        {
            return StringTable.Lookup.GetDefault();
        }

        /// <summary>
        /// The mode must be set before CreateDecryptor is called, because a transform that already
        /// exists keeps the mode it was created with.
        /// </summary>
        internal static void SetCipherMode(object vRijndael_triple_Des_DES, CipherMode vCipherMode)
        {
            ((SymmetricAlgorithm)vRijndael_triple_Des_DES).Mode = vCipherMode;
        }

        internal static object CreateCipherDecryptor(object vRijndael_triple_Des_DES, object vKey, object vIV)
        {
            return ((SymmetricAlgorithm)vRijndael_triple_Des_DES).CreateDecryptor((byte[])vKey, (byte[])vIV);
        }

        internal static void WriteStreamBytes(object vStream, object vBytes, int vOffset, int vCount)
        {
            ((Stream)vStream).Write((byte[])vBytes, vOffset, vCount);
        }

        /// <summary>
        /// Writes the final, padded block. It is needed before the underlying stream holds the
        /// complete output.
        /// </summary>
        internal static void FlushCipherStream(object vCryptoStream)
        {
            ((CryptoStream)vCryptoStream).FlushFinalBlock();
        }

        /// <summary>
        /// ToArray copies the written bytes and still works after the MemoryStream has been closed.
        /// </summary>
        internal static object ToMemoryBytes(object vMemByte)
        {
            return ((MemoryStream)vMemByte).ToArray();
        }

        internal static void CloseStream(object vStream)
        {
            ((Stream)vStream).Close();
        }

        /// <summary>
        /// Closing a BinaryReader also closes its underlying stream.
        /// </summary>
        internal static void CloseReader(object vBinaryReader)
        {
            ((BinaryReader)vBinaryReader).Close();
        }

        /// <summary>
        /// Fills an existing LicenseFile in place from raw bytes. abp uses it for the embedded
        /// template.
        /// </summary>
        internal static void LoadLicenseData(object vLicenseFileObject, object vLicense_File_Bytes)
        {
            ((IniDocument.LicenseFile)vLicenseFileObject).LoadFromBytes((byte[])vLicense_File_Bytes);
        }

        internal static Type GetRuntimeType(object vObject)
        {
            return vObject.GetType();
        }

        internal static Type ResolveAssemblyType(object vAssembly, object vTypeName, bool vBool)
        {
            return ((Assembly)vAssembly).GetType((string)vTypeName, vBool);
        }

        internal static bool AreTypesEqual(Type vType1, Type vType2)
        {
            return vType1 == vType2;
        }

        internal static object GetRsaProvider(object vLicenseKey)
        {
            return ((IniDocument.LicenseKey)vLicenseKey).GetRsaProvider();
        }

        internal static void ClearKeyAlgorithm(object vRSA)
        {
            ((AsymmetricAlgorithm)vRSA).Clear();
        }

        internal static void ApplyVisualStyles()
        {
            Application.EnableVisualStyles();
        }

        internal static void ProcessPendingEvents()
        {
            Application.DoEvents();
        }

        internal static void ShowControl(object vControl)
        {
            ((Control)vControl).Show();
        }

        internal static void RefreshControl(object vControl)
        {
            ((Control)vControl).Invalidate();
        }

        internal static void HideControl(object vControl)
        {
            ((Control)vControl).Hide();
        }

        internal static DialogResult ShowFormDialog(object vForm)
        {
            return ((Form)vForm).ShowDialog();
        }

        internal static object GetSpecialFolderPath(Environment.SpecialFolder vSP)
        {
            return Environment.GetFolderPath(vSP);
        }

        internal static object ConcatStrings(object vString1, object vString2)
        {
            return ((string)vString1) + ((string)vString2);
        }

        internal static bool DirectoryExists(object vPath)
        {
            return Directory.Exists((string)vPath);
        }

        internal static object CreateDirectoryAt(object vPath)
        {
            return Directory.CreateDirectory((string)vPath);
        }

        internal static object GetCurrentDomain()
        {
            return AppDomain.CurrentDomain;
        }

        internal static object GetDomainBaseDirectory(object vCurrentDomain)
        {
            return ((AppDomain)vCurrentDomain).BaseDirectory;
        }

        /// <summary>
        /// Returns the index at which the item was stored.
        /// </summary>
        internal static int AddToList(object vArrayList, object vAdd)
        {
            return ((ArrayList)vArrayList).Add(vAdd);
        }

        internal static object GetSetupInformation(object vCurrentDomain)
        {
            return ((AppDomain)vCurrentDomain).SetupInformation;
        }

        internal static object GetPrivateBinPath(object vSetupInformation)
        {
            return ((AppDomainSetup)vSetupInformation).PrivateBinPath;
        }

        /// <summary>
        /// Returns null when no data is stored under the name.
        /// </summary>
        internal static object GetDomainData(object vCurrentDomain, object vName)
        {
            return ((AppDomain)vCurrentDomain).GetData((string)vName);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the index is outside 0 to Count - 1.
        /// </summary>
        internal static object GetListItem(object vArrayList, int vLocation)
        {
            return ((ArrayList)vArrayList)[vLocation];
        }

        internal static int GetListCount(object vArrayList)
        {
            return ((ArrayList)vArrayList).Count;
        }

        internal static object GetDirectoryName(object vPathToFile)
        {
            return Path.GetDirectoryName((string)vPathToFile);
        }

        internal static object GetAssemblyLocation(object vAssembly)
        {
            return ((Assembly)vAssembly).Location;
        }

        /// <summary>
        /// StartsWith with no comparison argument uses the current culture, not an ordinal
        /// comparison.
        /// </summary>
        internal static bool StartsWithText(object vString1, object vString2)
        {
            return ((string)vString1).StartsWith((string)vString2);
        }

        internal static int IndexOfText(object vString1, object vString2)
        {
            return ((string)vString1).IndexOf((string)vString2);
        }

        internal static object SubstringRange(object vString, int vStart, int vLength)
        {
            return ((string)vString).Substring(vStart, vLength);
        }

        /// <summary>
        /// Throws when the text to replace is null or empty.
        /// </summary>
        internal static object ReplaceText(object vString1, object vString2, object vString3)
        {
            return ((string)vString1).Replace((string)vString2, (string)vString3);
        }

        /// <summary>
        /// Throws ArgumentException when the text names no member of the enum. The bool argument
        /// selects case-insensitive matching.
        /// </summary>
        internal static object ParseEnum(Type vType, object vString, bool vBool)
        {
            return Enum.Parse(vType, (string)vString, vBool);
        }

        internal static object SubstringFrom(object vString, int vStart)
        {
            return ((string)vString).Substring(vStart);
        }

        /// <summary>
        /// Returns -1 when the text is not found, and callers that add 1 to it then start from
        /// index 0.
        /// </summary>
        internal static int LastIndexOfText(object vString1, object vString2)
        {
            return ((string)vString1).LastIndexOf((string)vString2);
        }

        internal static void DisposeTimer(object vTimer)
        {
            ((System.Threading.Timer)vTimer).Dispose();
        }

        internal static void InitializeCrc32()
        {
            IniDocument.Crc32.InitializeDefault();
        }

        internal static object GetKeyBytes(object vLicenseKey)
        {
            return ((IniDocument.LicenseKey)vLicenseKey).GetKeyBytes();
        }

        internal static object ConvertKeyBytes(object vBytes)
        {
            return IniDocument.DecodeKey((byte[])vBytes);
        }

        internal static object ConcatThreeStrings(object vString1, object vString2, object vString3)
        {
            return ((string)vString1) + ((string)vString2) + ((string)vString3);
        }

        /// <summary>
        /// Returns null when the subkey does not exist. Opening with vWritable true is needed
        /// before values can be set on the returned key.
        /// </summary>
        internal static object OpenRegistrySubKey(object vKey, object vString, bool vWritable)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).OpenSubKey((string)vString, vWritable);
        }

        internal static object ComputeStringHashHex(object vString)
        {
            return IniDocument.Crc32.ComputeStringHashHex((string)vString);
        }

        internal static object EncodeBase64(object vBytes)
        {
            return Convert.ToBase64String((byte[])vBytes);
        }

        internal static void SetKeyBytes(object vLicenseKey, object vBytes)
        {
            ((IniDocument.LicenseKey)vLicenseKey).SetKeyBytes((byte[])vBytes);
        }

        internal static int NextRandomInt(object vRandom, int vMax)
        {
            // Goes through XorShiftRandom.NextBounded, so it throws for a negative maximum and
            // returns a value from 0 up to, but not including, vMax.
            return ((XorShiftRandom)vRandom).NextBounded(vMax);
        }

        internal static object GetRegistrySubKeys(object vKey)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).GetSubKeyNames();
        }

        internal static object GetHostIdentifier()
        {
            return IniDocument.LicenseKeys.GetMachineId();
        }

        internal static object JoinStrings(object vStrings)
        {
            return string.Concat((string[])vStrings);
        }

        internal static bool FileExists(object vFile)
        {
            return File.Exists((string)vFile);
        }

        internal static object GetFileDigest(object vPath)
        {
            return IniDocument.ComputeFileHash((string)vPath);
        }

        /// <summary>
        /// Returns null when the value does not exist.
        /// </summary>
        internal static object GetRegistryValue(object vKey, object vString)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).GetValue((string)vString);
        }

        internal static object ComputeStringDigest(object vString)
        {
            return IniDocument.ComputeHash((string)vString);
        }

        internal static void SetRegistryValue(object vKey, object vString, object vString2)
        {
            ((Microsoft.Win32.RegistryKey)vKey).SetValue((string)vString, vString2);
        }

        internal static DateTime GetDateValue(object vString)
        {
            return IniDocument.ParseDate((string)vString);
        }

        internal static object GetTextDigest(object vString)
        {
            return IniDocument.HashText((string)vString);
        }

        /// <summary>
        /// A null string gives 0. Text that is not numeric throws FormatException, and a number
        /// outside the int range throws OverflowException.
        /// </summary>
        internal static int ParseInt(object vString)
        {
            return Convert.ToInt32((string)vString);
        }

        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, because its positive value does not
        /// fit in an int.
        /// </summary>
        internal static int AbsoluteValue(int vInt)
        {
            return Math.Abs(vInt);
        }

        internal static decimal ToDecimal(int vInt)
        {
            return vInt;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9m gives 2 and -2.9m gives -2. Values outside the
        /// int range throw OverflowException.
        /// </summary>
        internal static int ToInteger(decimal vDecimal)
        {
            return (int)vDecimal;
        }

        internal static bool IsGreater(decimal vDecimal1, decimal vDecimal2)
        {
            return vDecimal1 > vDecimal2;
        }

        internal static object FormatDate(DateTime vString)
        {
            return IniDocument.FormatDate(vString);
        }

        internal static object CreateRegistrySubKey(object vKey, object vString)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).CreateSubKey((string)vString);
        }

        internal static object OpenRegistryKey(object vKey, object vString)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).OpenSubKey((string)vString);
        }

        internal static int GetValueCount(object vKey)
        {
            return ((Microsoft.Win32.RegistryKey)vKey).ValueCount;
        }

        internal static object ListValueNames(object vRegistryKey)
        {
            return ((Microsoft.Win32.RegistryKey)vRegistryKey).GetValueNames();
        }

        internal static void CloseRegistryKey(object vKey)
        {
            ((Microsoft.Win32.RegistryKey)vKey).Close();
        }

        /// <summary>
        /// The result is negative when the first time is earlier, zero when both are equal and
        /// positive when it is later. Only ticks are compared, and DateTimeKind is ignored.
        /// </summary>
        internal static int CompareDates(DateTime vTime, DateTime vCurrentTime)
        {
            return System.DateTime.Compare(vTime, vCurrentTime);
        }

        internal static object GetProcessHandle()
        {
            return Process.GetCurrentProcess();
        }

        internal static object GetProcessName(object vProcess)
        {
            return ((Process)vProcess).ProcessName;
        }

        /// <summary>
        /// Returns an empty array, not null, when no process has that name.
        /// </summary>
        internal static object FindProcessesByName(object vProcessName)
        {
            return Process.GetProcessesByName((string)vProcessName);
        }

        /// <summary>
        /// Throws FormatException for text that is not valid Base64.
        /// </summary>
        internal static object DecodeBase64(object vBase64)
        {
            return Convert.FromBase64String((string)vBase64);
        }

        internal static void CloseForm(object vForm)
        {
            ((Form)vForm).Close();
        }

        internal static object InvokeConstructor(object vConstructor, object vArguments)
        {
            return ((ConstructorInfo)vConstructor).Invoke((object[])vArguments);
        }

        /// <summary>
        /// This method and the setters after it only forward a value to LicenseManager2. The
        /// LicenseManager2 method named in each body, not the wrapper's own name, decides which
        /// setting changes.
        /// </summary>
        internal static void SetLicenseFlag(bool vBool)
        {
            LicenseManager2.SetDateTimeNow(vBool);
        }

        internal static object GetFallbackKey(bool useProcessor, bool useBoard, bool useBios, bool useNetwork)
        {
            return IniDocument.LicenseKeys.GetFallbackKey(useProcessor, useBoard, useBios, useNetwork);
        }

        internal static void ApplyLicenseCode(object vString)
        {
            LicenseManager2.SetEncodedLicenseKey((string)vString);
        }

        internal static void SetHardwareId(object vString)
        {
            LicenseManager2.License_HardwareID = (string)vString;
        }

        internal static object RetrieveHardwareId()
        {
            return LicenseManager2.RetrieveHardwareId();
        }

        internal static void ClearSortedList(object vTable)
        {
            ((SortedList)vTable).Clear();
        }

        internal static object GetHashtableEnumerator(object vHashTable)
        {
            return ((Hashtable)vHashTable).GetEnumerator();
        }

        internal static object GetEntryKey(object vEnumerator)
        {
            return ((IDictionaryEnumerator)vEnumerator).Key;
        }

        internal static object GetEntryValue(object vEnumerator)
        {
            return ((IDictionaryEnumerator)vEnumerator).Value;
        }

        internal static bool MoveNextEntry(object vEnumerator)
        {
            return ((IEnumerator)vEnumerator).MoveNext();
        }

        /// <summary>
        /// Throws SynchronizationLockException when the calling thread does not hold the lock.
        /// </summary>
        internal static void ExitMonitor(object vLock)
        {
            System.Threading.Monitor.Exit(vLock);
        }

        internal static void SetTrialMode(bool vLicenseBlackout)
        {
            LicenseManager2.SetLicenseBlackout(vLicenseBlackout);
        }

        internal static void SetRemainingDays(int vInt)
        {
            LicenseManager2.SetDisabledNumberActivations(vInt);
        }

        internal static void SetEvaluationType(global::License.EvaluationType eType)
        {
            LicenseManager2.SetEvaluationType(eType);
        }

        internal static void SetUsageCount(int vInt)
        {
            LicenseManager2.SetActivationsAllowed(vInt);
        }

        internal static void SetOfflineMode(bool vBool)
        {
            LicenseManager2.SetDisableRetrieveActivations(vBool);
        }

        internal static void SetDebugMode(bool vBool)
        {
            LicenseManager2.SetLicenseExpire(vBool);
        }

        internal static void SetExpiryDate(DateTime vTime)
        {
            LicenseManager2.SetNetworkTime(vTime);
        }

        internal static void SetStrictMode(bool value)
        {
            LicenseManager2.SetProductKeyType(value);
        }

        internal static void SetMaxInstances(int vInt)
        {
            LicenseManager2.SetEvalDaysAllowed(vInt);
        }

        internal static void SetGracePeriod(int vInt)
        {
            LicenseManager2.SetDaysLeft(vInt);
        }

        internal static void SetNetworkCheck(bool vBool)
        {
            LicenseManager2.SetDisabledKeyStatus(vBool);
        }

        internal static void SetCheckInterval(int vInt)
        {
            LicenseManager2.SetIsTampered(vInt);
        }

        internal static void SetLicenseBytes(object value)
        {
            LicenseManager2.SetPasswordSha1((byte[])value);
        }

        internal static object TrimText(object vString)
        {
            return ((string)vString).Trim();
        }

        internal static object UpperText(object vString)
        {
            return ((string)vString).ToUpper();
        }

        internal static object GetFullFilePath(object vPath)
        {
            return Path.GetFullPath((string)vPath);
        }

        internal static object GetFileNameOnly(object vPath)
        {
            return Path.GetFileName((string)vPath);
        }

        internal static object StartProcess(object vPath)
        {
            return Process.Start((string)vPath);
        }

        internal static object StartProcessWithArguments(object vFile, object vPath)
        {
            return Process.Start((string)vFile, (string)vPath);
        }

        internal static void SetAutoRenew(bool vBool)
        {
            LicenseManager2.SetEvaluationExpire(vBool);
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return (null == null);
        }

        internal static object GetNullValue()
        {
            return null;
        }

        /// <summary>
        /// A xorshift128 generator with four 32-bit state words. Each method other than FillBytes
        /// advances the state by exactly one step per call and derives its value from the new
        /// stateD. The sequence is fully determined by the seed, so it is not suited to
        /// cryptographic use.
        /// </summary>
        internal sealed class XorShiftRandom
        {
            /// <summary>
            /// stateA through stateD hold the generator's state. lastBits and bitsLeft buffer one
            /// 32-bit word for NextBool.
            /// </summary>
            private uint stateA, stateB, stateC, stateD;
            private uint lastBits;
            private int bitsLeft;

            /// <summary>
            /// This equals 1 / 2^31, so a 31-bit value times this multiplier falls in [0, 1).
            /// </summary>
            const double DoubleMultiplier = 1.0 / 0x80000000;

            public XorShiftRandom()
            {
                Bootstrap.RuntimeInitializer.Initialize();
                bitsLeft = 32;
                Seed(Environment.TickCount);
            }

            public XorShiftRandom(int seed)
            {
                Bootstrap.RuntimeInitializer.Initialize();
                bitsLeft = 32;
                Seed(seed);
            }

            /// <summary>
            /// Only stateA depends on the seed, and the other three words are fixed constants, so
            /// equal seeds give equal sequences. The NextBool buffer is not reset.
            /// </summary>
            public void Seed(int seed)
            {
                stateA = (uint)seed;
                stateB = 842502087u;
                stateC = 3579807591u;
                stateD = 273326509u;
            }

            /// <summary>
            /// One xorshift step. The last three state words shift down by one place, and stateD
            /// becomes the new output.
            /// </summary>
            public uint NextUInt()
            {
                uint t = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;
                return stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8));
            }

            /// <summary>
            /// Masking off the sign bit gives a value from 0 to int.MaxValue.
            /// </summary>
            public int NextInt()
            {
                uint t = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;
                return (int)(0x7FFFFFFF & (int)(stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8))));
            }

            /// <summary>
            /// Throws for a negative argument. An argument of 0 always gives 0.
            /// </summary>
            public int NextBounded(int val)
            {
                if (val < 0)
                {
                    throw new ArgumentOutOfRangeException("max", val,
                        "Max argument must be greater than zero.");
                }

                uint t = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;

                // A 31-bit value is scaled into [0, val). For example, a masked value of
                // 0x40000000 gives 0.5, and with val = 10 the result is 5.
                return (int)(DoubleMultiplier * (0x7FFFFFFF & (int)(stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8)))) * val);
            }

            /// <summary>
            /// Returns a value from min up to, but not including, max. Equal bounds give min.
            /// </summary>
            public int NextRange(int min, int max)
            {
                if (min > max)
                {
                    throw new ArgumentOutOfRangeException("max", max,
                        "Max argument must be greater than Min.");
                }

                uint t = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;

                // The difference overflows when max - min is greater than int.MaxValue, and range
                // then wraps to a negative number.
                int range = max - min;

                // For example, min = -2000000000 and max = 2000000000 make range negative here.
                if (range < 0)
                {
                    // The wide case scales the full 32-bit output by 2^-32 and multiplies by the
                    // difference computed in long, which is 4000000000 in the example above. The
                    // result stays in [min, max).
                    return min + (int)(2.32830643653869628906e-10 * (stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8))) * ((long)max - (long)min));
                }

                return min + (int)(DoubleMultiplier * (0x7FFFFFFF & (int)(stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8)))) * range);
            }

            /// <summary>
            /// Returns a value in [0, 1) with 31 bits of resolution.
            /// </summary>
            public double NextDouble()
            {
                uint t = stateA ^ (stateA << 11);
                stateA = stateB;
                stateB = stateC;
                stateC = stateD;

                return DoubleMultiplier * (0x7FFFFFFF & (int)(stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8))));
            }

            /// <summary>
            /// Fills the buffer with little-endian 4-byte words, one step per word. It works on
            /// local copies of the state and writes them back at the end. A null buffer throws.
            /// </summary>
            public void FillBytes(byte[] buffer)
            {
                uint x = stateA;
                uint y = stateB;
                uint z = stateC;
                uint w = stateD;

                int i = 0;
                uint t;

                // The loop runs while at least four bytes remain. For a length of 6, it fills
                // bytes 0 to 3 and stops at i = 4.
                for (; i < buffer.Length - 3; )
                {
                    t = x ^ (x << 11);
                    x = y;
                    y = z;
                    z = w;

                    w = w ^ (w >> 19) ^ (t ^ (t >> 8));

                    buffer[i++] = (byte)(w & 0xFF);
                    buffer[i++] = (byte)((w & 0xFF00) >> 8);
                    buffer[i++] = (byte)((w & 0xFF0000) >> 16);
                    buffer[i++] = (byte)((w & 0xFF000000) >> 24);
                }

                // The remaining one to three bytes take the low bytes of one more word, so a
                // length of 6 takes two bytes from a second word. An empty buffer skips both parts
                // and leaves the state unchanged.
                if (i < buffer.Length)
                {
                    t = x ^ (x << 11);
                    x = y;
                    y = z;
                    z = w;

                    w = w ^ (w >> 19) ^ (t ^ (t >> 8));

                    buffer[i++] = (byte)(w & 0xFF);
                    if (i < buffer.Length)
                    {
                        buffer[i++] = (byte)((w & 0xFF00) >> 8);

                        if (i < buffer.Length)
                        {
                            buffer[i++] = (byte)((w & 0xFF0000) >> 16);

                            if (i < buffer.Length)
                            {
                                buffer[i] = (byte)((w & 0xFF000000) >> 24);
                            }
                        }
                    }
                }

                // Writing the state back makes the next call go on from after the last word used.
                stateA = x;
                stateB = y;
                stateC = z;
                stateD = w;
            }

            /// <summary>
            /// Hands out the 32 bits of one generated word one at a time, from lowest to highest. A
            /// new word is drawn only when all 32 bits have been used.
            /// </summary>
            public bool NextBool()
            {
                // bitsLeft counts the bits already used. It starts at 32 so that the very first
                // call draws a word, and after the 32nd bit it reaches 32 again.
                if (bitsLeft == 32)
                {
                    uint t = stateA ^ (stateA << 11);
                    stateA = stateB;
                    stateB = stateC;
                    stateC = stateD;

                    this.lastBits = stateD = stateD ^ (stateD >> 19) ^ (t ^ (t >> 8));
                    this.bitsLeft = 1;

                    return (this.lastBits & 1) == 1;
                }

                // For example, if the word ends in binary 101, the first three calls return true,
                // false and true.
                bitsLeft++;
                return ((this.lastBits >>= 1) & 1) == 1;
            }
        }
    }

}
