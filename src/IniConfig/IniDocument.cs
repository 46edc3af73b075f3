using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace IniConfig {
	internal sealed partial class IniDocument
	{
#if BIG_INTEGER_MATH
		// Kept out of the build: nothing calls it, and it needs BigNumber, ModularArithmetic and
		// DivideWithRemainder, which the program does not hold. No build defines this symbol.
		private sealed partial class BigIntegerMath
		{
			/// <summary>
			/// Squares number in place, using workspace as the product buffer and handing the old
			/// digit array back through workspace. workspace must hold at least twice number.Length
			/// words. Cross products a[i]*a[j] with i&lt;j are summed first, doubled by a one-bit
			/// shift, then the diagonal squares are added, so each cross product is multiplied only
			/// once.
			/// </summary>
			public static void SquareInto(IniDocument.BigNumber number, ref uint[] workspace)
			{
				// The arrays swap roles. source keeps the old digits for reading while number.Data
				// receives the result.
				uint[] product = workspace;
				workspace = number.Data;
				uint[] source = number.Data;
				uint length = number.Length;
				number.Data = product;
				unsafe
				{
					fixed (uint* sourcePtr = source, productPtr = product)
					{
						// The product is built by accumulation, so every word must start at zero,
						// including stale words past twice the length.
						uint* productEnd = productPtr + product.Length;
						uint* cursor;
						for (cursor = productPtr; (uint*)(nint)cursor < productEnd; cursor = (uint*)((nint)cursor + 4))
						{
							*cursor = 0u;
						}
						uint* sourceCursor = sourcePtr;
						uint* productCursor = productPtr;
						uint i = 0u;
						while (i < length)
						{
							if (*sourceCursor != 0u)
							{
								ulong carry = 0L;
								uint multiplier = *sourceCursor;
								uint* factorPtr = (uint*)((nint)sourceCursor + 4);
								// a[i]*a[j] belongs at word i+j, so with j starting at i+1 the
								// first target is word 2i+1.
								uint* targetPtr = (uint*)((nuint)(nint)productCursor + 2u * i * unchecked((nuint)4) + (nuint)4);
								uint j = i + 1u;
								while (j < length)
								{
									carry += (ulong)multiplier * (ulong)(*factorPtr) + (ulong)(*targetPtr);
									*targetPtr = (uint)carry;
									carry >>= 32;
									j += 1u;
									targetPtr = (uint*)((nint)targetPtr + 4);
									factorPtr = (uint*)((nint)factorPtr + 4);
								}
								// Earlier rows reach at most word i+length-1, so word i+length is
								// still zero and the carry can be stored rather than added.
								if (carry != 0L)
								{
									*targetPtr = (uint)carry;
								}
							}
							i += 1u;
							sourceCursor = (uint*)((nint)sourceCursor + 4);
						}
						// Each cross product occurs twice in the square, so the whole buffer is
						// shifted left one bit, with the top bit of each word carried into the
						// next.
						productCursor = productPtr;
						uint word;
						uint shiftCarry = 0u;
						for (; (uint*)(nint)productCursor < productEnd; productCursor = (uint*)((nint)productCursor + 4))
						{
							word = *productCursor;
							*productCursor = (word << 1 | shiftCarry);
							shiftCarry = word >> 31;
						}
						if (shiftCarry != 0u)
						{
							*productCursor = shiftCarry;
						}
						// a[i]^2 is added at words 2i and 2i+1, so productCursor advances two
						// words per source word.
						sourceCursor = sourcePtr;
						productCursor = productPtr;
						uint* sourceEnd = (uint*)((nuint)(nint)sourceCursor + length * unchecked((nuint)4));
						while (sourceCursor < sourceEnd)
						{
							ulong sum = (ulong)(*sourceCursor) * (ulong)(*sourceCursor) + (ulong)(*productCursor);
							*productCursor = (uint)sum;
							sum >>= 32;
							productCursor = (uint*)((nint)productCursor + 4);
							*productCursor += (uint)sum;
							// The high half wrapped, so a carry ripples upward until a word does
							// not become zero after incrementing.
							if (*productCursor < (uint)sum)
							{
								uint* carryPtr = (uint*)((nint)productCursor + 4);
								*carryPtr += 1u;
								uint* checkedPtr = carryPtr;
								carryPtr = (uint*)((nint)carryPtr + 4);
								while (*checkedPtr == 0u)
								{
									*carryPtr += 1u;
									checkedPtr = carryPtr;
									carryPtr = (uint*)((nint)carryPtr + 4);
								}
							}
							sourceCursor = (uint*)((nint)sourceCursor + 4);
							productCursor = (uint*)((nint)productCursor + 4);
						}
						// The square has at most twice as many words. Leading zero words are
						// trimmed but one word always remains. Example: squaring the single word
						// 0xFFFFFFFF gives 0xFFFFFFFE_00000001, two words.
						number.Length <<= 1;
						while (*(uint*)((nuint)(nint)productPtr + (number.Length - 1u) * unchecked((nuint)4)) == 0u && number.Length > 1u)
						{
							number.Length -= 1u;
						}
					}
				}
			}

			/// <summary>
			/// Euclid's algorithm on multiword numbers until the remainder fits one word, then
			/// binary GCD on plain words. Example: 12 and 18 give remainder 6, one shared factor of
			/// two, and the result 3 &lt;&lt; 1 = 6.
			/// </summary>
			public static IniDocument.BigNumber Gcd(IniDocument.BigNumber first, IniDocument.BigNumber second)
			{
				IniDocument.BigNumber current = first;
				IniDocument.BigNumber other = second;
				IniDocument.BigNumber previous = other;
				while (current.Length > 1u)
				{
					previous = current;
					current = other % current;
					other = previous;
				}
				// A zero remainder means the previous divisor divides the other value and is the
				// result.
				if (current == 0u)
				{
					return previous;
				}
				uint divisor = current.Data[0];
				// Reducing the other value modulo the single word brings both operands into uint
				// range.
				uint remainder = other % divisor;
				int shift = 0;
				// Shared factors of two are counted in shift and restored on return. After this at
				// least one operand is odd, which the odd-stripping loops below rely on.
				while (((remainder | divisor) & 1u) == 0u)
				{
					remainder >>= 1;
					divisor >>= 1;
					shift++;
				}
				while (remainder != 0u)
				{
					while ((remainder & 1u) == 0u)
					{
						remainder >>= 1;
					}
					while ((divisor & 1u) == 0u)
					{
						divisor >>= 1;
					}
					if (remainder >= divisor)
					{
						remainder -= divisor;
						remainder >>= 1;
					}
					else
					{
						divisor -= remainder;
						divisor >>= 1;
					}
				}
				return (IniDocument.BigNumber)(divisor << shift);
			}
			/// <summary>
			/// Extended Euclid in word arithmetic. Returns the inverse of value modulo modulus, or
			/// 0 when none exists, including when value is a multiple of modulus. Coefficients are
			/// kept non-negative and alternate in sign, so one exit returns modulus -
			/// lowCoefficient. Example: for value 3 and modulus 7, lowCoefficient becomes 2,
			/// remaining becomes 1, and 7 - 2 = 5 is returned, since 3 * 5 = 15 ≡ 1 mod 7.
			/// </summary>
			public static uint ModInverseWord(IniDocument.BigNumber value, uint modulus)
			{
				uint remaining = modulus;
				uint current = value % modulus;
				uint lowCoefficient = 0u;
				uint highCoefficient = 1u;
				while (current != 0u)
				{
					if (current == 1u)
					{
						return highCoefficient;
					}
					lowCoefficient += remaining / current * highCoefficient;
					remaining %= current;
					if (remaining == 0u)
					{
						break;
					}
					if (remaining == 1u)
					{
						return (modulus - lowCoefficient);
					}
					highCoefficient += current / remaining * lowCoefficient;
					current %= remaining;
				}
				return 0u;
			}
			/// <summary>
			/// Extended Euclid on multiword numbers, with coefficients reduced modulo modulus. A
			/// single-word modulus goes to ModInverseWord, which returns 0 instead of throwing when
			/// no inverse exists.
			/// </summary>
			public static IniDocument.BigNumber ModInverse(IniDocument.BigNumber value, IniDocument.BigNumber modulus)
			{
				if (modulus.Length == 1u)
				{
					return (IniDocument.BigNumber)ModInverseWord(value, modulus.Data[0]);
				}
				IniDocument.BigNumber[] coefficients = new IniDocument.BigNumber[]
				{
					(IniDocument.BigNumber)0,
					(IniDocument.BigNumber)1
				};
				IniDocument.BigNumber[] quotients = new IniDocument.BigNumber[2];
				IniDocument.BigNumber[] remainders = new IniDocument.BigNumber[]
				{
					(IniDocument.BigNumber)0,
					(IniDocument.BigNumber)0
				};
				int step = 0;
				IniDocument.BigNumber dividend = modulus;
				IniDocument.BigNumber divisor = value;
				IniDocument.ModularArithmetic ring = new IniDocument.ModularArithmetic(modulus);
				while (divisor != 0u)
				{
					// The coefficient update uses the quotient from two divisions back, so it
					// starts only on the third pass.
					if (step > 1)
					{
						IniDocument.BigNumber next = ring.Difference(coefficients[0], coefficients[1] * quotients[0]);
						coefficients[0] = coefficients[1];
						coefficients[1] = next;
					}
					IniDocument.BigNumber[] division = IniDocument.BigIntegerMath.DivideWithRemainder(dividend, divisor);
					quotients[0] = quotients[1];
					quotients[1] = division[0];
					remainders[0] = remainders[1];
					remainders[1] = division[1];
					dividend = divisor;
					divisor = division[1];
					step++;
				}
				// remainders[0] holds the last non-zero remainder, the gcd. Anything but 1 means
				// value has no inverse.
				if (remainders[0] != 1u)
				{
					throw new ArithmeticException(StringTable.Lookup.Get(unchecked(-1125445356 - 1049393783) ^ 2120128697));
				}
				return ring.Difference(coefficients[0], coefficients[1] * quotients[0]);
			}
		}
#endif

		internal class MacAddressReader
		{
			[DllImport("iphlpapi.dll", EntryPoint = "GetAdaptersInfo", CharSet = CharSet.Ansi)]
			public static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long bufferLength);

			/// <summary>
			/// Uses only the first adapter GetAdaptersInfo lists, and returns an empty string on
			/// any failure.
			/// </summary>
			internal static string GetMacAddress()
			{
				string address = string.Empty;
				try
				{
					long bufferLength = Marshal.SizeOf(typeof(IniDocument.NetworkAdapterInfo));
					IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(bufferLength));
					int result = GetAdaptersInfo(buffer, ref bufferLength);
					// On this result bufferLength holds the size the call needs, so the buffer is
					// grown once and the call repeated.
					if (result == 111)
					{
						buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(bufferLength));
						result = GetAdaptersInfo(buffer, ref bufferLength);
					}
					if (result == 0)
					{
						IntPtr current = buffer;
						IniDocument.NetworkAdapterInfo adapter = (IniDocument.NetworkAdapterInfo)Marshal.PtrToStructure(current, typeof(IniDocument.NetworkAdapterInfo));
						for (int i = 0; i < (int)adapter.AddressLength; i++)
						{
							address += adapter.Address[i].ToString(StringTable.Lookup.Get(-1829363414 ^ -1829361296));
						}
						Marshal.FreeHGlobal(buffer);
					}
					else
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
				catch
				{
				}
				if (address == string.Empty)
				{
					address = "";
				}
				return address;
			}
		}

