/*
 * Builds 2023 1095-B output from an embedded PDF template and delivers it either as an in-memory
 * PDF stream or as a print job. Each public method first filters the inputs to I_1095_B and
 * converts each one to FieldData. FillFormsData then arranges those lists into pages and suffixes
 * '#' fields with their slot number. Generate applies every page to the template, after which the
 * document is either read back from a temporary file or saved to files for Render. Calls share no
 * state.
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
    [FireFormInterfaces.Print("1095BIRS-2023-OUTPUT-Lndscp-Prt4.pdf")]
    public class Print_1095BIRS_2023_OUTPUT_Lndscp_Prt4 : IPrint
    {
        /// <summary>
        /// Name of the manifest resource holding the template PDF.
        /// </summary>
        public const string RESOURCE_NAME = "9e5b979a-d885-46c9-bb8b-abf56def7eff";
        /// <summary>
        /// Number of form slots on a page; at 1, each form fills its own page and numbered fields
        /// end in 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Filters by runtime type, keeping input order; objects that do not implement I_1095_B are
        /// dropped silently, and a null element throws.
        /// </summary>
        public List<I_1095_B> ExtractOperableItems(List<object> objects)
        {
            Type rightType = typeof(I_1095_B);

            return objects.Where(q => rightType.IsAssignableFrom(q.GetType())).Select(q => (I_1095_B)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1095_B> operableItems = ExtractOperableItems(forms);
            // An empty filtered list stops the call with an exception before any template work
            // begins.
            if (operableItems.Count == 0)
                throw new Exception("No printable forms found");

            var parsedForms = new List<List<FieldData>>();
            foreach (var selectedItem in operableItems)
            {
                var item = selectedItem as Form1095B;
                parsedForms.Add(item.ToFieldData());
            }

            // The recipient-copy kind selects the branch that gives every form a page of its own,
            // repeated in each slot.
            var filledFormData = this.FillFormsData(parsedForms, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.RecipientCopy);

            var assembly = Assembly.GetExecutingAssembly();

            var template = assembly.GetManifestResourceStream(RESOURCE_NAME);
            
            var generate = new Generate(template, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Professional);
            foreach (var page in filledFormData)
                generate.ApplyDataToPage(page);
            
            // The document is saved to a temporary path and read back whole, then the file is
            // removed, so the caller receives a self-contained MemoryStream rewound to the start.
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

            // Unlike PrintToPDF, the filled document is saved to files, and Render prints those
            // files.
            var filesToPrint = generate.SaveToFiles();

            // The pre-printed offset and size offset from the parameters are passed through to
            // Render unchanged.
            new Render(filesToPrint, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset).PrintPdf();
        }

        /// <summary>
        /// Produces a list of pages, each a flat FieldData list; fields whose name contains '#' get
        /// their slot number appended, so "X#" in slot 3 becomes "X#3".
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
                            // A fresh clone per copy means the appended suffix never touches the
                            // source list, and one copy's number never carries into the next.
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
                // Tracks the slot, counting from 1, that the next form fills on the current page.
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
                    // With 3 per page and four forms, the first three take slots 1 to 3 and close
                    // one page, and the fourth starts a new page at slot 1. With FORMS_PER_PAGE 1,
                    // every form closes its page at once.
                    if (packedFormCounter >= numberOfFormsPerPage)
                    {
                        filledFormData.Add(filledForm);
                        // Set to 0 so that the increment just below yields slot 1 for the
                        // following form.
                        packedFormCounter = 0;
                        filledForm = new List<FieldData>();
                    }
                    packedFormCounter++;
                }
                // Flushes a page that ended short of full; for one form per page it is always
                // empty at this point.
                if (filledForm.Count > 0)
                    filledFormData.Add(filledForm);
            }
            return filledFormData;
        }
    }
}
