/*
 * Fills an embedded PDF template with 2023 1095-B data and returns it as an in-memory PDF or sends
 * it to a printer. The flow is the same for both public methods. ExtractOperableItems selects the
 * I_1095_B inputs, each is converted to FieldData, and FillFormsData packs these into pages with
 * slot-numbered '#' fields. Generate then applies each page to the template. The finished document
 * is read back from a temporary file or saved as files for Render, and nothing persists between
 * calls.
 */
using System;
using FireFormPDF;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace FireFormPDF.Forms2023
{
    [FormType("1095-B")]
    [FormYear(2023)]
    [FireFormInterfaces.Print("1095BIRS-2023-OUTPUT-Prtrt-Proof.pdf")]
    public class Print_1095BIRS_2023_OUTPUT_Prtrt_Proof : IPrint
    {
        /// <summary>
        /// Manifest resource name of the PDF template this class fills.
        /// </summary>
        public const string RESOURCE_NAME = "7a6d2b63-eb4e-49ef-a1d1-07e3aa6f8b9c";
        /// <summary>
        /// Slots per page; a value of 1 puts each form on its own page and gives every numbered
        /// field the suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps only objects whose runtime type implements I_1095_B, preserving order; a null in
        /// the list throws at GetType.
        /// </summary>
        public List<I_1095_B> ExtractOperableItems(List<object> objects)
        {
            Type rightType = typeof(I_1095_B);

            return objects.Where(q => rightType.IsAssignableFrom(q.GetType())).Select(q => (I_1095_B)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1095_B> operableItems = ExtractOperableItems(forms);
            // No 1095-B objects in the input ends the call with an exception before any PDF work
            // starts.
            if (operableItems.Count == 0)
                throw new Exception("No printable forms found");

            var parsedForms = new List<List<FieldData>>();
            foreach (var selectedItem in operableItems)
            {
                var item = selectedItem as Form1095B;
                parsedForms.Add(item.ToFieldData());
            }

            // Choosing the recipient-copy kind repeats each form in every slot of a page of its
            // own instead of packing different forms together.
            var filledFormData = this.FillFormsData(parsedForms, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.RecipientCopy);

            var assembly = Assembly.GetExecutingAssembly();

            var template = assembly.GetManifestResourceStream(RESOURCE_NAME);
            
            var generate = new Generate(template, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Professional);
            foreach (var page in filledFormData)
                generate.ApplyDataToPage(page);
            
            // Saving goes through a temporary file whose bytes are copied into a MemoryStream
            // before the file is deleted, so the caller owns the only copy and reads it from the
            // start.
            var tempPath = Path.GetTempFileName();
            generate.Save(tempPath);
            
            var memoryStream = new MemoryStream(File.ReadAllBytes(tempPath));
            memoryStream.Position = 0;
            File.Delete(tempPath);

            return memoryStream;
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            List<I_1095_B> operableItems = ExtractOperableItems(forms);
            if (operableItems.Count == 0)
                throw new Exception("No printable forms found");

            var parsedForms = new List<List<FieldData>>();
            foreach (var selectedItem in operableItems)
            {
                var item = selectedItem as Form1095B;
                parsedForms.Add(item.ToFieldData());
            }

            var filledFormData = this.FillFormsData(parsedForms, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.RecipientCopy);

            var assembly = Assembly.GetExecutingAssembly();

            var template = assembly.GetManifestResourceStream(RESOURCE_NAME);

            var generate = new Generate(template, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Professional);
            foreach (var page in filledFormData)
                generate.ApplyDataToPage(page);

            // The filled document is written to files, and that file list is what Render prints.
            var filesToPrint = generate.SaveToFiles();

            // Render receives the pre-printed position and size offsets from the parameters
            // alongside the files.
            new Render(filesToPrint, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset).PrintPdf();
        }

        /// <summary>
        /// Returns pages as FieldData lists; every field whose name contains '#' gets its form's
        /// slot number appended, so "X#" in slot 2 becomes "X#2".
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage)
        {
            List<List<FieldData>> filledFormData = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var formData in data)
                {
                    List<FieldData> filledForm = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (FieldData item in formData)
                        {
                            // Each copy is a new clone, so renaming leaves the input untouched and
                            // suffixes never stack across copies into names like "X#11".
                            var fieldData = item.Clone();
                            if (fieldData.Name.Contains("#"))
                                fieldData.Name += i;
                            filledForm.Add(fieldData);
                        }
                    }
                    filledFormData.Add(filledForm);
                }
            }
            else
            {
                // Slot number, starting at 1, of the form being added to the current page.
                int packedFormCounter = 1;
                var filledForm = new List<FieldData>();
                foreach (var formData in data)
                {
                    foreach (var item in formData)
                    {
                        var fieldData = item.Clone();
                        if (fieldData.Name.Contains("#"))
                            fieldData.Name += packedFormCounter;
                        filledForm.Add(fieldData);
                    }
                    // Traced with 2 per page and forms A, B, C: A fills slot 1, B fills slot 2 and
                    // completes the page, and C begins the next page in slot 1. With
                    // FORMS_PER_PAGE 1, each form completes its page.
                    if (packedFormCounter >= numberOfFormsPerPage)
                    {
                        filledFormData.Add(filledForm);
                        // Reset to 0, not 1, because the increment that follows always moves it to
                        // the next slot.
                        packedFormCounter = 0;
                        filledForm = new List<FieldData>();
                    }
                    packedFormCounter++;
                }
                // Appends the last page if it is only partly full; with one form per page it is
                // always empty by now.
                if (filledForm.Count > 0)
                    filledFormData.Add(filledForm);
            }
            return filledFormData;
        }
    }
}