#if DISK_SERIAL_READER
		// Kept out of the build: nothing calls it, and it needs DiskQueryRequest, DiskQueryResult,
		// StorageKind and StorageAccess, which the program does not hold. No build defines this symbol.
		internal class DiskSerialReader
		{
			[DllImport("Kernel32.dll", EntryPoint = "CreateFile")]
			private static extern IntPtr CreateFile(string fileName, uint desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);
			[DllImport("Kernel32.dll", EntryPoint = "CloseHandle")]
			private static extern bool CloseHandle(IntPtr handle);
			[DllImport("Kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
			internal static extern bool DeviceIoControl(IntPtr handle, uint controlCode, IntPtr inBuffer, uint inBufferSize, [Out] IntPtr outBuffer, uint outBufferSize, ref uint bytesReturned, IntPtr overlapped);

			/// <summary>
			/// Probes drive indexes 0 to 15 and returns the first non-empty serial number. If none
			/// is found, or anything throws, a fixed fallback string is returned.
			/// </summary>
			internal static string GetSerialNumber()
			{
				try
				{
					for (int drive = 0; drive < 16; drive++)
					{
						string path = StringTable.Lookup.Get(151519889 ^ 151522479) + drive.ToString();
						IntPtr handle;
						if (Environment.OSVersion.Platform == PlatformID.Win32NT)
						{
							handle = CreateFile(path, 0u, 3, IntPtr.Zero, 3, 0, IntPtr.Zero);
						}
						else
						{
							handle = CreateFile(StringTable.Lookup.Get(-1211877478 ^ -1211876866), 0u, 0, IntPtr.Zero, 1, 0, IntPtr.Zero);
						}
						if ((int)handle != -1)
						{
							IniDocument.DiskQueryRequest query = default(IniDocument.DiskQueryRequest);
							query.PropertyId = IniDocument.StorageKind.DeviceProperty;
							query.QueryType = IniDocument.StorageAccess.StandardQuery;
							uint querySize = (uint)Marshal.SizeOf(typeof(IniDocument.DiskQueryRequest));
							IntPtr queryBuffer = Marshal.AllocHGlobal((int)querySize);
							Marshal.StructureToPtr(query, queryBuffer, true);
							IntPtr resultBuffer = Marshal.AllocHGlobal(1024);
							uint bytesReturned = 0u;
							if (DeviceIoControl(handle, 2954240u, queryBuffer, querySize, resultBuffer, 1024u, ref bytesReturned, IntPtr.Zero))
							{
								IniDocument.DiskQueryResult descriptor = (IniDocument.DiskQueryResult)Marshal.PtrToStructure(resultBuffer, typeof(IniDocument.DiskQueryResult));
								long baseAddress = resultBuffer.ToInt64();
								string serial = string.Empty;
								// SerialNumberOffset is a byte offset from the start of the
								// returned buffer, and zero means the device reports no serial.
								if (descriptor.SerialNumberOffset != 0u)
								{
									serial = Marshal.PtrToStringAnsi((IntPtr)(baseAddress + descriptor.SerialNumberOffset));
								}
								if (serial != null && serial.Length > 0)
								{
									Marshal.FreeHGlobal(resultBuffer);
									Marshal.FreeHGlobal(queryBuffer);
									CloseHandle(handle);
									return serial;
								}
							}
							Marshal.FreeHGlobal(resultBuffer);
							Marshal.FreeHGlobal(queryBuffer);
						}
						CloseHandle(handle);
					}
				}
				catch
				{
				}
				return StringTable.Lookup.Get(-1493377537 ^ -1493380225);
			}
		}
#endif

		/// <summary>
		/// Holds 32 key bytes, RSA key XML and a flag for the legacy formats. Load and import
		/// errors are swallowed, leaving whatever state was set before the failure.
		/// </summary>
		internal sealed class LicenseKey
		{
			private IniDocument.RsaKeyProvider rsaProvider;
			private byte[] keyBytes;
			private string keyXml;
			private bool isLegacyFormat;

			public LicenseKey()
			{
				keyBytes = new byte[0];
				keyXml = "";
				try
				{
					RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
					keyBytes = new byte[32];
					random.GetBytes(keyBytes);
					rsaProvider = new IniDocument.RsaKeyProvider();
					isLegacyFormat = false;
				}
				catch
				{
				}
			}
			internal void LoadFromFile(string path)
			{
				try
				{
					Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
					BinaryReader binaryReader = new BinaryReader(stream);
					bool isRawKey = false;
					// A file of exactly 32 bytes is a raw legacy key. Any other file must have
					// "base64|xml" on its first line.
					if (binaryReader.BaseStream.Length == 32L)
					{
						SetKeyBytes(new byte[binaryReader.BaseStream.Length]);
						SetKeyBytes(binaryReader.ReadBytes((int)binaryReader.BaseStream.Length));
						isRawKey = true;
						isLegacyFormat = true;
					}
					binaryReader.Close();
					stream.Close();
					if (!isRawKey)
					{
						isLegacyFormat = false;
						using (StreamReader streamReader = new StreamReader(path))
						{
							string[] parts = streamReader.ReadLine().Split(new char[]
							{
								'|'
							});
							keyBytes = Convert.FromBase64String(parts[0]);
							keyXml = parts[1];
							rsaProvider = new IniDocument.RsaKeyProvider();
							this.GetRsaProvider().FromXmlString(keyXml);
							// When the stored XML differs in length from the public-only export,
							// it is replaced by the full export including private parameters.
							if (keyXml.Length != this.GetRsaProvider().ToXmlString(false).Length)
							{
								keyXml = this.GetRsaProvider().ToXmlString(true);
							}
						}
					}
				}
				catch
				{
				}
			}
			/// <summary>
			/// Accepts empty text (new random key), 32 characters (one byte each), 96 digits
			/// (legacy), or "base64|xml". Null text throws inside and leaves the key unchanged.
			/// </summary>
			internal void Import(string text)
			{
				try
				{
					text = text.Trim();
					try
					{
						if (text == string.Empty || text.Length == 0)
						{
							RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
							keyBytes = new byte[32];
							random.GetBytes(keyBytes);
							rsaProvider = new IniDocument.RsaKeyProvider();
							isLegacyFormat = false;
						}
						else if (text.Length == 32)
						{
							keyBytes = new byte[32];
							for (int i = 0; i < 32; i++)
							{
								// The cast keeps only the low 8 bits of each UTF-16 character.
								// This branch leaves isLegacyFormat as it was.
								keyBytes[i] = (byte)text.ToCharArray()[i];
							}
						}
						else if (text.Length == 96)
						{
							keyBytes = new byte[32];
							for (int i = 0; i < 32; i++)
							{
								// Each byte is three decimal digits, e.g. "065066" starts with 65,
								// 66. A group above 255 throws and falls through to the random key
								// below.
								keyBytes[i] = Convert.ToByte(text.Substring(i * 3, 3));
							}
							isLegacyFormat = true;
						}
						else
						{
							isLegacyFormat = false;
							string content = text;
							string[] parts = content.Split(new char[]
							{
								'|'
							});
							keyBytes = Convert.FromBase64String(parts[0]);
							keyXml = parts[1];
							rsaProvider = new IniDocument.RsaKeyProvider();
							this.GetRsaProvider().FromXmlString(keyXml);
							if (keyXml.Length != this.GetRsaProvider().ToXmlString(false).Length)
							{
								keyXml = this.GetRsaProvider().ToXmlString(true);
							}
						}
					}
					catch
					{
						// Any parse error yields a fresh random key. The provider is reloaded from
						// the previous keyXml, and a failure there is swallowed by the outer
						// catch.
						RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
						keyBytes = new byte[32];
						random.GetBytes(keyBytes);
						rsaProvider = new IniDocument.RsaKeyProvider();
						this.GetRsaProvider().FromXmlString(keyXml);
						isLegacyFormat = false;
					}
				}
				catch
				{
				}
			}
			internal void SaveToFile(string path)
			{
				try
				{
					using (StreamWriter streamWriter = new StreamWriter(path))
					{
						streamWriter.Write(Convert.ToBase64String(keyBytes) + StringTable.Lookup.Get(231821628 ^ 231825326) + keyXml);
					}
				}
				catch
				{
				}
			}
			public override string ToString()
			{
				// Unlike Export, this uses the stored keyXml, which may hold private parameters.
				return Convert.ToBase64String(keyBytes) + StringTable.Lookup.Get(1332421182 >> 2 ^ 333104669) + keyXml;
			}
			public string Export()
			{
				string result;
				try
				{
					// Only public parameters are exported. If the provider fails, the key bytes
					// alone are returned.
					result = Convert.ToBase64String(keyBytes) + StringTable.Lookup.Get(unchecked(-311995760 + -2018326520) ^ 1964643338) + this.GetRsaProvider().ToXmlString(false);
				}
				catch
				{
					result = Convert.ToBase64String(keyBytes);
				}
				return result;
			}
			/// <summary>
			/// Returns the array itself, so changes made by the caller alter this key.
			/// </summary>
			public byte[] GetKeyBytes()
			{
				return keyBytes;
			}
			public void SetKeyBytes(byte[] value)
			{
				keyBytes = value;
			}
			public bool GetIsLegacyFormat()
			{
				return isLegacyFormat;
			}
			public void SetIsLegacyFormat(bool value)
			{
				isLegacyFormat = value;
			}
			private static byte[] ReadAllBytes(string path)
			{
				byte[] result;
				try
				{
					byte[] content = null;
					FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
					try
					{
						content = new byte[fileStream.Length];
						fileStream.Read(content, 0, content.Length);
					}
					finally
					{
						fileStream.Close();
					}
					result = content;
				}
				catch
				{
					// Any open or read error yields an empty array rather than an exception.
					result = new byte[0];
				}
				return result;
			}
			public LicenseKey(IniDocument.RsaKeyProvider provider)
			{
				keyBytes = new byte[0];
				keyXml = "";
				try
				{
					// The exception is caught below, so a null provider leaves rsaProvider null
					// until GetRsaProvider creates one.
					if (provider == null)
					{
						throw new ArgumentNullException(StringTable.Lookup.Get(unchecked(-311995760 + -2018326520) ^ 1964643328));
					}
					this.SetRsaProvider(provider);
					isLegacyFormat = false;
				}
				catch
				{
				}
			}
			public IniDocument.RsaKeyProvider GetRsaProvider()
			{
				try
				{
					if (rsaProvider == null)
					{
						rsaProvider = new IniDocument.RsaKeyProvider();
					}
				}
				catch
				{
				}
				return rsaProvider;
			}
			public void SetRsaProvider(IniDocument.RsaKeyProvider provider)
			{
				rsaProvider = provider;
			}
			internal static bool VerifySignature(IniDocument.RsaKeyProvider provider, byte[] data, byte[] signature)
			{
				bool result;
				try
				{
					// Any exception, including one from a null provider, counts as a failed check.
					result = provider.Verify(data, signature);
				}
				catch
				{
					result = false;
				}
				return result;
			}
		}

		internal sealed class Crc32
		{
			private static uint[] table;
			private static uint polynomial;
			private static bool isInitialized;
			private Crc32()
			{
			}
			/// <summary>
			/// The table stays zero-filled until Initialize runs, so ComputeHash refuses to run
			/// before that.
			/// </summary>
			static Crc32()
			{
				table = new uint[256];
				// 0xEDB88320, the bit-reversed form of the standard CRC-32 polynomial, matching
				// the right-shifting table.
				polynomial = 3988292384u;
			}
			public static bool GetIsInitialized()
			{
				return isInitialized;
			}
			[CLSCompliant(false)]
			public static uint Polynomial
			{
				get
				{
					return polynomial;
				}
			}
			[CLSCompliant(false)]
			public static void Initialize(uint polynomialValue)
			{
				if (!isInitialized)
				{
					polynomial = polynomialValue;
					uint index = 0u;
					uint bit = 0u;
					uint entry = 0u;
					index = 0u;
					while (index < 256u)
					{
						entry = index;
						bit = 8u;
						while (bit > 0u)
						{
							if ((entry & 1u) != 0u)
							{
								entry = (entry >> 1 ^ polynomial);
							}
							else
							{
								entry >>= 1;
							}
							bit -= 1u;
						}
						table[index] = entry;
						index += 1u;
					}
					isInitialized = true;
				}
			}
			public static void InitializeFromInt32(int value)
			{
				// Reinterprets the bits, so -306674912 selects 0xEDB88320.
				byte[] bytes = BitConverter.GetBytes(value);
				uint polynomialValue = BitConverter.ToUInt32(bytes, 0);
				Initialize(polynomialValue);
			}
			public static void InitializeFromInt64(long value)
			{
				// Only the low 32 bits count.
				uint polynomialValue = (uint)(value & 4294967295L);
				Initialize(polynomialValue);
			}
			public static void InitializeDefault()
			{
				Initialize(3988292384u);
			}
			/// <summary>
			/// Reflected CRC with the register starting at all ones and inverted at the end, so
			/// empty input gives 0. The result bytes come from BitConverter, low byte first on
			/// little-endian machines. With the default polynomial, ASCII "123456789" gives
			/// 0xCBF43926, bytes 26 39 F4 CB. A null array throws.
			/// </summary>
			public static byte[] ComputeHash(byte[] data)
			{
				if (!isInitialized)
				{
					throw new InvalidOperationException(StringTable.Lookup.Get(2036395431 ^ 2036392709));
				}
				uint checksum = 0u;
				uint length = (uint)data.Length;
				uint index = 0u;
				uint crc = 4294967295u;
				index = 0u;
				while (index < length)
				{
					crc = (crc >> 8 ^ table[data[index] ^ crc & 255u]);
					index += 1u;
				}
				checksum = (crc ^ 4294967295u);
				byte[] bytes = BitConverter.GetBytes(checksum);
				return bytes;
			}
			public static byte[] ComputeStringHash(string text)
			{
				// ASCIIEncoding turns every non-ASCII character into '?', so strings that differ
				// only there hash alike.
				return ComputeEncodedHash(text, new ASCIIEncoding());
			}
			public static string ComputeStringHashHex(string text)
			{
				string hex = "";
				byte[] hash = ComputeEncodedHash(text, new ASCIIEncoding());
				for (int i = 0; i < hash.Length; i++)
				{
					// Hex digits follow the byte order of ComputeHash, not the numeric order of
					// the checksum.
					hex += hash[i].ToString(StringTable.Lookup.Get(1662573437 ^ 1662571303));
				}
				return hex;
			}
			public static byte[] ComputeEncodedHash(string text, System.Text.Encoding encoding)
			{
				byte[] bytes = encoding.GetBytes(text);
				return ComputeHash(bytes);
			}
		}

		/// <summary>
		/// Builds a case-sensitive key/value table. A line split into two parts names a key whose
		/// value is on the next line, while three parts give key and value together. The first
		/// value seen for a key wins.
		/// </summary>
		internal sealed class SettingsTable
		{
			private Hashtable values;
			public SettingsTable(string[] lines)
			{
				values = new Hashtable();
				Regex splitter = new Regex(StringTable.Lookup.Get(~1862195891 ^ -1862194688), RegexOptions.Compiled);
				Regex cleaner = new Regex(StringTable.Lookup.Get(1831546984 ^ 1831550724), RegexOptions.Compiled);
				string key = null;
				string[] parts;
				foreach (string line in lines)
				{
					parts = splitter.Split(line, 3);
					switch (parts.Length)
					{
					case 1:
						if (key != null)
						{
							// A duplicate pending key is cleared and its value line dropped.
							if (values.Contains(key))
							{
								key = null;
							}
							else
							{
								parts[0] = cleaner.Replace(parts[0], StringTable.Lookup.Get(-1125932990 ^ -1125929008));
								values.Add(key, parts[0]);
								key = null;
							}
						}
						break;
					case 2:
						// A key still waiting for a value gets the default text before the new key
						// replaces it.
						if (key != null && !values.Contains(key))
						{
							values.Add(key, StringTable.Lookup.Get(-897107410 ^ -897108556));
						}
						key = parts[1];
						break;
					case 3:
						if (key != null && !values.Contains(key))
						{
							values.Add(key, StringTable.Lookup.Get(2095601499 ^ 2095601857));
						}
						key = parts[1];
						if (!values.Contains(key))
						{
							parts[2] = cleaner.Replace(parts[2], StringTable.Lookup.Get(1831546984 ^ 1831550970));
							values.Add(key, parts[2]);
						}
						key = null;
						break;
					}
				}
				// A key on the last line with no value line after it gets the default text.
				if (key != null && !values.Contains(key))
				{
					values.Add(key, StringTable.Lookup.Get(-1265630940 ^ -1265627458));
				}
			}
			public string GetValue(string key)
			{
				// A missing key yields null.
				return (string)values[key];
			}
		}

		internal sealed class IniWriterModel
		{
			private IniDocument.IniSectionCollection sections;
			private ArrayList comments;
			public IniWriterModel(TextReader reader) : this(reader, IniDocument.ReaderMode.Standard)
			{
			}
			public IniWriterModel(TextReader reader, IniDocument.ReaderMode mode)
			{
				sections = new IniDocument.IniSectionCollection();
				comments = new ArrayList();
				this.Load(this.CreateReader(reader, mode));
			}
			public IniWriterModel(IniDocument.IniReader reader)
			{
				sections = new IniDocument.IniSectionCollection();
				comments = new ArrayList();
				this.Load(reader);
			}
			public IniWriterModel()
			{
				sections = new IniDocument.IniSectionCollection();
				comments = new ArrayList();
			}
			public IniDocument.IniSectionCollection GetSections()
			{
				return sections;
			}
			public void Write(TextWriter writer)
			{
				IniDocument.IniTextWriter iniWriter = new IniDocument.IniTextWriter(writer);
				foreach (string comment in comments)
				{
					iniWriter.WriteEmpty(comment);
				}
				IniDocument.IniEntry entry = null;
				for (int i = 0; i < sections.Count; i++)
				{
					IniDocument.IniSection section = sections.GetAt(i);
					iniWriter.WriteSection(section.Name, section.GetComment());
					for (int j = 0; j < section.GetCount(); j++)
					{
						entry = section.GetItem(j);
						// Only key and empty entries are written. Any other kind is left out.
						switch (entry.GetKind())
						{
						case IniDocument.EntryKind.Key:
							iniWriter.WriteKey(entry.Name, entry.GetValue(), entry.GetComment());
							break;
						case IniDocument.EntryKind.Empty:
							iniWriter.WriteEmpty(entry.GetComment());
							break;
						}
					}
				}
				iniWriter.Close();
			}
			public void Save(string path)
			{
				StreamWriter streamWriter = new StreamWriter(path);
				try
				{
					this.Write(streamWriter);
				}
				finally
				{
					streamWriter.Close();
				}
			}
			/// <summary>
			/// Lines before the first section header become file-level comments. A repeated section
			/// name replaces the earlier section, which moves to the end. A key before any section
			/// header throws because section is still null.
			/// </summary>
			private void Load(IniDocument.IniReader reader)
			{
				reader.SetIsTrimming(false);
				bool inSection = false;
				IniDocument.IniSection section = null;
				while (reader.Read())
				{
					switch (reader.GetEntryKind())
					{
					case IniDocument.EntryKind.Empty:
						if (!inSection)
						{
							comments.Add(reader.GetComment());
						}
						else
						{
							section.AddEmpty(reader.GetComment());
						}
						break;
					case IniDocument.EntryKind.Section:
						inSection = true;
						if (sections.Find(reader.Name) != null)
						{
							sections.Remove(reader.Name);
						}
						section = new IniDocument.IniSection(reader.Name, reader.GetComment());
						sections.Add(section);
						break;
					case IniDocument.EntryKind.Key:
						section.Set(reader.Name, reader.GetValue(), reader.GetComment());
						break;
					}
				}
				reader.Close();
			}
			private IniDocument.IniReader CreateReader(TextReader reader, IniDocument.ReaderMode mode)
			{
				IniDocument.IniReader iniReader = new IniDocument.IniReader(reader);
				// The non-standard modes stop skipping empty entries, so Load can keep them for
				// Write.
				switch (mode)
				{
				case IniDocument.ReaderMode.ColonDelimited:
					iniReader.SetSkipEmpty(false);
					iniReader.SetAssignDelimiters(new char[]
					{
						':'
					});
					break;
				case IniDocument.ReaderMode.Quoted:
					iniReader.SetSkipEmpty(false);
					iniReader.SetKeepQuotes(true);
					break;
				case IniDocument.ReaderMode.Standard:
					break;
				}
				return iniReader;
			}
		}

		[Serializable]
		internal sealed class IniParseException : SystemException
		{
			private IniDocument.IniReader reader;
			private string message;
			public int GetColumn()
			{
				if (reader != null)
				{
					return reader.GetColumn();
				}
				return 0;
			}
			public int GetLine()
			{
				if (reader != null)
				{
					return reader.GetLine();
				}
				return 0;
			}
			/// <summary>
			/// Line and column are appended only when built with a reader. They are read from the
			/// reader when Message is accessed, not when the exception was raised.
			/// </summary>
			public override string Message
			{
				get
				{
					if (reader != null)
					{
						return string.Format(CultureInfo.InvariantCulture, StringTable.Lookup.Get(36522636 >> 3 ^ 4564727), new object[]
						{
							base.Message,
							this.GetLine(),
							this.GetColumn()
						});
					}
					return base.Message;
				}
			}
			public IniParseException()
			{
				message = "";
				message = StringTable.Lookup.Get(unchecked(-(1229675303)) ^ -1229673679);
			}
			public IniParseException(string text, Exception innerException) : base(text, innerException)
			{
				message = "";
			}
			public IniParseException(string text) : base(text)
			{
				message = "";
				message = text;
			}
			internal IniParseException(IniDocument.IniReader source, string text) : this(text)
			{
				reader = source;
				message = text;
			}
			/// <summary>
			/// The reader is not restored here, so a deserialized instance reports line and column
			/// 0 and the plain message.
			/// </summary>
			protected IniParseException(SerializationInfo info, StreamingContext context) : base(info, context)
			{
				message = "";
			}
			public override void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				base.GetObjectData(info, context);
				if (reader != null)
				{
					info.AddValue(StringTable.Lookup.Get(-2044637103 ^ -2044641209), reader.GetLine());
					info.AddValue(StringTable.Lookup.Get(-1125932990 ^ -1125928852), reader.GetColumn());
				}
			}
		}

		internal class TokenAttribute : Attribute
		{
			public TokenAttribute(ulong token)
			{
			}
		}

		[IniDocument.TokenAttribute(9223372036854775908UL)]
		internal class IniEntry
		{
			private IniDocument.EntryKind kind;
			private string name;
			private string value;
			private string comment;
			public IniDocument.EntryKind GetKind()
			{
				return kind;
			}
			public void SetKind(IniDocument.EntryKind entryKind)
			{
				kind = entryKind;
			}
			public string GetValue()
			{
				return value;
			}
			public void SetValue(string text)
			{
				value = text;
			}
			public string Name
			{
				get
				{
					return name;
				}
			}
			public string GetComment()
			{
				return comment;
			}
			public void SetComment(string text)
			{
				comment = text;
			}
			protected internal IniEntry(string entryName, string entryValue, IniDocument.EntryKind entryKind, string entryComment)
			{
				kind = IniDocument.EntryKind.Empty;
				name = "";
				value = "";
				name = entryName;
				value = entryValue;
				kind = entryKind;
				comment = entryComment;
			}
		}

		internal partial class IniReader : IDisposable
		{
			private int line;
			private int column;
			private IniDocument.EntryKind entryKind;
			private TextReader textReader;
			private bool isTrimming;
			private StringBuilder name;
			private StringBuilder value;
			private StringBuilder comment;
			private IniDocument.ReaderState state;
			private bool hasComment;
			private bool isDisposed;
			private bool keepQuotes;
			private bool skipEmpty;
			private char[] commentDelimiters;
			private char[] assignDelimiters;
			public string Name
			{
				get
				{
					return name.ToString();
				}
			}
			public string GetValue()
			{
				return value.ToString();
			}
			public IniDocument.EntryKind GetEntryKind()
			{
				return entryKind;
			}
			/// <summary>
			/// Null, not an empty string, signals that the entry had no comment.
			/// </summary>
			public string GetComment()
			{
				if (!hasComment)
				{
					return null;
				}
				return comment.ToString();
			}
			public int GetLine()
			{
				return line;
			}
			public int GetColumn()
			{
				return column;
			}
			public bool GetIsTrimming()
			{
				return isTrimming;
			}
			public void SetIsTrimming(bool enabled)
			{
				isTrimming = enabled;
			}
			public IniDocument.ReaderState GetState()
			{
				return state;
			}
			public bool GetKeepQuotes()
			{
				return keepQuotes;
			}
			public void SetKeepQuotes(bool enabled)
			{
				keepQuotes = enabled;
			}
			public bool GetSkipEmpty()
			{
				return skipEmpty;
			}
			public void SetSkipEmpty(bool enabled)
			{
				skipEmpty = enabled;
			}
			public IniReader(string path)
			{
				line = 1;
				column = 1;
				entryKind = IniDocument.EntryKind.Empty;
				name = new StringBuilder();
				value = new StringBuilder();
				comment = new StringBuilder();
				state = IniDocument.ReaderState.Initial;
				skipEmpty = true;
				commentDelimiters = new char[]
				{
					';'
				};
				assignDelimiters = new char[]
				{
					'='
				};
				textReader = new StreamReader(path);
			}
			public IniReader(TextReader reader)
			{
				line = 1;
				column = 1;
				entryKind = IniDocument.EntryKind.Empty;
				name = new StringBuilder();
				value = new StringBuilder();
				comment = new StringBuilder();
				state = IniDocument.ReaderState.Initial;
				skipEmpty = true;
				commentDelimiters = new char[]
				{
					';'
				};
				assignDelimiters = new char[]
				{
					'='
				};
				textReader = reader;
			}
			public bool Read()
			{
				bool result = false;
				if (state != IniDocument.ReaderState.EndOfFile && state != IniDocument.ReaderState.Closed)
				{
					state = IniDocument.ReaderState.Reading;
					result = this.ReadNext();
				}
				return result;
			}
		}
	}
}
