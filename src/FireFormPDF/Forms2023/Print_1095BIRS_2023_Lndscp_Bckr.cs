/*
 * Fills an embedded PDF template with 2023 1095-B form data, and either returns the result as a
 * stream or sends it to a printer. Both public methods take the same path. ExtractOperableItems
 * keeps the I_1095_B inputs, and each one becomes a FieldData list. FillFormsData groups those
 * lists into pages and numbers the '#' fields, and Generate applies each page to the template.
 * PrintToPDF then round-trips the document through a temporary file into memory, while Print saves
 * it to files that Render prints. No state is kept between calls.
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
    [FireFormInterfaces.Print("1095BIRS-2023-Lndscp-Bckr.pdf")]
    public class Print_1095BIRS_2023_Lndscp_Bckr : IPrint
    {
        /// <summary>
        /// Manifest resource name of the embedded template that both print methods load.
        /// </summary>
        public const string RESOURCE_NAME = "b7896c87-89e3-4b37-98be-bf610aacdac8";
        /// <summary>
        /// Slots per template page; with 1, each page holds one form and every numbered field gets
        /// the suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps, in input order, each object whose runtime type implements I_1095_B; a null entry
        /// throws from GetType.
        /// </summary>
        public List<I_1095_B> ExtractOperableItems(List<object> objects)
        {
            Type rightType = typeof(I_1095_B);

            return objects.Where(q => rightType.IsAssignableFrom(q.GetType())).Select(q => (I_1095_B)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1095_B> operableItems = ExtractOperableItems(forms);
            // Throwing here, before the template is opened, means an input with no 1095-B objects
            // yields no document at all.
            if (operableItems.Count == 0)
                throw new Exception("No printable forms found");

            var parsedForms = new List<List<FieldData>>();
            foreach (var selectedItem in operableItems)
            {
                var item = selectedItem as Form1095B;
                parsedForms.Add(item.ToFieldData());
            }

            // Recipient copies repeat each form in every slot of its own page; other kinds pack
            // successive forms onto shared pages.
            var filledFormData = this.FillFormsData(parsedForms, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.RecipientCopy);

            var assembly = Assembly.GetExecutingAssembly();

            var template = assembly.GetManifestResourceStream(RESOURCE_NAME);
            
            var generate = new Generate(template, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Professional);
            foreach (var page in filledFormData)
                generate.ApplyDataToPage(page);
            
            // Generate saves to a path, so the PDF passes through a temporary file; the bytes are
            // copied into memory and the file is deleted, so the returned stream does not depend
            // on it.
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

            var filesToPrint = generate.SaveToFiles();

            // The saved files go to Render together with the pre-printed position and size offsets
            // taken from the parameters.
            new Render(filesToPrint, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset).PrintPdf();
        }

        /// <summary>
        /// Returns one FieldData list per page; a field whose name contains '#' gets its slot
        /// number appended, e.g. "X#" in the second slot becomes "X#2".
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
                            // Cloning each copy keeps the caller's FieldData unchanged and stops a
                            // suffix from one copy carrying into the next, which would give names
                            // like "X#12".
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
                // The 1-based slot that the current form takes on the page being built.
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
                    // Traced with 2 per page and forms A, B, C: A takes slot 1, B takes slot 2 and
                    // closes the page, and C opens a new page at slot 1 that the final check adds.
                    // With 1 per page, every form closes its own page.
                    if (packedFormCounter >= numberOfFormsPerPage)
                    {
                        filledFormData.Add(filledForm);
                        // Reset to 0 because the increment below returns it to 1 for the next
                        // form.
                        packedFormCounter = 0;
                        filledForm = new List<FieldData>();
                    }
                    packedFormCounter++;
                }
                // Adds a last, partly filled page; with one form per page the list is always empty
                // here, so nothing is added.
                if (filledForm.Count > 0)
                    filledFormData.Add(filledForm);
            }
            return filledFormData;
        }
    }
}
