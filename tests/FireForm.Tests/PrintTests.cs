/*
 * Prints two forms through IPrint layouts and reads the PDFs back with iTextSharp to check pages,
 * field values, flattening, draft marks, orientation, errors and spooling. Pdf hands the objects
 * to PrintToPDF and reloads the returned stream's bytes; PageText gathers what a flattened page
 * draws. Field names carry "_#1_copyN", where N is the form's place in the list.
 */
using System.Text;
using FireFormData.Forms2023;
using FireFormInterfaces;
using FireFormPDF.Forms2023;
using iTextSharp.text.pdf;

namespace FireForm.Tests;

public class PrintTests
{
    /// <summary>
    /// Held as objects because PrintToPDF takes a list of objects; the second form differs by
    /// issuer name and a row 7 birth date so each copy can be told apart.
    /// </summary>
    private static readonly object[] TwoForms = [FormTests.ValidForm(1), SecondForm()];

    private static Form1095B SecondForm()
    {
        var form = FormTests.ValidForm(2);
        form.Issuer_Name_ = "Northern Benefits";
        form.Covered_DOB7_ = new DateTime(1990, 1, 2);
        return form;
    }

    private static PdfReader Pdf(IPrint layout, PrintParameters parameters, params object[] forms)
    {
        using var pdf = layout.PrintToPDF(forms.ToList(), parameters);
        // The cast requires the layout to return a MemoryStream; its bytes are copied out before
        // the using disposes it.
        return new PdfReader(((MemoryStream)pdf).ToArray());
    }

    /// <summary>
    /// The text a flattened page shows: its content and the field appearances drawn on it.
    /// </summary>
    private static string PageText(PdfReader reader, int page)
    {
        var xobjects = reader.GetPageN(page).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
        // Pages without XObjects give null here, leaving only the page content; GetStreamBytes
        // decodes each appearance stream, and Latin1 maps each byte to one char so literal strings
        // show as "(text)".
        var appearances = xobjects?.Keys.Select(k => PdfReader.GetStreamBytes((PrStream)PdfReader.GetPdfObject(xobjects.Get(k)))) ?? [];
        return string.Concat(appearances.Prepend(reader.GetPageContent(page)).Select(Encoding.Latin1.GetString));
    }

    [Theory]
    [InlineData(PrintParameters.FormKindEnum.SingleForm)]
    [InlineData(PrintParameters.FormKindEnum.RecipientCopy)]
    public void EachCopyHoldsItsFormsValues(PrintParameters.FormKindEnum kind)
    {
        var parameters = new PrintParameters { FormKind = kind, PrintType = PrintParameters.PrintTypeEnum.LaserScoring };

        var reader = Pdf(new Print_1095BIRS_2023_OUTPUT_Prtrt(), parameters, TwoForms);

        // Two forms give four pages, two per form, and every field of each form appears once per
        // copy.
        Assert.Equal(4, reader.NumberOfPages);
        var fields = reader.AcroFields;
        Assert.Equal(2 * new Form1095B().ToFieldData().Count, fields.Fields.Count);
        Assert.Equal("Prairie Health", fields.GetField("Issuer_Name_#1_copy1"));
        Assert.Equal("Northern Benefits", fields.GetField("Issuer_Name_#1_copy2"));
        // A true flag prints "X", and new DateTime(1990, 1, 2) prints as 01/02/1990.
        Assert.Equal("X", fields.GetField("Covered_all_12_months1_#1_copy1"));
        Assert.Equal("", fields.GetField("Corrected_#1_copy1"));
        Assert.Equal("01/02/1990", fields.GetField("Covered_DOB7_#1_copy2"));
        Assert.Equal("Toronto, ON M5V 2T6, CA", fields.GetField("Issuer_City_state_country_zip_#1_copy1"));
    }

    [Fact]
    public void FlattenedDraftShowsValuesAndDraftWithoutFields()
    {
        var parameters = new PrintParameters { IsDraft = true, PrintType = PrintParameters.PrintTypeEnum.LaserScoring };

        var reader = Pdf(new Print_1095BIRS_2023_FrVwng(), parameters, TwoForms);

        // Flattening leaves no fields, so values are searched in page text; form 2 starts on page
        // 3 and row 7 sits on its second page.
        Assert.Empty(reader.AcroFields.Fields);
        Assert.Contains("(Prairie Health)", PageText(reader, 1));
        Assert.Contains("(Northern Benefits)", PageText(reader, 3));
        Assert.Contains("(01/02/1990)", PageText(reader, 4));
        Assert.All(Enumerable.Range(1, 4), page => Assert.Contains("(DRAFT)", PageText(reader, page)));
    }

    /// <summary>
    /// Each type in the layout assembly that implements IPrint and carries PrintAttribute itself,
    /// not through inheritance.
    /// </summary>
    public static TheoryData<Type> Layouts => new(typeof(Print_1095BIRS_2023_FrVwng).Assembly.GetTypes()
        .Where(t => typeof(IPrint).IsAssignableFrom(t) && t.IsDefined(typeof(PrintAttribute), false)));

    [Theory]
    [MemberData(nameof(Layouts))]
    public void EveryLayoutPrintsItsTemplate(Type type)
    {
        // Names drive the checks: "_Bckr" layouts print one page per form with no fields and no Tj
        // text operator, others two pages per form; "Lndscp" means the first page is wider than
        // tall.
        var backer = type.Name.EndsWith("_Bckr");

        var reader = Pdf((IPrint)Activator.CreateInstance(type), new PrintParameters(), TwoForms);

        Assert.Equal(backer ? 2 : 4, reader.NumberOfPages);
        Assert.Equal(type.Name.Contains("Lndscp"), reader.GetPageSize(1).Width > reader.GetPageSize(1).Height);
        if (backer)
        {
            Assert.Empty(reader.AcroFields.Fields);
            Assert.DoesNotContain("Tj", PageText(reader, 2));
        }
    }

    [Fact]
    public void NoPrintableFormThrows()
    {
        // Throws requires the exact Exception type, not a subclass.
        var error = Assert.Throws<Exception>(() => new Print_1095BIRS_2023_OUTPUT_Lndscp().PrintToPDF(["not a form"], new PrintParameters()));

        Assert.Equal("No printable forms found", error.Message);
    }

    [Fact]
    public void PrintSpoolsOneFilePerPageSet()
    {
        var spool = Directory.CreateTempSubdirectory().FullName;
        // Print writes into the directory named by PRINT_SPOOL; clearing it in finally keeps later
        // tests from spooling there.
        Environment.SetEnvironmentVariable("PRINT_SPOOL", spool);
        try
        {
            new Print_1095BIRS_2023_OUTPUT_Prtrt_Proof().Print(TwoForms.ToList(), new PrintParameters());
        }
        finally
        {
            Environment.SetEnvironmentVariable("PRINT_SPOOL", null);
        }

        var files = Directory.GetFiles(spool);
        Assert.Equal(2, files.Length);
        // Two forms give two files of two pages each.
        Assert.All(files, f => Assert.Equal(2, new PdfReader(f).NumberOfPages));
    }
}
