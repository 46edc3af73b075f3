using System;
using System.Collections;
using System.IO;
using System.Text;

namespace IniConfig {
	internal sealed partial class IniDocument
	{
		internal enum EntryKind
		{
			Section,
			Key,
			Empty
		}

		internal enum ReaderMode
		{
			Standard,
			ColonDelimited,
			Quoted
		}

		internal enum ReaderState
		{
			Initial,
			Reading,
			EndOfFile,
			Closed
		}

		/// <summary>
		/// The settings model of the INI file beside the program (its path with the extension
		/// .ini). No file gives an empty model.
		/// </summary>
		internal static IniDocument.IniWriterModel LoadCurrent()
		{
			string path = Path.ChangeExtension((string)Licensing.LicenseValidator.GetExecutablePath(), ".ini");
			if (!File.Exists(path))
			{
				return new IniDocument.IniWriterModel();
			}
			return new IniDocument.IniWriterModel(new StreamReader(path));
		}

		internal void WriteText(string text, string fileName)
		{
			File.WriteAllText(fileName, text);
		}

		internal string ReadText(string fileName)
		{
			return File.ReadAllText(fileName);
		}

		/// <summary>
		/// Holds the entries of one section in file order: keys and empty lines alike.
		/// </summary>
		internal sealed class IniSection
		{
			private string name;
			private string comment;
			private ArrayList entries;
			public IniSection(string sectionName, string sectionComment)
			{
				name = sectionName;
				comment = sectionComment;
				entries = new ArrayList();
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
			public int GetCount()
			{
				return entries.Count;
			}
			public IniDocument.IniEntry GetItem(int index)
			{
				return (IniDocument.IniEntry)entries[index];
			}
			public int GetKeyCount()
			{
				int count = 0;
				foreach (IniDocument.IniEntry entry in entries)
				{
					if (entry.GetKind() == IniDocument.EntryKind.Key)
					{
						count++;
					}
				}
				return count;
			}
			/// <summary>
			/// The index counts Key entries only, so empty lines between keys do not shift it.
			/// </summary>
			public IniDocument.IniEntry GetKey(int index)
			{
				foreach (IniDocument.IniEntry entry in entries)
				{
					if (entry.GetKind() == IniDocument.EntryKind.Key && index-- == 0)
					{
						return entry;
					}
				}
				throw new ArgumentOutOfRangeException("index");
			}
			public void AddEmpty(string text)
			{
				entries.Add(new IniDocument.IniEntry("", "", IniDocument.EntryKind.Empty, text));
			}
			/// <summary>
			/// A key already in the section keeps its place and takes the new value and comment.
			/// </summary>
			public void Set(string key, string text, string keyComment)
			{
				foreach (IniDocument.IniEntry entry in entries)
				{
					if (entry.GetKind() == IniDocument.EntryKind.Key && entry.Name == key)
					{
						entry.SetValue(text);
						entry.SetComment(keyComment);
						return;
					}
				}
				entries.Add(new IniDocument.IniEntry(key, text, IniDocument.EntryKind.Key, keyComment));
			}
		}

		internal sealed class IniSectionCollection
		{
			private ArrayList sections;
			public IniSectionCollection()
			{
				sections = new ArrayList();
			}
			public int Count
			{
				get
				{
					return sections.Count;
				}
			}
			public IniDocument.IniSection GetAt(int index)
			{
				return (IniDocument.IniSection)sections[index];
			}
			/// <summary>
			/// Names are compared exactly. A missing name yields null.
			/// </summary>
			public IniDocument.IniSection Find(string name)
			{
				foreach (IniDocument.IniSection section in sections)
				{
					if (section.Name == name)
					{
						return section;
					}
				}
				return null;
			}
			public void Remove(string name)
			{
				sections.Remove(this.Find(name));
			}
			public void Add(IniDocument.IniSection section)
			{
				sections.Add(section);
			}
		}

		internal sealed class IniTextWriter
		{
			private TextWriter writer;
			public IniTextWriter(TextWriter textWriter)
			{
				writer = textWriter;
			}
			public void WriteSection(string name, string comment)
			{
				writer.WriteLine("[" + name + "]" + FormatComment(" ", comment));
			}
			public void WriteKey(string name, string value, string comment)
			{
				writer.WriteLine(name + " = " + value + FormatComment(" ", comment));
			}
			/// <summary>
			/// A null comment gives a blank line.
			/// </summary>
			public void WriteEmpty(string comment)
			{
				writer.WriteLine(FormatComment("", comment));
			}
			public void Close()
			{
				writer.Close();
			}
			private static string FormatComment(string prefix, string comment)
			{
				if (comment == null)
				{
					return "";
				}
				return prefix + ";" + comment;
			}
		}

		internal partial class IniReader
		{
			private int linesRead;

			/// <summary>
			/// Reads one line into the current entry. Blank and comment-only lines are Empty
			/// entries, passed over while skipEmpty is on. A key is split at its first assign
			/// delimiter, so the value may hold another one. At the end of input the state becomes
			/// EndOfFile and every further call returns false.
			/// </summary>
			private bool ReadNext()
			{
				while (true)
				{
					string text = textReader.ReadLine();
					if (text == null)
					{
						state = IniDocument.ReaderState.EndOfFile;
						return false;
					}
					linesRead++;
					line = linesRead;
					column = 1;
					name.Length = 0;
					value.Length = 0;
					comment.Length = 0;
					hasComment = false;
					int commentAt = text.IndexOfAny(commentDelimiters);
					if (commentAt >= 0)
					{
						hasComment = true;
						comment.Append(text.Substring(commentAt + 1));
						text = text.Substring(0, commentAt);
					}
					string body = text.Trim();
					if (body.Length == 0)
					{
						entryKind = IniDocument.EntryKind.Empty;
						if (skipEmpty)
						{
							continue;
						}
						return true;
					}
					column = text.IndexOf(body[0]) + 1;
					if (body[0] == '[')
					{
						int close = body.IndexOf(']');
						if (close < 0)
						{
							column += body.Length;
							throw new IniDocument.IniParseException(this, "A section name lacks its closing bracket.");
						}
						entryKind = IniDocument.EntryKind.Section;
						name.Append(this.Trimmed(body.Substring(1, close - 1)));
						return true;
					}
					int assignAt = text.IndexOfAny(assignDelimiters);
					if (assignAt < 0)
					{
						column += body.Length;
						throw new IniDocument.IniParseException(this, "A key lacks its assign delimiter.");
					}
					entryKind = IniDocument.EntryKind.Key;
					name.Append(this.Trimmed(text.Substring(0, assignAt)));
					string entryValue = this.Trimmed(text.Substring(assignAt + 1));
					string bare = entryValue.Trim();
					if (!keepQuotes && bare.Length > 1 && bare[0] == '"' && bare[bare.Length - 1] == '"')
					{
						entryValue = bare.Substring(1, bare.Length - 2);
					}
					value.Append(entryValue);
					return true;
				}
			}
			private string Trimmed(string text)
			{
				if (isTrimming)
				{
					return text.Trim();
				}
				return text;
			}
			public void SetAssignDelimiters(char[] delimiters)
			{
				assignDelimiters = delimiters;
			}
			public void Close()
			{
				textReader.Close();
				state = IniDocument.ReaderState.Closed;
			}
			public void Dispose()
			{
				if (!isDisposed)
				{
					this.Close();
					isDisposed = true;
				}
			}
		}
	}
}
