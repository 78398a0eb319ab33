/*
 * Checks Form1095B from outside: setters that cap covered-row text, display properties joined from
 * several fields, and Validate, whose result carries IsValid, the form's Id and a brace-wrapped
 * Message. That Message lists each failing field, the payer and recipient flags, and a pipe-joined
 * summary. ValidForm gives a passing form, so each test breaks one field and checks the effect;
 * PrintTests builds its forms from it too.
 */
using FireFormData.Forms2023;

namespace FireForm.Tests;

public class FormTests
{
    /// <summary>
    /// A form that passes every check, with one covered row.
    /// </summary>
    internal static Form1095B ValidForm(long id = 1) => new Form1095B
    {
        Id = id,
        First_name_ = "Ann", Middle_name_ = "B", Last_name_ = "Smith", Suffix_ = "Jr", SSN_TIN_ = "123-45-6789",
        Responsible_Address_ = "12 Main St", Responsible_Address_2_ = "Apt 4", Responsible_City_town_ = "Springfield",
        Responsible_State_province_ = "IL", Responsible_Zipcode_ = "62704",
        Issuer_Name_ = "Prairie Health", Issuer_EIN_ = "12-3456789", Issuer_Address_ = "400 Capitol Ave",
        Issuer_City_town_ = "Toronto", Issuer_State_province_ = "ON", Issuer_Zipcode_ = "M5V 2T6", Issuer_Country_code_ = "CA",
        Issuer_Telephone_ = "217-555-0199",
        Covered_FirstName1_ = "Ann", Covered_LastName1_ = "Smith", Covered_SSN_TIN1_ = "123456789", Covered_all_12_months1_ = true,
    };

    [Fact]
    public void CoveredRowCapsNamesAt40AndTinAt11()
    {
        // A 45-character name is trimmed to 40, and a 13-character TIN keeps its first 11,
        // "123-45-6789"; row 18 shows the caps hold past the first row.
        var form = new Form1095B { Covered_FirstName1_ = new string('a', 45), Covered_SSN_TIN18_ = "123-45-6789-0" };

        Assert.Equal(new string('a', 40), form.Covered_FirstName1_);
        Assert.Equal("123-45-6789", form.Covered_SSN_TIN18_);
    }

    [Fact]
    public void DisplayPropertiesJoinTheirParts()
    {
        var form = ValidForm();

        // Issuer parts join as "city, state zip, country"; the responsible address sets no
        // country, so its text ends at the ZIP with no trailing comma.
        Assert.Equal("Toronto, ON M5V 2T6, CA", form.Issuer_City_state_country_zip_);
        Assert.Equal("Springfield, IL 62704", form.Responsible_city_state_country_zip_);
        Assert.Equal("Ann B Smith Jr", form.Responsible_First_Middle_Last_);
        Assert.Equal("12 Main St, Apt 4", form.Combined_Responsible_Address_);
        Assert.Equal("400 Capitol Ave", form.Combined_Issuer_Address_);

        // The recipient interface's Suffix reads and writes the same value as Suffix_, so the
        // joined name follows it.
        FireFormInterfaces.IFireFormRecipient recipient = form;
        Assert.Equal("Jr", recipient.Suffix);
        recipient.Suffix = "Sr";
        Assert.Equal("Ann B Smith Sr", form.Responsible_First_Middle_Last_);
    }

    [Fact]
    public void ValidFormHasNoErrors()
    {
        var result = ValidForm(7).Validate();

        Assert.True(result.IsValid);
        Assert.Equal(7, result.Id);
        Assert.Matches(@"^\{\s*\}$", result.Message);
    }

    [Fact]
    public void FaultyFormReportsEachFieldAndSide()
    {
        var form = ValidForm();
        form.Issuer_EIN_ = null;
        form.Last_name_ = "";

        var result = form.Validate();

        Assert.False(result.IsValid);
        // Field errors come first, in this order, then both side flags as the string "false", then
        // "form" with the messages joined by '|'.
        Assert.Equal("{ \"Issuer_EIN_\":\"Issuer EIN is required\", \"Last_name_\":\"Responsible individual last name is required\", "
            + "\"isPayerValid\":\"false\", \"isRecipientValid\":\"false\", "
            + "\"form\":\"Issuer EIN is required|Responsible individual last name is required\" }", result.Message);
    }

