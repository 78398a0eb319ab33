/*
 * Turns 2023 1095-B objects into a filled copy of an embedded PDF template, returned as a stream
 * or printed. Both entry points filter the inputs to I_1095_B and map each to FieldData.
 * FillFormsData lays the forms out per page and numbers '#' fields by slot, and Generate writes
 * each page onto the template. PrintToPDF reads the saved document back from a temporary file,
 * while Print hands saved files to Render. The class holds no instance state.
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
    [FireFormInterfaces.Print("1095BIRS-2023-OUTPUT-Prtrt.pdf")]
    public class Print_1095BIRS_2023_OUTPUT_Prtrt : IPrint
    {
        /// <summary>
        /// Manifest resource name identifying the embedded template; the load relies on this name
        /// matching the resource exactly.
        /// </summary>
        public const string RESOURCE_NAME = "f7ce6bfd-c3a5-475a-9348-f095ba295fc0";
        /// <summary>
        /// Form slots per page; with 1, each form gets one page and each '#' field is suffixed with
        /// 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Returns the I_1095_B objects in their original order, skipping other types; calling
        /// GetType on a null element throws.
        /// </summary>
        public List<I_1095_B> ExtractOperableItems(List<object> objects)
        {
            Type rightType = typeof(I_1095_B);

            return objects.Where(q => rightType.IsAssignableFrom(q.GetType())).Select(q => (I_1095_B)q).ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1095_B> operableItems = ExtractOperableItems(forms);
            // Fails fast with an exception when no input is a 1095-B, before the template or any
            // file is touched.
            if (operableItems.Count == 0)
                throw new Exception("No printable forms found");

            var parsedForms = new List<List<FieldData>>();
            foreach (var selectedItem in operableItems)
            {
                var item = selectedItem as Form1095B;
                parsedForms.Add(item.ToFieldData());
            }

            // Recipient copies keep each form alone on its page, filling every slot with it; other
            // kinds pack forms one after another into slots.
            var filledFormData = this.FillFormsData(parsedForms, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.RecipientCopy);

            var assembly = Assembly.GetExecutingAssembly();

            var template = assembly.GetManifestResourceStream(RESOURCE_NAME);
            
            var generate = new Generate(template, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Professional);
            foreach (var page in filledFormData)
                generate.ApplyDataToPage(page);
            
            // The PDF is saved to a temporary file, loaded into memory, and the file deleted, so
            // nothing is left on disk and the stream is positioned at its start.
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

            // Print writes the document to files instead of memory, and those files feed the
            // Render call.
            var filesToPrint = generate.SaveToFiles();

            // Render gets the files along with the pre-printed position and size offsets from the
            // parameters.
            new Render(filesToPrint, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset).PrintPdf();
        }

        /// <summary>
        /// Yields one FieldData list per page; each name containing '#' receives the slot number of
        /// its form, e.g. "X#" in slot 1 becomes "X#1".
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
                            // Cloning before renaming protects the caller's lists and ensures each
                            // repeated copy starts from the unsuffixed name.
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
                // 1-based slot of the form currently being placed on the open page.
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
                    // For 2 per page and forms A, B, C, page one holds A in slot 1 and B in slot
                    // 2. C then sits in slot 1 of page two, which is added after the loop. At
                    // FORMS_PER_PAGE 1, every form closes a page.
                    if (packedFormCounter >= numberOfFormsPerPage)
                    {
                        filledFormData.Add(filledForm);
                        // Zeroed rather than set to 1 because the increment below always runs
                        // after this block.
                        packedFormCounter = 0;
                        filledForm = new List<FieldData>();
                    }
                    packedFormCounter++;
                }
                // Keeps a trailing page that was not full; when each page holds one form, nothing
                // remains here.
                if (filledForm.Count > 0)
                    filledFormData.Add(filledForm);
            }
            return filledFormData;
        }
    }
}
