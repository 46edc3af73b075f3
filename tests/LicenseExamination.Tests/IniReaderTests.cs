/*
 * Tests that IniWriterModel and IniReader parse sections, keys, values and comments, replace a
 * repeated section, stop at the end of input and report the line of a malformed one.
 */
using System.IO;
using IniConfig;
using Xunit;

public class IniReaderTests
{
    [Fact]
    public void ModelReadsSectionsKeysValuesWithAssignSignsAndComments()
    {
        // The ';' cuts each comment off before the line is parsed, so "Edition=Pro ;note" yields
        // value "Pro " with its space and comment "note"; the blank line is an Empty entry and
        // does not count toward GetKeyCount.
        IniDocument.IniSectionCollection sections = new IniDocument.IniWriterModel(new StringReader(
            ";file comment\n[License] ;main\nPublicKey=abc==|<x>\n\nEdition=Pro ;note\n[Values]\nA=1\n")).GetSections();

        Assert.Equal(2, sections.Count);
        IniDocument.IniSection license = sections.GetAt(0);
        Assert.Equal("License", license.Name);
        Assert.Equal("main", license.GetComment());
        Assert.Equal(2, license.GetKeyCount());
        Assert.Equal("PublicKey", license.GetKey(0).Name);
        // The key splits at its first '=', so the later '=' signs and the '|' stay in the value.
        Assert.Equal("abc==|<x>", license.GetKey(0).GetValue());
        Assert.Equal("Pro ", license.GetKey(1).GetValue());
        Assert.Equal("note", license.GetKey(1).GetComment());
        Assert.Equal("1", sections.Find("Values").GetKey(0).GetValue());
        Assert.Null(sections.Find("Missing"));
    }

    [Fact]
    public void RepeatedSectionReplacesTheEarlierOne()
    {
        IniDocument.IniSectionCollection sections = new IniDocument.IniWriterModel(new StringReader(
            "[A]\nx=1\n[B]\ny=2\n[A]\nz=3\n")).GetSections();

        // Two sections, with A second: the later [A] replaces the earlier one and is placed after
        // B, holding only z.
        Assert.Equal(2, sections.Count);
        Assert.Equal("A", sections.GetAt(1).Name);
        Assert.Equal(1, sections.Find("A").GetKeyCount());
        Assert.Equal("z", sections.Find("A").GetKey(0).Name);
    }

    [Fact]
    public void ReadAfterTheEndOrAfterCloseKeepsReturningFalse()
    {
        IniDocument.IniReader reader = new IniDocument.IniReader(new StringReader("[A]\n"));

        Assert.True(reader.Read());
        Assert.False(reader.Read());
        Assert.False(reader.Read());
        reader.Close();
        Assert.False(reader.Read());
    }

    [Theory]
    [InlineData("[A]\nx=1\nno delimiter\n", 3)]
    [InlineData("[A]\n[B\n", 2)]
    public void BadLineThrowsParseExceptionWithItsLine(string text, int line)
    {
        IniDocument.IniParseException error = Assert.Throws<IniDocument.IniParseException>(() => new IniDocument.IniWriterModel(new StringReader(text)));
        Assert.Equal(line, error.GetLine());
    }
}
