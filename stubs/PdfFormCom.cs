// Stand-in for the outside PDF form COM component, which can't be had here: the members that
// Form1 calls, doing the real work on the NuGet package iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text.pdf;

namespace VeryPDFFormCOM
{
    public interface pdfformcom
    {
        int com_PDFForm_Alloc();
        void com_PDFForm_SetTextField(int doc, string name, string value);
        void com_PDFForm_SetCheckBox(int doc, string name, string state);
        void com_PDFForm_Apply(int doc, string src, string dst, int flatten);
        void com_PDFForm_ClearFields(int doc);
        void com_PDFForm_Free(int doc);
        bool com_PDFForm_SetLicenseKey(string key);
        void com_PDFForm_MergeFDFIntoPDF(string src, string fdf, string dst);
        void com_PDFForm_MergeXFDFIntoPDF(string src, string xfdf, string dst);
        void com_PDFForm_ExtractFDFFromPDF(string src, string fdf);
        void com_PDFForm_FlattenPDF(string src, string dst);
        void com_PDFForm_EncryptPDF(string src, string user, string owner, string permissions, int bits, string dst);
    }

    public class pdfformcomClass : pdfformcom
    {
        static readonly Dictionary<string, int> Permissions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "Printing", PdfWriter.ALLOW_PRINTING }, { "DegradedPrinting", PdfWriter.ALLOW_DEGRADED_PRINTING },
            { "ModifyContents", PdfWriter.ALLOW_MODIFY_CONTENTS }, { "ModifyAnnotations", PdfWriter.ALLOW_MODIFY_ANNOTATIONS },
            { "Copy", PdfWriter.ALLOW_COPY }, { "FillIn", PdfWriter.ALLOW_FILL_IN },
            { "ScreenReaders", PdfWriter.ALLOW_SCREENREADERS }, { "Assembly", PdfWriter.ALLOW_ASSEMBLY },
        };

        readonly Dictionary<int, Dictionary<string, string>> docs = new Dictionary<int, Dictionary<string, string>>();
        int lastDoc;

        public int com_PDFForm_Alloc()
        {
            docs[++lastDoc] = new Dictionary<string, string>();
            return lastDoc;
        }

        public void com_PDFForm_SetTextField(int doc, string name, string value) => docs[doc][name] = value;

        public void com_PDFForm_SetCheckBox(int doc, string name, string state) => docs[doc][name] = state;

        public void com_PDFForm_Apply(int doc, string src, string dst, int flatten) => Stamp(src, dst, stamper =>
        {
            foreach (var field in docs[doc])
                stamper.AcroFields.SetField(field.Key, field.Value);
            stamper.FormFlattening = flatten != 0;
        });

        public void com_PDFForm_ClearFields(int doc) => docs[doc].Clear();

        public void com_PDFForm_Free(int doc) => docs.Remove(doc);

        // No key is accepted, so the work goes on as it does without one.
        public bool com_PDFForm_SetLicenseKey(string key) => false;

        public void com_PDFForm_MergeFDFIntoPDF(string src, string fdf, string dst) =>
            Stamp(src, dst, stamper => stamper.AcroFields.SetFields(new FdfReader(fdf)));

        public void com_PDFForm_MergeXFDFIntoPDF(string src, string xfdf, string dst) =>
            Stamp(src, dst, stamper => stamper.AcroFields.SetFields(new XfdfReader(xfdf)));

        public void com_PDFForm_ExtractFDFFromPDF(string src, string fdf)
        {
            var writer = new FdfWriter();
            var reader = new PdfReader(src);
            writer.SetFields(reader);
            reader.Close();
            using (var output = File.Create(fdf))
                writer.WriteTo(output);
        }

        public void com_PDFForm_FlattenPDF(string src, string dst) => Stamp(src, dst, stamper => stamper.FormFlattening = true);

        public void com_PDFForm_EncryptPDF(string src, string user, string owner, string permissions, int bits, string dst)
        {
            int allowed = 0;
            foreach (var name in permissions.Split(new[] { ',', ';', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                allowed |= Permissions[name];
            Stamp(src, dst, stamper => stamper.SetEncryption(bits == 128, user, owner, allowed));
        }

        static void Stamp(string src, string dst, Action<PdfStamper> edit)
        {
            var reader = new PdfReader(src);
            using (var output = File.Create(dst))
            {
                var stamper = new PdfStamper(reader, output);
                edit(stamper);
                stamper.Close();
            }
            reader.Close();
        }
    }
}
