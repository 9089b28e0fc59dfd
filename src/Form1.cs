/*
 * Clicking the button runs two PDF form-filling passes through the pdfformcom COM object, reading
 * and writing files in the application's base directory. The first pass fills fields through an
 * allocated handle in two rounds, writing one output PDF per round, and frees the handle in a
 * finally block. The second pass uses whole-file calls: merging FDF and XFDF data into the source
 * PDF, then extracting, flattening and encrypting the merged result. Both passes locate their
 * files through GetModulePath, and the second pass relies on the order of its calls.
 */
using System;
using System.Windows.Forms;

using VeryPDFFormCOM;


namespace WindowsFormsApplication1
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends a backslash and the name to the base directory without checking for an existing
        /// separator, so a base of "C:\app\" and "out1.pdf" give "C:\app\\out1.pdf".
        /// </summary>
        private string GetModulePath(string in_name)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            path += "\\";
            path += in_name;

            return path;
        }
        private void PDFFormFilling1()
        {
            pdfformcom myform = new pdfformcomClass();
            int doc;
            string src_pdf, dst_pdf, dst_pdf2;

            src_pdf = GetModulePath("example-fw9.pdf");
            dst_pdf = GetModulePath("out1.pdf");
            dst_pdf2 = GetModulePath("out2.pdf");
            
            // Every field, Apply and ClearFields call below takes this handle, which must be
            // passed to com_PDFForm_Free at the end.
            doc = myform.com_PDFForm_Alloc();

            try
            {
                myform.com_PDFForm_SetTextField(doc, "f1-1", "1 Test for Name");
                myform.com_PDFForm_SetTextField(doc, "f1-2", "1 Test for Business Name");
                myform.com_PDFForm_SetTextField(doc, "f1-3", "1 Test for f1-3");
                myform.com_PDFForm_SetTextField(doc, "f1-4", "1 Test for f1-4");
                myform.com_PDFForm_SetTextField(doc, "f1-5", "1 Test for f1-5");
                myform.com_PDFForm_SetTextField(doc, "f1-6", "1 Test for f1-6");

                myform.com_PDFForm_SetCheckBox(doc, "c1-4", "Off");
                myform.com_PDFForm_SetCheckBox(doc, "c1-5", "Off");
                myform.com_PDFForm_SetCheckBox(doc, "c1-1", "Yes");
                myform.com_PDFForm_SetCheckBox(doc, "c1-2", "Yes");

                // Writes the values set so far into dst_pdf, using src_pdf as the input; the final
                // argument differs from the second Apply and is passed through unchanged.
                myform.com_PDFForm_Apply(doc, src_pdf, dst_pdf, 0);

                // Runs between the two rounds, before the second round sets the same field names
                // again.
                myform.com_PDFForm_ClearFields(doc);

                myform.com_PDFForm_SetTextField(doc, "f1-1", "2 Test for Name");
                myform.com_PDFForm_SetTextField(doc, "f1-2", "2 Test for Business Name");
                myform.com_PDFForm_SetTextField(doc, "f1-3", "2 Test for f1-3");
                myform.com_PDFForm_SetTextField(doc, "f1-4", "2 Test for f1-4");
                myform.com_PDFForm_SetTextField(doc, "f1-5", "2 Test for f1-5");
                myform.com_PDFForm_SetTextField(doc, "f1-6", "2 Test for f1-6");

                myform.com_PDFForm_SetCheckBox(doc, "c1-4", "Off");
                myform.com_PDFForm_SetCheckBox(doc, "c1-5", "Off");
                myform.com_PDFForm_SetCheckBox(doc, "c1-1", "Yes");
                myform.com_PDFForm_SetCheckBox(doc, "c1-2", "Yes");

                myform.com_PDFForm_Apply(doc, src_pdf, dst_pdf2, 1);
            }
            finally
            {
                // Frees the handle from com_PDFForm_Alloc, also when a call above throws.
                myform.com_PDFForm_Free(doc);
            }
        }
        private void PDFFormFilling2()
        {
            pdfformcom myform = new pdfformcomClass();
            string src_pdf, sfdf_file, sxfdf_file, tfdf_file,
                        dst_pdf1, dst_pdf2, dst_pdf3, dst_pdf4;

            src_pdf = GetModulePath("example-fw9.pdf");
            sfdf_file = GetModulePath( "example-fw9.fdf");
            sxfdf_file = GetModulePath("example-fw9.xfdf");
            dst_pdf1 = GetModulePath("out-filled.pdf");
            dst_pdf2 = GetModulePath("out-filled-byXFDF.pdf");
            tfdf_file = GetModulePath("out.fdf");
            dst_pdf3 = GetModulePath("out-flatten.pdf");
            dst_pdf4 = GetModulePath("out-encrypt.pdf");

            // Runs before any other call on this object.
            myform.com_PDFForm_SetLicenseKey("XXXXXXXXXXXXXXX");

            // Must come first, since dst_pdf1 written here is the input file for the extract,
            // flatten and encrypt calls below.
            myform.com_PDFForm_MergeFDFIntoPDF(src_pdf, sfdf_file, dst_pdf1);
            myform.com_PDFForm_MergeXFDFIntoPDF(src_pdf, sxfdf_file, dst_pdf2);
            myform.com_PDFForm_ExtractFDFFromPDF(dst_pdf1, tfdf_file);
            myform.com_PDFForm_FlattenPDF(dst_pdf1, dst_pdf3);
            myform.com_PDFForm_EncryptPDF(dst_pdf1, "123", "456", "Printing", 128, dst_pdf4);
        }
        /// <summary>
        /// Runs both passes on the UI thread, so the form stays unresponsive until they finish, and
        /// any exception leaves this handler.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            PDFFormFilling1();
            PDFFormFilling2();
        }
    }
}
