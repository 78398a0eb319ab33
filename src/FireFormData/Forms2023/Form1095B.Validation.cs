/*
 * Validates a 1095-B form and exposes its issuer and responsible-individual fields under shared
 * payer and recipient interfaces. Validate clears the stored checks, records issuer,
 * responsible-individual and covered-row checks as FieldValidation entries in _formErrors, then
 * groups the failed ones by field into one JSON-like message string. Issuer and responsible fields
 * are read through the explicit IFireFormPayer and IFireFormRecipient members. PayerToField and
 * RecipientToField turn interface member names back into this form's property names, so each error
 * is reported against a real form field. Covered rows are read by building property names at run
 * time, for example "Covered_FirstName" plus row 17 gives Covered_FirstName17_.
 */
using FireFormCode;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FireFormData.Forms2023
{
    public partial class Form1095B : I_1095_B, IId, IFormValidation, IFireFormPayer, IFireFormRecipient
    {
        /// <summary>
        /// Both accessors pass the value through Truncate(40), so a value is limited on write and
        /// again on read; a null value stays null because of the ?. operator.
        /// </summary>
        public string Covered_MiddleInitial17_
        {
            get => _Covered_MiddleInitial17_?.Truncate(40);
            set => _Covered_MiddleInitial17_ = value?.Truncate(40);
        }
        public string Covered_LastName17_
        {
            get => _Covered_LastName17_?.Truncate(40);
            set => _Covered_LastName17_ = value?.Truncate(40);
        }
        /// <summary>
        /// The SSN/TIN limit is 11 characters, which fits the hyphenated form 123-45-6789 that
        /// SsnPattern accepts.
        /// </summary>
        public string Covered_SSN_TIN17_
        {
            get => _Covered_SSN_TIN17_?.Truncate(11);
            set => _Covered_SSN_TIN17_ = value?.Truncate(11);
        }
        /// <summary>
        /// FormValidation finds these row 17 properties by name, so the names must keep the pattern
        /// name + row + "_", as in Covered_DOB17_ and Jan17_.
        /// </summary>
        public DateTime? Covered_DOB17_ { get; set; }
        public bool? Covered_all_12_months17_ { get; set; }
        public bool? Jan17_ { get; set; }
        public bool? Feb17_ { get; set; }
        public bool? Mar17_ { get; set; }
        public bool? Apr17_ { get; set; }
        public bool? May17_ { get; set; }
        public bool? Jun17_ { get; set; }
        public bool? Jul17_ { get; set; }
        public bool? Aug17_ { get; set; }
        public bool? Sep17_ { get; set; }
        public bool? Oct17_ { get; set; }
        public bool? Nov17_ { get; set; }
        public bool? Dec17_ { get; set; }
        /// <summary>
        /// Row 18 uses the same names, limits and reflection pattern as row 17.
        /// </summary>
        public string Covered_FirstName18_
        {
            get => _Covered_FirstName18_?.Truncate(40);
            set => _Covered_FirstName18_ = value?.Truncate(40);
        }
        public string Covered_MiddleInitial18_
        {
            get => _Covered_MiddleInitial18_?.Truncate(40);
            set => _Covered_MiddleInitial18_ = value?.Truncate(40);
        }
        public string Covered_LastName18_
        {
            get => _Covered_LastName18_?.Truncate(40);
            set => _Covered_LastName18_ = value?.Truncate(40);
        }
        public string Covered_SSN_TIN18_
        {
            get => _Covered_SSN_TIN18_?.Truncate(11);
            set => _Covered_SSN_TIN18_ = value?.Truncate(11);
        }
        public DateTime? Covered_DOB18_ { get; set; }
        public bool? Covered_all_12_months18_ { get; set; }
        public bool? Jan18_ { get; set; }
        public bool? Feb18_ { get; set; }
        public bool? Mar18_ { get; set; }
        public bool? Apr18_ { get; set; }
        public bool? May18_ { get; set; }
        public bool? Jun18_ { get; set; }
        public bool? Jul18_ { get; set; }
        public bool? Aug18_ { get; set; }
        public bool? Sep18_ { get; set; }
        public bool? Oct18_ { get; set; }
        public bool? Nov18_ { get; set; }
        public bool? Dec18_ { get; set; }
        public bool? Corrected_ { get; set; }
        public bool? Void_ { get; set; }
        /// <summary>
        /// Read-only and recomputed on every read from the four separate issuer fields; nothing is
        /// stored, so changing Issuer_City_town_ changes this value at once.
        /// </summary>
        public string Issuer_City_state_country_zip_
        {
            get => new CityStateZipCountryFormatter()
            {
                  City = Issuer_City_town_
                , State = Issuer_State_province_
                , Zip = Issuer_Zipcode_
                , Country = Issuer_Country_code_
            }.Format();
        }
        public string Responsible_city_state_country_zip_
        {
            get => new CityStateZipCountryFormatter()
            {
                  City = Responsible_City_town_
                , State = Responsible_State_province_
                , Zip = Responsible_Zipcode_
                , Country = Responsible_Country_code_
            }.Format();
        }
        /// <summary>
        /// Combines the responsible individual's name parts and suffix into one display string on
        /// each read; it has no setter.
        /// </summary>
        public string Responsible_First_Middle_Last_
        {
            get => new FullNameFormatter()
            {
                  First = First_name_
                , Middle = Middle_name_
                , Last = Last_name_
                , Suffix = Suffix_
            }.Format();
        }
        /// <summary>
        /// Joins the issuer's two street lines into one value on each read; the parts stay in their
        /// own properties.
        /// </summary>
        public string Combined_Issuer_Address_
        {
            get => new FullStreetAddressFormatter()
            {
                  Street2 = Issuer_Address2_
                , Street1 = Issuer_Address_
            }.Format();
        }
        public string Combined_Responsible_Address_
        {
            get => new FullStreetAddressFormatter()
            {
                  Street2 = Responsible_Address_2_
                , Street1 = Responsible_Address_
            }.Format();
        }

        /// <summary>
        /// The explicit payer members read and write the Issuer_ properties directly, so a value
        /// set through IFireFormPayer lands in the same storage as the form field.
        /// </summary>
        string IFireFormPayer.TinNumber { get => Issuer_EIN_; set => Issuer_EIN_ = value; }
        string IFireFormPayer.Name { get => Issuer_Name_; set => Issuer_Name_ = value; }
        string IFireFormPayer.StreetAddress { get => Issuer_Address_; set => Issuer_Address_ = value; }
        string IFireFormPayer.StreetAddress2 { get => Issuer_Address2_; set => Issuer_Address2_ = value; }
        string IFireFormPayer.City { get => Issuer_City_town_; set => Issuer_City_town_ = value; }
        string IFireFormPayer.State { get => Issuer_State_province_; set => Issuer_State_province_ = value; }
        string IFireFormPayer.Country { get => Issuer_Country_code_; set => Issuer_Country_code_ = value; }
        string IFireFormPayer.PostalCode { get => Issuer_Zipcode_; set => Issuer_Zipcode_ = value; }
        string IFireFormPayer.PhoneNumber { get => Issuer_Telephone_; set => Issuer_Telephone_ = value; }
        string IFireFormPayer.Email { get => Issuer_Email_; set => Issuer_Email_ = value; }
        /// <summary>
        /// The recipient role is filled by the responsible individual, so StreetAddress1 maps to
        /// Responsible_Address_ and TinNumber to SSN_TIN_.
        /// </summary>
        string IFireFormRecipient.TinNumber { get => SSN_TIN_; set => SSN_TIN_ = value; }
        string IFireFormRecipient.FirstName { get => First_name_; set => First_name_ = value; }
        string IFireFormRecipient.MiddleName { get => Middle_name_; set => Middle_name_ = value; }
        string IFireFormRecipient.LastName { get => Last_name_; set => Last_name_ = value; }
        string IFireFormRecipient.StreetAddress1 { get => Responsible_Address_; set => Responsible_Address_ = value; }
        string IFireFormRecipient.StreetAddress2 { get => Responsible_Address_2_; set => Responsible_Address_2_ = value; }
        string IFireFormRecipient.City { get => Responsible_City_town_; set => Responsible_City_town_ = value; }
        string IFireFormRecipient.State { get => Responsible_State_province_; set => Responsible_State_province_ = value; }
        string IFireFormRecipient.Country { get => Responsible_Country_code_; set => Responsible_Country_code_ = value; }
        string IFireFormRecipient.PostalCode { get => Responsible_Zipcode_; set => Responsible_Zipcode_ = value; }
        string IFireFormRecipient.PhoneNumber { get => Responsible_Phone_; set => Responsible_Phone_ = value; }
        string IFireFormRecipient.Email { get => Responsible_Email_; set => Responsible_Email_ = value; }
        string IFireFormRecipient.Suffix { get => Suffix_; set => Suffix_ = value; }

        /// <summary>
        /// Maps an IFireFormPayer member name to the form property that holds it, so a check on
        /// payer.TinNumber is reported under "Issuer_EIN_"; any unmapped name yields "".
        /// </summary>
        private string PayerToField(string payerFieldName) => payerFieldName switch
        {
            nameof(IFireFormPayer.TinNumber) => nameof(Issuer_EIN_),
            nameof(IFireFormPayer.Name) => nameof(Issuer_Name_),
            nameof(IFireFormPayer.StreetAddress) => nameof(Issuer_Address_),
            nameof(IFireFormPayer.StreetAddress2) => nameof(Issuer_Address2_),
            nameof(IFireFormPayer.City) => nameof(Issuer_City_town_),
            nameof(IFireFormPayer.State) => nameof(Issuer_State_province_),
            nameof(IFireFormPayer.Country) => nameof(Issuer_Country_code_),
            nameof(IFireFormPayer.PostalCode) => nameof(Issuer_Zipcode_),
            nameof(IFireFormPayer.PhoneNumber) => nameof(Issuer_Telephone_),
            nameof(IFireFormPayer.Email) => nameof(Issuer_Email_),
            _ => "",
        };
        /// <summary>
        /// Same mapping for the recipient side; because nameof gives only the bare member name,
        /// "State" and "PostalCode" from either interface land on the responsible individual's
        /// fields here.
        /// </summary>
        private string RecipientToField(string recipientFieldName) => recipientFieldName switch
        {
            nameof(IFireFormRecipient.TinNumber) => nameof(SSN_TIN_),
            nameof(IFireFormRecipient.FirstName) => nameof(First_name_),
            nameof(IFireFormRecipient.MiddleName) => nameof(Middle_name_),
            nameof(IFireFormRecipient.LastName) => nameof(Last_name_),
            nameof(IFireFormRecipient.StreetAddress1) => nameof(Responsible_Address_),
            nameof(IFireFormRecipient.StreetAddress2) => nameof(Responsible_Address_2_),
            nameof(IFireFormRecipient.City) => nameof(Responsible_City_town_),
            nameof(IFireFormRecipient.State) => nameof(Responsible_State_province_),
            nameof(IFireFormRecipient.Country) => nameof(Responsible_Country_code_),
            nameof(IFireFormRecipient.PostalCode) => nameof(Responsible_Zipcode_),
            nameof(IFireFormRecipient.PhoneNumber) => nameof(Responsible_Phone_),
            nameof(IFireFormRecipient.Email) => nameof(Responsible_Email_),
            _ => "",
        };
        /// <summary>
        /// Runs every check and returns the form Id, whether any check failed, and a message that
        /// lists failures per field, payer and recipient flags, and all distinct messages under
        /// "form".
        /// </summary>
        public ValidationResult Validate()
        {
            // Clearing first keeps checks from an earlier call out of this result, since every
            // check, passed or failed, is appended to _formErrors.
            _formErrors.Clear();
            // These name lists let the loop below decide whether a failed field belongs to the
            // issuer or to the responsible individual.
            _payerFields.Add(nameof(Issuer_EIN_));
            _payerFields.Add(nameof(Issuer_Name_));
            _payerFields.Add(nameof(Issuer_Address_));
            _payerFields.Add(nameof(Issuer_Address2_));
            _payerFields.Add(nameof(Issuer_City_town_));
            _payerFields.Add(nameof(Issuer_State_province_));
            _payerFields.Add(nameof(Issuer_Country_code_));
            _payerFields.Add(nameof(Issuer_Zipcode_));
            _payerFields.Add(nameof(Issuer_Telephone_));
            _payerFields.Add(nameof(Issuer_Email_));
            _recipientFields.Add(nameof(SSN_TIN_));
            _recipientFields.Add(nameof(First_name_));
            _recipientFields.Add(nameof(Middle_name_));
            _recipientFields.Add(nameof(Last_name_));
            _recipientFields.Add(nameof(Responsible_Address_));
            _recipientFields.Add(nameof(Responsible_Address_2_));
            _recipientFields.Add(nameof(Responsible_City_town_));
            _recipientFields.Add(nameof(Responsible_State_province_));
            _recipientFields.Add(nameof(Responsible_Country_code_));
            _recipientFields.Add(nameof(Responsible_Zipcode_));
            _recipientFields.Add(nameof(Responsible_Phone_));
            _recipientFields.Add(nameof(Responsible_Email_));
            // Each of the three steps only appends to _formErrors; the summary below must run
            // after all of them.
            PayerValidation(this);
            RecipientValidation(this);
            FormValidation();

            bool valid_form = true;
            bool payer_valid = true;
            bool recipient_valid = true;
            List<string> results = [];
            HashSet<string> hsFormErrors = [];
            // Only failed checks are kept; GroupBy keeps the order in which each field first
            // failed, so the message lists fields in check order.
            var fieldErrorGroups = _formErrors.Where(q => !q.IsValid)
                                        .GroupBy(q => q.Field, (key, g) => new { field = key, validators = g.ToList() });
            string validator_error, field_errors;
            List<string> field_error_validators;
            foreach (var fieldError in fieldErrorGroups)
            {
                valid_form = false;
                field_error_validators = [];
                // Messages are deduplicated per field for that field's entry, and across the whole
                // form in hsFormErrors for the "form" entry.
                foreach (var error in fieldError.validators.Distinct())
                {
                    if (!field_error_validators.Contains(error.Message))
                    {
                        field_error_validators.Add(error.Message);
                    }
                    hsFormErrors.Add(error.Message);
                }

                field_errors = string.Join("|", field_error_validators);
                // A field outside both lists, such as a covered-row field, fails the form without
                // changing either flag.
                if (_payerFields.Contains(fieldError.field))
                {
                    payer_valid = false;
                }
                if (_recipientFields.Contains(fieldError.field))
                {
                    recipient_valid = false;
                }
                // Messages are joined with "|", for example "Covered_SSN_TIN3_":"Covered
                // individual 3 SSN/TIN must be 9 digits".
                results.Add($"\"{fieldError.field}\":\"{field_errors}\"");
            }
            if (!payer_valid)
            {
                results.Add("\"isPayerValid\":\"false\"");
            }
            if (!recipient_valid)
            {
                results.Add("\"isRecipientValid\":\"false\"");
            }
            // With no failures the string is empty and the "form" entry is left out, so a valid
            // form yields the message "{  }".
            validator_error = string.Join("|", hsFormErrors);
            if (validator_error.Length > 0)
            {
                results.Add($"\"form\":\"{validator_error}\"");
            }
            // A form whose only fault is a blank EIN gives { "Issuer_EIN_":"Issuer EIN is
            // required", "isPayerValid":"false", "form":"Issuer EIN is required" }.
            string message = "{ " + string.Join(", ", results) + " }";
            return new ValidationResult(Id, valid_form, message);
        }

        #region Validation
        /// <summary>
        /// EIN accepts 123456789 or 12-3456789; SSN allows each of its two hyphens on its own, so
        /// 123-456789 also passes; ZIP accepts 12345, 12345-6789 or 123456789.
        /// </summary>
        private static readonly Regex EinPattern = new Regex(@"^\d{2}-?\d{7}$");
        private static readonly Regex SsnPattern = new Regex(@"^\d{3}-?\d{2}-?\d{4}$");
        private static readonly Regex ZipPattern = new Regex(@"^\d{5}(-?\d{4})?$");
        /// <summary>
        /// Three-letter prefixes of the month flag properties; with a row number and "_" appended
        /// they give names such as Jan17_.
        /// </summary>
        private static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>
        /// Adds one check on one field, passed or failed.
        /// </summary>
        private void Check(string field, bool isValid, string message)
        {
            _formErrors.Add(new FieldValidation(field, isValid, message));
        }

        /// <summary>
        /// Records a failed check when the value is null, empty or only whitespace, with the
        /// message "&lt;label&gt; is required".
        /// </summary>
        private void Required(string field, string value, string label)
        {
            Check(field, HasText(value), $"{label} is required");
        }

        private static bool HasText(string value) => !string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// State and ZIP code are checked only for a US address, which is one with no country or
        /// the country US.
        /// </summary>
        private void AddressValidation(Func<string, string> toField, string label, string state, string postalCode, string country)
        {
            // A country such as "CA" ends the method before any state or ZIP check; "us" and " US
            // " count as US because of Trim and the ignore-case compare.
            if (HasText(country) && !country.Trim().Equals("US", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // Payer member names are used for both sides; this works because RecipientToField
            // matches the same bare names "State" and "PostalCode".
            Required(toField(nameof(IFireFormPayer.State)), state, $"{label} state");
            // A null postal code is tested as "" and so fails; a blank ZIP gets this message, not
            // a "required" one.
            Check(toField(nameof(IFireFormPayer.PostalCode)), ZipPattern.IsMatch(postalCode ?? ""), $"{label} ZIP code must be 5 or 9 digits");
        }

        /// <summary>
        /// Part III: the issuer.
        /// </summary>
        private void PayerValidation(IFireFormPayer payer)
        {
            Required(PayerToField(nameof(IFireFormPayer.Name)), payer.Name, "Issuer name");
            Required(PayerToField(nameof(IFireFormPayer.StreetAddress)), payer.StreetAddress, "Issuer address");
            Required(PayerToField(nameof(IFireFormPayer.City)), payer.City, "Issuer city");
            Required(PayerToField(nameof(IFireFormPayer.PhoneNumber)), payer.PhoneNumber, "Issuer telephone");
            // A blank EIN fails only the required check; the format check below runs only when
            // there is text, so one problem gives one message.
            Required(PayerToField(nameof(IFireFormPayer.TinNumber)), payer.TinNumber, "Issuer EIN");
            if (HasText(payer.TinNumber))
            {
                Check(PayerToField(nameof(IFireFormPayer.TinNumber)), EinPattern.IsMatch(payer.TinNumber), "Issuer EIN must be 9 digits");
            }
            AddressValidation(PayerToField, "Issuer", payer.State, payer.PostalCode, payer.Country);
        }

        /// <summary>
        /// Part I: the responsible individual.
        /// </summary>
        private void RecipientValidation(IFireFormRecipient recipient)
        {
            Required(RecipientToField(nameof(IFireFormRecipient.FirstName)), recipient.FirstName, "Responsible individual first name");
            Required(RecipientToField(nameof(IFireFormRecipient.LastName)), recipient.LastName, "Responsible individual last name");
            Required(RecipientToField(nameof(IFireFormRecipient.StreetAddress1)), recipient.StreetAddress1, "Responsible individual address");
            Required(RecipientToField(nameof(IFireFormRecipient.City)), recipient.City, "Responsible individual city");
            // The responsible individual's SSN/TIN is optional here; it is checked for format only
            // when present.
            if (HasText(recipient.TinNumber))
            {
                Check(RecipientToField(nameof(IFireFormRecipient.TinNumber)), SsnPattern.IsMatch(recipient.TinNumber), "Responsible individual SSN/TIN must be 9 digits");
            }
            AddressValidation(RecipientToField, "Responsible individual", recipient.State, recipient.PostalCode, recipient.Country);
        }

        /// <summary>
        /// Part IV: every covered row that has any value set.
        /// </summary>
        private void FormValidation()
        {
            // Rows 1 to 18 are scanned; each row's values are read through reflection rather than
            // by a separate block of code per row.
            for (var row = 1; row <= 18; row++)
            {
                // A local function that captures row, so Value("Covered_LastName") in row 5 reads
                // Covered_LastName5_.
                object Value(string name) => typeof(Form1095B).GetProperty($"{name}{row}_").GetValue(this);
                var first = (string)Value("Covered_FirstName");
                var middle = (string)Value("Covered_MiddleInitial");
                var last = (string)Value("Covered_LastName");
                var tin = (string)Value("Covered_SSN_TIN");
                var dob = (DateTime?)Value("Covered_DOB");
                // Holds 13 flags: the twelve months in order, then the all-12-months box.
                var months = Months.Append("Covered_all_12_months").Select(m => (bool?)Value(m)).ToList();
                // A row counts as empty only if every text is blank, the date is null and all 13
                // flags are null; one flag set to false is enough to have the row checked.
                if (!HasText(first) && !HasText(middle) && !HasText(last) && !HasText(tin) && dob == null && months.All(m => m == null))
                {
                    continue;
                }
                var label = $"Covered individual {row}";
                Required($"Covered_FirstName{row}_", first, $"{label} first name");
                Required($"Covered_LastName{row}_", last, $"{label} last name");
                // With a TIN, only its format is checked; without one, a date of birth must be
                // present instead, so a row with neither fails under the SSN/TIN field.
                if (HasText(tin))
                {
                    Check($"Covered_SSN_TIN{row}_", SsnPattern.IsMatch(tin), $"{label} SSN/TIN must be 9 digits");
                }
                else
                {
                    Check($"Covered_SSN_TIN{row}_", dob != null, $"{label} SSN/TIN or date of birth is required");
                }
                // A flag that is false does not count; a row needs at least one month or the
                // all-12-months box set to true.
                Check($"Covered_all_12_months{row}_", months.Any(m => m == true), $"{label} needs all 12 months or a month checked");
            }
        }
        #endregion
    }
}