    /// <summary>
    /// Traced rows: ZIP+4 with a hyphen passes; a blank country is held to US rules, where nine
    /// bare digits pass; US with no state fails; a four-digit ZIP fails; Canada with no state
    /// passes, as neither rule applies.
    /// </summary>
    [Theory]
    [InlineData("US", "IL", "62704-1234", true)]
    [InlineData("", "IL", "627041234", true)]
    [InlineData("US", "", "62704", false)]
    [InlineData("US", "IL", "6270", false)]
    [InlineData("CA", "", "M5V 2T6", true)]
    public void StateAndZipAreCheckedOnlyForUsAddresses(string country, string state, string zip, bool valid)
    {
        var form = ValidForm();
        form.Issuer_Country_code_ = country;
        form.Issuer_State_province_ = state;
        form.Issuer_Zipcode_ = zip;

        Assert.Equal(valid, form.Validate().IsValid);
    }

    /// <summary>
    /// Columns are issuer EIN, responsible SSN and covered row 1 TIN: nine digits pass bare or
    /// grouped, a null responsible SSN passes, and an EIN grouped 3-2-4, eight digits or a letter
    /// fail.
    /// </summary>
    [Theory]
    [InlineData("12-3456789", "123-45-6789", "123456789", true)]
    [InlineData("123456789", null, "123-45-6789", true)]
    [InlineData("123-45-6789", "123-45-6789", "123456789", false)]
    [InlineData("12-3456789", "12345678", "123456789", false)]
    [InlineData("12-3456789", "123-45-6789", "12345678x", false)]
    public void TinsMustBeNineDigits(string ein, string ssn, string coveredTin, bool valid)
    {
        var form = ValidForm();
        form.Issuer_EIN_ = ein;
        form.SSN_TIN_ = ssn;
        form.Covered_SSN_TIN1_ = coveredTin;

        Assert.Equal(valid, form.Validate().IsValid);
    }

    [Fact]
    public void CoveredRowsNeedNamesTinOrBirthDateAndMonths()
    {
        var form = ValidForm();
        form.Covered_FirstName2_ = "Carl";
        form.Covered_LastName2_ = "Smith";
        // Row 2 has no TIN, yet a birth date plus one month is enough to pass.
        form.Covered_DOB2_ = new DateTime(1985, 3, 14);
        form.Mar2_ = true;
        Assert.True(form.Validate().IsValid);

        form.Covered_SSN_TIN2_ = null;
        form.Covered_DOB2_ = null;
        form.Mar2_ = false;
        // Assigning Jan9_, even to false, is enough for row 9 to be checked for names, while
        // untouched row 3 raises nothing.
        form.Jan9_ = false;

        var message = form.Validate().Message;
        Assert.Contains("\"Covered_SSN_TIN2_\":\"Covered individual 2 SSN/TIN or date of birth is required\"", message);
        Assert.Contains("\"Covered_all_12_months2_\":", message);
        Assert.Contains("\"Covered_FirstName9_\":", message);
        Assert.Contains("\"Covered_LastName9_\":", message);
        Assert.DoesNotContain("Covered_FirstName3_", message);
    }

    [Fact]
    public void SecondValidateDoesNotRepeatEarlierErrors()
    {
        var form = ValidForm();
        form.Issuer_Name_ = null;
        Assert.False(form.Validate().IsValid);

        form.Issuer_Name_ = "Prairie Health";
        form.Issuer_City_town_ = null;
        // Errors from the first call are not kept: only the field broken now is listed.
        var message = form.Validate().Message;

        Assert.DoesNotContain("Issuer_Name_", message);
        Assert.Contains("\"Issuer_City_town_\":\"Issuer city is required\"", message);
    }
}
