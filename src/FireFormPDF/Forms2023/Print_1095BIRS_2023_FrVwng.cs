using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormCode;
using FireFormData;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormPDF.Forms2023
{
    /// <summary>
    /// Fills one embedded PDF layout from 1095-B forms. PrintToPDF returns the filled pages as a
    /// stream and Print sends them to the renderer. Both filter and group pages the same way.
    /// </summary>
    [FormType("1095-B")]
    [FormYear(2023)]
    [Print("1095BIRS-2023-FrVwng.pdf")]
    public class Print_1095BIRS_2023_FrVwng : IPrint
    {
        /// <summary>
        /// Must match the manifest resource name of the embedded layout exactly, or
        /// GetManifestResourceStream returns null.
        /// </summary>
        public const String RESOURCE_NAME = "77e04dd3-048a-4cd0-8773-8554f402ad79";
        /// <summary>
        /// Number of slots per page passed to FillFormsData. At 1, every page holds one recipient,
        /// and each # field name ends in 1 in both modes.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps only items that implement I_1095_B, in their original order. Anything else in the
        /// list is dropped without error.
        /// </summary>
        public List< I_1095_B > ExtractOperableItems( List < Object > objects )
        {
            Type t = typeof( I_1095_B );
            // A null entry throws here, since GetType is called on every element.
            return objects.Where( q => t.IsAssignableFrom( q.GetType() ) ).Select( q => ( I_1095_B )q ).ToList();
        }

        public Stream PrintToPDF( List < Object > forms, PrintParameters parameters )
        {
            List< I_1095_B > f1095s = ExtractOperableItems( forms );

            // Checked after filtering, so a list holding only other form types also throws.
            if ( f1095s.Count == 0 )
            {
                // Throw an exception if this list contains nothing
                throw new Exception( "No printable forms found" );
            }

            List< List< FieldData > > formsFieldData = new List< List< FieldData > >();

            foreach ( FireFormInterfaces.Forms2023.I_1095_B f1095 in
                 f1095s )
            {
                // Every item must be a Form1095B. Any other I_1095_B implementation becomes null
                // here, and ToFieldData then throws.
                Form1095B form = f1095 as Form1095B;
                 formsFieldData.Add( form.ToFieldData() );
            }

            // SingleForm selects the mode where each recipient fills every slot of its own page.
            // Otherwise recipients are packed FORMS_PER_PAGE to a page.
            List< List< FieldData > > newFormsData = FillFormsData( formsFieldData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SingleForm );
            var assembly = Assembly.GetExecutingAssembly();

            var resource = assembly.GetManifestResourceStream(RESOURCE_NAME);
            // The draft and laser-scoring flags are fixed when the document is created, before any
            // page data is applied.
            Generate generatedPdf = new Generate( resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.LaserScoring );

            foreach( List<FieldData> data in newFormsData )
            {
                generatedPdf.ApplyDataToPage( data );
            }

            var tempFile = Path.GetTempFileName();
            generatedPdf.Save(tempFile);

            // The bytes are copied into memory so the temporary file can be deleted before the
            // stream is returned.
            MemoryStream memory = new MemoryStream( File.ReadAllBytes( tempFile ) );

            memory.Position = 0;

            File.Delete( tempFile );

            return memory;
        }

        public void Print( List < Object > forms, PrintParameters parameters )
        {
            List< I_1095_B > f1095s = ExtractOperableItems( forms );

            if ( f1095s.Count == 0 )
            {
                // Throw an exception if this list contains nothing
                throw new Exception( "No printable forms found" );
            }

            List< List< FieldData > > formsFieldData = new List< List< FieldData > >();

            foreach ( FireFormInterfaces.Forms2023.I_1095_B f1095 in
                 f1095s )
            {
                Form1095B form = f1095 as Form1095B;
                 formsFieldData.Add( form.ToFieldData() );
            }

            List< List< FieldData > > newFormsData = FillFormsData( formsFieldData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SingleForm );

            var assembly = Assembly.GetExecutingAssembly();

            var resource = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate generatedPdf = new Generate( resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.LaserScoring );

            foreach( List<FieldData> data in newFormsData )
            {
                generatedPdf.ApplyDataToPage( data );
            }

            // Unlike PrintToPDF, the pages go to files, which the renderer prints using the
            // pre-printed offsets.
            List< string > filenames = generatedPdf.SaveToFiles();

            FireFormRenderer.Render render = new FireFormRenderer.Render(
                filenames,
                parameters.PrePrintedOffset,
                parameters.PrePrintedSizeOffset
            );

            render.PrintPdf();
        }

        /// <summary>
        /// Groups each recipient's fields into pages. A field whose name contains # gets its slot
        /// number appended, so repeated fields on one page stay distinct. Example in grouped mode
        /// with 2 per page and 5 recipients: the pages hold recipients 1-2, 3-4 and 5, with
        /// suffixes 1,2 then 1,2 then 1. In single-form mode each recipient gets one page holding
        /// numberOfFormsPerPage copies, suffixed 1 to n. Renaming is done on the result of Clone,
        /// never on the input item.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage)
        {
            // The new data structure
            List<List<FieldData>> newData = new List<List<FieldData>>();

            // Depending on the way the forms are structured, fill the data accordingly
            if (sameRecipientPerPage)
            {
                // In case where same recipient, add the unique data to the forms and then add the rest to the rest of the forms
                foreach (List<FieldData> recipientData in data)
                {
                    // Create a new list of FieldData for the new page.
                    List<FieldData> newPageData = new List<FieldData>();

                    // Run a loop based on numberOfFormsPerPage
                    for (var i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        // Iterate through the data
                        foreach (var item in recipientData)
                        {
                            // take a clone of it
                            var newItem = item.Clone();

                            // Check if data name contains `#`
                            if (newItem.Name.Contains("#"))
                            {
                                // This means it needs a number appended to it, add it there
                                newItem.Name += i;
                            }

                            // Add the modified FieldData to the new page data
                            newPageData.Add(newItem);
                        }
                    }

                    // Add the new page data to the new data structure
                    newData.Add(newPageData);
                }
            }
            else
            {
                // In other case, fill the data so that every time page is filed out, the value of i is reset
                // Start the counter at 1
                var i = 1;

                // Create a new list of FieldData for the new page.
                List<FieldData> newPageData = new List<FieldData>();

                // Iterate through the data
                foreach (List<FieldData> recipientData in data)
                {
                    // Run the first loop for the FieldDataList
                    foreach (var item in recipientData)
                    {
                        // take a clone of it
                        var newItem = item.Clone();

                        // Check if data name contains `#`
                        if (newItem.Name.Contains("#"))
                        {
                            // This means it needs a number appended to it, add it there
                            newItem.Name += i;
                        }

                        // Add the modified FieldData to the new page data
                        newPageData.Add(newItem);
                    }

                    // Check if i is more than or equal to numberOfFormsPerPage
                    if (i >= numberOfFormsPerPage)
                    {
                        // Add the new page data to the new data structure
                        newData.Add(newPageData);

                        // Reset the count
                        i = 0;

                        // Create a new PageData
                        newPageData = new List<FieldData>();
                    }

                    // Increase the counter
                    i++;
                }

                // Add whatever new page data is left to the newData
                if (newPageData.Count > 0)
                {
                    // Add the new page data to the new data structure
                    newData.Add(newPageData);
                }
            }
            // A last page that was never closed is kept only when it holds fields. Empty data
            // gives an empty result.
            return newData;
        }
    }
}
