/*
 * Holds the data of one 2023 Form 1095-B as flat properties: the responsible individual, the
 * issuer, and covered-individual rows, each with names, a tax ID, a date of birth, an all-year
 * flag and month flags. The name and tax ID properties of the covered rows go through private
 * backing fields, so each value is cut to 40 or 11 characters when it is set and again when it is
 * read. The data operations match each column of the 1095-B table type to a property of the same
 * name by reflection, so these names and types decide what is saved and loaded. On save, tax IDs
 * pass through the capped getters before they are encrypted; on load, they are decrypted before
 * they pass through the capped setters.
 */
using System.Collections.Generic;
using FireFormCode;
using FireFormInterfaces;

namespace FireFormData.Forms2023
{
    public partial class Form1095B : FireFormInterfaces.Forms2023.I_1095_B, FireFormInterfaces.IId, FireFormInterfaces.IFormValidation, FireFormInterfaces.IFireFormPayer, FireFormInterfaces.IFireFormRecipient
    {

        #region Fields
        /// <summary>
        /// Backing fields of the capped covered-individual properties, rows 1 to 18.
        /// </summary>
        private string _Covered_FirstName1_;
        private string _Covered_MiddleInitial1_;
        private string _Covered_LastName1_;
        private string _Covered_SSN_TIN1_;
        private string _Covered_FirstName2_;
        private string _Covered_MiddleInitial2_;
        private string _Covered_LastName2_;
        private string _Covered_SSN_TIN2_;
        private string _Covered_FirstName3_;
        private string _Covered_MiddleInitial3_;
        private string _Covered_LastName3_;
        private string _Covered_SSN_TIN3_;
        private string _Covered_FirstName4_;
        private string _Covered_MiddleInitial4_;
        private string _Covered_LastName4_;
        private string _Covered_SSN_TIN4_;
        private string _Covered_FirstName5_;
        private string _Covered_MiddleInitial5_;
        private string _Covered_LastName5_;
        private string _Covered_SSN_TIN5_;
        private string _Covered_FirstName6_;
        private string _Covered_MiddleInitial6_;
        private string _Covered_LastName6_;
        private string _Covered_SSN_TIN6_;
        private string _Covered_FirstName7_;
        private string _Covered_MiddleInitial7_;
        private string _Covered_LastName7_;
        private string _Covered_SSN_TIN7_;
        private string _Covered_FirstName8_;
        private string _Covered_MiddleInitial8_;
        private string _Covered_LastName8_;
        private string _Covered_SSN_TIN8_;
        private string _Covered_FirstName9_;
        private string _Covered_MiddleInitial9_;
        private string _Covered_LastName9_;
        private string _Covered_SSN_TIN9_;
        private string _Covered_FirstName10_;
        private string _Covered_MiddleInitial10_;
        private string _Covered_LastName10_;
        private string _Covered_SSN_TIN10_;
        private string _Covered_FirstName11_;
        private string _Covered_MiddleInitial11_;
        private string _Covered_LastName11_;
        private string _Covered_SSN_TIN11_;
        private string _Covered_FirstName12_;
        private string _Covered_MiddleInitial12_;
        private string _Covered_LastName12_;
        private string _Covered_SSN_TIN12_;
        private string _Covered_FirstName13_;
        private string _Covered_MiddleInitial13_;
        private string _Covered_LastName13_;
        private string _Covered_SSN_TIN13_;
        private string _Covered_FirstName14_;
        private string _Covered_MiddleInitial14_;
        private string _Covered_LastName14_;
        private string _Covered_SSN_TIN14_;
        private string _Covered_FirstName15_;
        private string _Covered_MiddleInitial15_;
        private string _Covered_LastName15_;
        private string _Covered_SSN_TIN15_;
        private string _Covered_FirstName16_;
        private string _Covered_MiddleInitial16_;
        private string _Covered_LastName16_;
        private string _Covered_SSN_TIN16_;
        private string _Covered_FirstName17_;
        private string _Covered_MiddleInitial17_;
        private string _Covered_LastName17_;
        private string _Covered_SSN_TIN17_;
        private string _Covered_FirstName18_;
        private string _Covered_MiddleInitial18_;
        private string _Covered_LastName18_;
        private string _Covered_SSN_TIN18_;

