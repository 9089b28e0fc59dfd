/*
 * Checks the PDF and FDF files that Form1's button1_Click leaves in the test base directory by
 * reading them back with iTextSharp. The static constructor runs before any test, so every test
 * reads files that already exist and writes none. Filled values are read through AcroFields or an
 * FdfReader. Flattened files are checked twice: no fields may remain, and the values must appear
 * in the stream bytes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using iTextSharp.text.pdf;
using WindowsFormsApplication1;
using Xunit;

public class Form1Tests
{
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

    // The button is clicked once, as the program does; every test reads what it wrote.
    static Form1Tests()
    {
        // The handler is private, so reflection finds it by name with NonPublic binding and passes
        // a null sender.
        typeof(Form1).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new Form1(), new object[] { null, EventArgs.Empty });
    }

    static PdfReader Open(string name) => new PdfReader(Path.Combine(Dir, name));

    static bool HasText(PdfReader reader, string text)
    {
        // PDF object 0 is always the free-list head, so the scan starts at 1. Every stream is
        // decoded and searched as ASCII text, so a value drawn as a string literal such as "(FDF
        // Name)" is found once flattening has turned it into content.
        for (int i = 1; i < reader.XrefSize; i++)
            if (reader.GetPdfObject(i) is PrStream stream && Encoding.ASCII.GetString(PdfReader.GetStreamBytes(stream)).Contains(text))
                return true;
        return false;
    }

    [Fact]
    public void ApplyFillsOut1AndFlattensTheSecondPassIntoOut2()
    {
        var out1 = Open("out1.pdf").AcroFields;
        Assert.Equal("1 Test for Name", out1.GetField("f1-1"));
        Assert.Equal("1 Test for f1-6", out1.GetField("f1-6"));
        Assert.Equal("Yes", out1.GetField("c1-2"));
        Assert.Equal("Off", out1.GetField("c1-5"));
        var out2 = Open("out2.pdf");
        // Flattening removes all fields, so the values of the second pass can only survive as
        // drawn text.
        Assert.Empty(out2.AcroFields.Fields);
        Assert.True(HasText(out2, "(2 Test for Business Name)"));
        Assert.False(HasText(out2, "1 Test for"));
    }

    [Fact]
    public void MergeFdfFillsTheForm()
    {
        var fields = Open("out-filled.pdf").AcroFields;
        Assert.Equal("FDF Name", fields.GetField("f1-1"));
        Assert.Equal("FDF Business Name", fields.GetField("f1-2"));
        Assert.Equal("Yes", fields.GetField("c1-1"));
    }

    [Fact]
    public void MergeXfdfFillsTheForm()
    {
        var fields = Open("out-filled-byXFDF.pdf").AcroFields;
        Assert.Equal("XFDF Name", fields.GetField("f1-1"));
        Assert.Equal("XFDF f1-3", fields.GetField("f1-3"));
        Assert.Equal("Yes", fields.GetField("c1-2"));
    }

    [Fact]
    public void ExtractWritesTheFdfMergedValues()
    {
        var fdf = new FdfReader(Path.Combine(Dir, "out.fdf"));
        Assert.Equal("FDF Name", fdf.GetFieldValue("f1-1"));
        Assert.Equal("FDF Business Name", fdf.GetFieldValue("f1-2"));
        Assert.Equal("Yes", fdf.GetFieldValue("c1-1"));
    }

    [Fact]
    public void FlattenLeavesNoFields()
    {
        var reader = Open("out-flatten.pdf");
        Assert.Empty(reader.AcroFields.Fields);
        Assert.True(HasText(reader, "(FDF Name)"));
    }

    [Fact]
    public void EncryptNeedsTheUserPasswordAndAllowsPrintingAlone()
    {
        // Opening without a password throws, which shows that a user password was set.
        Assert.Throws<BadPasswordException>(() => Open("out-encrypt.pdf"));
        var reader = new PdfReader(Path.Combine(Dir, "out-encrypt.pdf"), Encoding.ASCII.GetBytes("123"));
        Assert.Equal("FDF Name", reader.AcroFields.GetField("f1-1"));
        // 0xF3C keeps permission bits 3 to 6 and 9 to 12. Of these, only the printing bit may be
        // set.
        Assert.Equal(PdfWriter.ALLOW_PRINTING, reader.Permissions & 0xF3C);
    }
}