        /// <summary>
        /// Every check of the last Validate call, passed or failed.
        /// </summary>
        private readonly List<FieldValidation> _formErrors = new List<FieldValidation>();

        /// <summary>
        /// Readonly and created with the form, so the set is never replaced, only changed in place.
        /// </summary>
        private readonly HashSet<string> _payerFields = new HashSet<string>();

        private readonly HashSet<string> _recipientFields = new HashSet<string>();
        #endregion

        #region Properties
        /// <summary>
        /// The select and update statements match stored rows to parameter rows by this value, and
        /// the update never writes it, so it must be set before a form is updated or reloaded.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Part I: the responsible individual.
        /// </summary>
        public string First_name_ { get; set; }

        /// <summary>
        /// Like every public property here, its name must equal a column of the table type, since
        /// the data operations look properties up by column name; renaming one breaks saving and
        /// loading of that column.
        /// </summary>
        public string Middle_name_ { get; set; }

        public string Last_name_ { get; set; }

        public string Suffix_ { get; set; }

        /// <summary>
        /// Its name contains "SSN_TIN", so it is encrypted on save and decrypted on load whenever
        /// encryption methods are set.
        /// </summary>
        public string SSN_TIN_ { get; set; }

        public string Responsible_Address_ { get; set; }

        public string Responsible_Address_2_ { get; set; }

        public string Responsible_City_town_ { get; set; }

        public string Responsible_State_province_ { get; set; }

        public string Responsible_Country_code_ { get; set; }

        public string Responsible_Zipcode_ { get; set; }

        public string Responsible_Phone_ { get; set; }

        public string Responsible_Email_ { get; set; }

        /// <summary>
        /// Part III: the issuer or other coverage provider.
        /// </summary>
        public string Issuer_Name_ { get; set; }

        /// <summary>
        /// Unlike the SSN_TIN properties, this name does not contain "SSN_TIN", so the EIN is
        /// stored as plain text even when encryption methods are set.
        /// </summary>
        public string Issuer_EIN_ { get; set; }

        public string Issuer_Address_ { get; set; }

        public string Issuer_Address2_ { get; set; }

        public string Issuer_City_town_ { get; set; }

        public string Issuer_State_province_ { get; set; }

        public string Issuer_Country_code_ { get; set; }

        public string Issuer_Zipcode_ { get; set; }

        public string Issuer_Telephone_ { get; set; }

        public string Issuer_Email_ { get; set; }

        /// <summary>
        /// Part IV, covered individuals. Rows 1 to 4 and the start of row 5 have the same layout as
        /// rows 6 to 18: names capped at 40 characters, a tax ID capped at 11, a nullable date of
        /// birth, an all-year flag and twelve nullable month flags.
        /// </summary>
        public string Covered_FirstName1_
        { 
            // For a value that came in through the setter, this Truncate finds nothing to cut and
            // returns it unchanged; null stays null because of the ?. operator.
            get { return _Covered_FirstName1_?.Truncate(40); }
            // A 45-character first name is stored as its first 40 characters; strings of 40 or
            // fewer are kept whole.
            set { _Covered_FirstName1_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial1_
        { 
            get { return _Covered_MiddleInitial1_?.Truncate(40); }
            set { _Covered_MiddleInitial1_ = value?.Truncate(40); }
        }

        public string Covered_LastName1_
        { 
            get { return _Covered_LastName1_?.Truncate(40); }
            set { _Covered_LastName1_ = value?.Truncate(40); }
        }

        /// <summary>
        /// The 11-character cap fits a tax ID written with dashes, such as 123-45-6789; a
        /// 12-character input keeps only its first 11.
        /// </summary>
        public string Covered_SSN_TIN1_
        { 
            get { return _Covered_SSN_TIN1_?.Truncate(11); }
            // On load, the decrypted text is set through this setter, so a decrypted value longer
            // than 11 characters is cut here.
            set { _Covered_SSN_TIN1_ = value?.Truncate(11); }
        }

        /// <summary>
        /// The table column is built from the underlying DateTime type; a null date is saved as
        /// DBNull and loaded back as null.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB1_ { get; set; }

        /// <summary>
        /// Null, false and true are three distinct stored states; null is saved as DBNull, not as
        /// false.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months1_ { get; set; }

        /// <summary>
        /// The month flags carry no "Covered_" prefix, but their names must still match the table
        /// type's columns exactly, such as Jan1_ for January of row 1.
        /// </summary>
        public System.Nullable<bool> Jan1_ { get; set; }

        public System.Nullable<bool> Feb1_ { get; set; }

        public System.Nullable<bool> Mar1_ { get; set; }

        public System.Nullable<bool> Apr1_ { get; set; }

        public System.Nullable<bool> May1_ { get; set; }

        public System.Nullable<bool> Jun1_ { get; set; }

        public System.Nullable<bool> Jul1_ { get; set; }

        public System.Nullable<bool> Aug1_ { get; set; }

        public System.Nullable<bool> Sep1_ { get; set; }

        public System.Nullable<bool> Oct1_ { get; set; }

        public System.Nullable<bool> Nov1_ { get; set; }

        public System.Nullable<bool> Dec1_ { get; set; }

        /// <summary>
        /// Each row has its own backing fields and its own caps, so a change to the cap of one row
        /// does not reach the others; every row must be edited alike.
        /// </summary>
        public string Covered_FirstName2_
        { 
            get { return _Covered_FirstName2_?.Truncate(40); }
            set { _Covered_FirstName2_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial2_
        { 
            get { return _Covered_MiddleInitial2_?.Truncate(40); }
            set { _Covered_MiddleInitial2_ = value?.Truncate(40); }
        }

        public string Covered_LastName2_
        { 
            get { return _Covered_LastName2_?.Truncate(40); }
            set { _Covered_LastName2_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Row 2's tax ID matches "SSN_TIN" by name just as row 1's does, so it is encrypted and
        /// decrypted the same way.
        /// </summary>
        public string Covered_SSN_TIN2_
        { 
            get { return _Covered_SSN_TIN2_?.Truncate(11); }
            set { _Covered_SSN_TIN2_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB2_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months2_ { get; set; }

        public System.Nullable<bool> Jan2_ { get; set; }

        public System.Nullable<bool> Feb2_ { get; set; }

        public System.Nullable<bool> Mar2_ { get; set; }

        public System.Nullable<bool> Apr2_ { get; set; }

        public System.Nullable<bool> May2_ { get; set; }

        public System.Nullable<bool> Jun2_ { get; set; }

        public System.Nullable<bool> Jul2_ { get; set; }

        public System.Nullable<bool> Aug2_ { get; set; }

        public System.Nullable<bool> Sep2_ { get; set; }

        public System.Nullable<bool> Oct2_ { get; set; }

        public System.Nullable<bool> Nov2_ { get; set; }

        public System.Nullable<bool> Dec2_ { get; set; }

        public string Covered_FirstName3_
        { 
            get { return _Covered_FirstName3_?.Truncate(40); }
            set { _Covered_FirstName3_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial3_
        { 
            get { return _Covered_MiddleInitial3_?.Truncate(40); }
            set { _Covered_MiddleInitial3_ = value?.Truncate(40); }
        }

        public string Covered_LastName3_
        { 
            get { return _Covered_LastName3_?.Truncate(40); }
            set { _Covered_LastName3_ = value?.Truncate(40); }
        }

        public string Covered_SSN_TIN3_
        { 
            get { return _Covered_SSN_TIN3_?.Truncate(11); }
            set { _Covered_SSN_TIN3_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB3_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months3_ { get; set; }

        public System.Nullable<bool> Jan3_ { get; set; }

        public System.Nullable<bool> Feb3_ { get; set; }

        public System.Nullable<bool> Mar3_ { get; set; }

        public System.Nullable<bool> Apr3_ { get; set; }

        public System.Nullable<bool> May3_ { get; set; }

        public System.Nullable<bool> Jun3_ { get; set; }

        public System.Nullable<bool> Jul3_ { get; set; }

        public System.Nullable<bool> Aug3_ { get; set; }

        public System.Nullable<bool> Sep3_ { get; set; }

        public System.Nullable<bool> Oct3_ { get; set; }

        public System.Nullable<bool> Nov3_ { get; set; }

        public System.Nullable<bool> Dec3_ { get; set; }

        /// <summary>
        /// Row 4 keeps the same pattern: names cut to 40 characters, and the tax ID cut to 11.
        /// </summary>
        public string Covered_FirstName4_
        { 
            get { return _Covered_FirstName4_?.Truncate(40); }
            set { _Covered_FirstName4_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial4_
        { 
            get { return _Covered_MiddleInitial4_?.Truncate(40); }
            set { _Covered_MiddleInitial4_ = value?.Truncate(40); }
        }

        public string Covered_LastName4_
        { 
            get { return _Covered_LastName4_?.Truncate(40); }
            set { _Covered_LastName4_ = value?.Truncate(40); }
        }

        public string Covered_SSN_TIN4_
        { 
            get { return _Covered_SSN_TIN4_?.Truncate(11); }
            set { _Covered_SSN_TIN4_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB4_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months4_ { get; set; }

        public System.Nullable<bool> Jan4_ { get; set; }

        public System.Nullable<bool> Feb4_ { get; set; }

        public System.Nullable<bool> Mar4_ { get; set; }

        public System.Nullable<bool> Apr4_ { get; set; }

        public System.Nullable<bool> May4_ { get; set; }

        public System.Nullable<bool> Jun4_ { get; set; }

        public System.Nullable<bool> Jul4_ { get; set; }

        public System.Nullable<bool> Aug4_ { get; set; }

        public System.Nullable<bool> Sep4_ { get; set; }

        public System.Nullable<bool> Oct4_ { get; set; }

        public System.Nullable<bool> Nov4_ { get; set; }

        public System.Nullable<bool> Dec4_ { get; set; }

        /// <summary>
        /// Row 5 repeats the layout of rows 1 to 4, with its own backing fields declared above.
        /// </summary>
        public string Covered_FirstName5_
        { 
            get { return _Covered_FirstName5_?.Truncate(40); }
            set { _Covered_FirstName5_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial5_
        { 
            get { return _Covered_MiddleInitial5_?.Truncate(40); }
            set { _Covered_MiddleInitial5_ = value?.Truncate(40); }
        }

        public string Covered_LastName5_
        { 
            get { return _Covered_LastName5_?.Truncate(40); }
            set { _Covered_LastName5_ = value?.Truncate(40); }
        }

        public string Covered_SSN_TIN5_
        { 
            get { return _Covered_SSN_TIN5_?.Truncate(11); }
            set { _Covered_SSN_TIN5_ = value?.Truncate(11); }
        }

        /// <summary>
        /// Like the other dates of birth, it is nullable, so a missing date is saved as DBNull.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB5_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months5_ { get; set; }

        /// <summary>
        /// The month flags of row 5 follow the same naming rule as those of row 1: month
        /// abbreviation, then the row number, then an underscore.
        /// </summary>
        public System.Nullable<bool> Jan5_ { get; set; }

        public System.Nullable<bool> Feb5_ { get; set; }

        public System.Nullable<bool> Mar5_ { get; set; }

        public System.Nullable<bool> Apr5_ { get; set; }
        #endregion
    }
}
