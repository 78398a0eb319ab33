/*
 * Holds the data for a set of numbered covered-person entries: each entry has name parts, an
 * identifier, a birth date, an all-year flag and twelve monthly flags, and all of them share one
 * numeric suffix such as 6 or 17. The string properties keep their text in underscore-prefixed
 * backing fields of this partial class and apply a length limit through the Truncate extension
 * both when a value is stored and when it is read. The flag and date properties are plain
 * auto-properties with nullable types, so "not set" is separate from false or from a real date.
 * The class implements several form-related interfaces, and these properties are its data surface.
 */
using System;
using FireFormCode;
using FireFormInterfaces;
using FireFormInterfaces.Forms2023;

namespace FireFormData.Forms2023
{
    public partial class Form1095B : FireFormInterfaces.Forms2023.I_1095_B, FireFormInterfaces.IId, FireFormInterfaces.IFormValidation, FireFormInterfaces.IFireFormPayer, FireFormInterfaces.IFireFormRecipient
    {

        #region Properties
        /// <summary>
        /// Each month flag is a nullable bool with three states: true, false and null. Null means
        /// the value was never set, and code reading these flags has to handle that case itself. No
        /// accessor here turns null into false.
        /// </summary>
        public System.Nullable<bool> May5_ { get; set; }

        public System.Nullable<bool> Jun5_ { get; set; }

        public System.Nullable<bool> Jul5_ { get; set; }

        public System.Nullable<bool> Aug5_ { get; set; }

        public System.Nullable<bool> Sep5_ { get; set; }

        public System.Nullable<bool> Oct5_ { get; set; }

        public System.Nullable<bool> Nov5_ { get; set; }

        public System.Nullable<bool> Dec5_ { get; set; }

        /// <summary>
        /// Each string field in an entry follows the same pattern. The ?. operator lets a null
        /// value pass through as null without calling Truncate, so clearing a field by assigning
        /// null is kept and never becomes an empty string. Any non-null text is passed through
        /// Truncate with the limit written in both accessors.
        /// </summary>
        public string Covered_FirstName6_
        { 
            // The limit is applied again on read. If other code in this partial class writes the
            // backing field directly and skips the setter, the getter still returns text run
            // through the same limit.
            get { return _Covered_FirstName6_?.Truncate(40); }
            // Applying the limit on write means the backing field never holds text past the limit
            // once it has been set through this property. Keep this number the same as the
            // getter's, or the value read back will differ from the value stored.
            set { _Covered_FirstName6_ = value?.Truncate(40); }
        }

        /// <summary>
        /// The middle-initial field uses the same limit of 40 as the first and last names, not a
        /// smaller one. Only the Truncate call here limits its length; nothing checks it for a
        /// single letter.
        /// </summary>
        public string Covered_MiddleInitial6_
        { 
            get { return _Covered_MiddleInitial6_?.Truncate(40); }
            set { _Covered_MiddleInitial6_ = value?.Truncate(40); }
        }

        public string Covered_LastName6_
        { 
            get { return _Covered_LastName6_?.Truncate(40); }
            set { _Covered_LastName6_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Identifier fields use a limit of 11, not 40. For example, a nine-digit number written
        /// with two dashes is 9 + 2 = 11 characters, exactly the limit, so it fits unchanged. Any
        /// characters past the eleventh lie beyond the limit handed to Truncate.
        /// </summary>
        public string Covered_SSN_TIN6_
        { 
            get { return _Covered_SSN_TIN6_?.Truncate(11); }
            set { _Covered_SSN_TIN6_ = value?.Truncate(11); }
        }

        /// <summary>
        /// The birth date is a nullable DateTime, and null means no date was given. The
        /// auto-property accepts any DateTime with no range or format check, so any checking of the
        /// date has to happen outside this accessor.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB6_ { get; set; }

        /// <summary>
        /// The all-12-months flag is stored on its own. Nothing in these accessors sets the monthly
        /// flags from it or derives it from them, so the two can disagree unless other code keeps
        /// them in step.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months6_ { get; set; }

        /// <summary>
        /// The twelve flags of an entry run from Jan through Dec and carry the same numeric suffix
        /// as the entry's name fields. That suffix is the only link between a flag and its person.
        /// </summary>
        public System.Nullable<bool> Jan6_ { get; set; }

        public System.Nullable<bool> Feb6_ { get; set; }

        public System.Nullable<bool> Mar6_ { get; set; }

        public System.Nullable<bool> Apr6_ { get; set; }

        public System.Nullable<bool> May6_ { get; set; }

        public System.Nullable<bool> Jun6_ { get; set; }

        public System.Nullable<bool> Jul6_ { get; set; }

        public System.Nullable<bool> Aug6_ { get; set; }

        public System.Nullable<bool> Sep6_ { get; set; }

        public System.Nullable<bool> Oct6_ { get; set; }

        public System.Nullable<bool> Nov6_ { get; set; }

        public System.Nullable<bool> Dec6_ { get; set; }

        /// <summary>
        /// Entry 7 repeats entry 6's layout field for field, with the suffix changed. When you
        /// change a limit or a type, change it the same way in every numbered entry so that all
        /// entries behave alike.
        /// </summary>
        public string Covered_FirstName7_
        { 
            get { return _Covered_FirstName7_?.Truncate(40); }
            set { _Covered_FirstName7_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Same null pass-through and limit of 40 as the other middle-initial fields.
        /// </summary>
        public string Covered_MiddleInitial7_
        { 
            get { return _Covered_MiddleInitial7_?.Truncate(40); }
            set { _Covered_MiddleInitial7_ = value?.Truncate(40); }
        }

        public string Covered_LastName7_
        { 
            get { return _Covered_LastName7_?.Truncate(40); }
            set { _Covered_LastName7_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Same limit of 11 as every other identifier field. Both the getter and the setter must be
        /// edited together if it ever changes.
        /// </summary>
        public string Covered_SSN_TIN7_
        { 
            get { return _Covered_SSN_TIN7_?.Truncate(11); }
            set { _Covered_SSN_TIN7_ = value?.Truncate(11); }
        }

        /// <summary>
        /// Nullable date, with no validation in the accessor, the same as every other entry's birth
        /// date.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB7_ { get; set; }

        /// <summary>
        /// Stored apart from this entry's month flags and can contradict them.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months7_ { get; set; }

        public System.Nullable<bool> Jan7_ { get; set; }

        public System.Nullable<bool> Feb7_ { get; set; }

        public System.Nullable<bool> Mar7_ { get; set; }

        public System.Nullable<bool> Apr7_ { get; set; }

        public System.Nullable<bool> May7_ { get; set; }

        public System.Nullable<bool> Jun7_ { get; set; }

        public System.Nullable<bool> Jul7_ { get; set; }

        public System.Nullable<bool> Aug7_ { get; set; }

        public System.Nullable<bool> Sep7_ { get; set; }

        public System.Nullable<bool> Oct7_ { get; set; }

        public System.Nullable<bool> Nov7_ { get; set; }

        public System.Nullable<bool> Dec7_ { get; set; }

        /// <summary>
        /// Entry 8's name fields follow the shared pattern: null stays null, and any other text
        /// goes through Truncate with 40 both when written and when read.
        /// </summary>
        public string Covered_FirstName8_
        { 
            get { return _Covered_FirstName8_?.Truncate(40); }
            set { _Covered_FirstName8_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial8_
        { 
            get { return _Covered_MiddleInitial8_?.Truncate(40); }
            set { _Covered_MiddleInitial8_ = value?.Truncate(40); }
        }

        public string Covered_LastName8_
        { 
            get { return _Covered_LastName8_?.Truncate(40); }
            set { _Covered_LastName8_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, matching the other identifier fields.
        /// </summary>
        public string Covered_SSN_TIN8_
        { 
            get { return _Covered_SSN_TIN8_?.Truncate(11); }
            set { _Covered_SSN_TIN8_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB8_ { get; set; }

        /// <summary>
        /// Stored apart from the Jan8_ to Dec8_ flags, and not derived from them.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months8_ { get; set; }

        public System.Nullable<bool> Jan8_ { get; set; }

        public System.Nullable<bool> Feb8_ { get; set; }

        public System.Nullable<bool> Mar8_ { get; set; }

        public System.Nullable<bool> Apr8_ { get; set; }

        public System.Nullable<bool> May8_ { get; set; }

        public System.Nullable<bool> Jun8_ { get; set; }

        public System.Nullable<bool> Jul8_ { get; set; }

        public System.Nullable<bool> Aug8_ { get; set; }

        public System.Nullable<bool> Sep8_ { get; set; }

        public System.Nullable<bool> Oct8_ { get; set; }

        public System.Nullable<bool> Nov8_ { get; set; }

        public System.Nullable<bool> Dec8_ { get; set; }

        /// <summary>
        /// Entry 9 uses the same accessor pattern and limits as the entries before it.
        /// </summary>
        public string Covered_FirstName9_
        { 
            get { return _Covered_FirstName9_?.Truncate(40); }
            set { _Covered_FirstName9_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial9_
        { 
            get { return _Covered_MiddleInitial9_?.Truncate(40); }
            set { _Covered_MiddleInitial9_ = value?.Truncate(40); }
        }

        public string Covered_LastName9_
        { 
            get { return _Covered_LastName9_?.Truncate(40); }
            set { _Covered_LastName9_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11. The getter repeats it, so text placed in the backing field by any route is
        /// read back within it.
        /// </summary>
        public string Covered_SSN_TIN9_
        { 
            get { return _Covered_SSN_TIN9_?.Truncate(11); }
            set { _Covered_SSN_TIN9_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB9_ { get; set; }

        /// <summary>
        /// Has three states like every flag here, so null is different from false.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months9_ { get; set; }

        public System.Nullable<bool> Jan9_ { get; set; }

        public System.Nullable<bool> Feb9_ { get; set; }

        public System.Nullable<bool> Mar9_ { get; set; }

        public System.Nullable<bool> Apr9_ { get; set; }

        public System.Nullable<bool> May9_ { get; set; }

        public System.Nullable<bool> Jun9_ { get; set; }

        public System.Nullable<bool> Jul9_ { get; set; }

        public System.Nullable<bool> Aug9_ { get; set; }

        public System.Nullable<bool> Sep9_ { get; set; }

        public System.Nullable<bool> Oct9_ { get; set; }

        public System.Nullable<bool> Nov9_ { get; set; }

        public System.Nullable<bool> Dec9_ { get; set; }

        /// <summary>
        /// Entry 10 starts another block with the same layout. Here too, null is kept and non-null
        /// text is limited to 40.
        /// </summary>
        public string Covered_FirstName10_
        { 
            get { return _Covered_FirstName10_?.Truncate(40); }
            set { _Covered_FirstName10_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial10_
        { 
            get { return _Covered_MiddleInitial10_?.Truncate(40); }
            set { _Covered_MiddleInitial10_ = value?.Truncate(40); }
        }

        public string Covered_LastName10_
        { 
            get { return _Covered_LastName10_?.Truncate(40); }
            set { _Covered_LastName10_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, written in both accessors.
        /// </summary>
        public string Covered_SSN_TIN10_
        { 
            get { return _Covered_SSN_TIN10_?.Truncate(11); }
            set { _Covered_SSN_TIN10_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB10_ { get; set; }

        /// <summary>
        /// Not linked to this entry's month flags by any code in these accessors.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months10_ { get; set; }

        public System.Nullable<bool> Jan10_ { get; set; }

        public System.Nullable<bool> Feb10_ { get; set; }

        public System.Nullable<bool> Mar10_ { get; set; }

        public System.Nullable<bool> Apr10_ { get; set; }

        public System.Nullable<bool> May10_ { get; set; }

        public System.Nullable<bool> Jun10_ { get; set; }

        public System.Nullable<bool> Jul10_ { get; set; }

        public System.Nullable<bool> Aug10_ { get; set; }

        public System.Nullable<bool> Sep10_ { get; set; }

        public System.Nullable<bool> Oct10_ { get; set; }

        public System.Nullable<bool> Nov10_ { get; set; }

        public System.Nullable<bool> Dec10_ { get; set; }

        /// <summary>
        /// Entry 11 repeats the shared pattern and its limit of 40.
        /// </summary>
        public string Covered_FirstName11_
        { 
            get { return _Covered_FirstName11_?.Truncate(40); }
            set { _Covered_FirstName11_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial11_
        { 
            get { return _Covered_MiddleInitial11_?.Truncate(40); }
            set { _Covered_MiddleInitial11_ = value?.Truncate(40); }
        }

        public string Covered_LastName11_
        { 
            get { return _Covered_LastName11_?.Truncate(40); }
            set { _Covered_LastName11_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, the same as every other entry.
        /// </summary>
        public string Covered_SSN_TIN11_
        { 
            get { return _Covered_SSN_TIN11_?.Truncate(11); }
            set { _Covered_SSN_TIN11_ = value?.Truncate(11); }
        }

        /// <summary>
        /// Nullable, and accepts any DateTime value with no check.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB11_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months11_ { get; set; }

        public System.Nullable<bool> Jan11_ { get; set; }

        public System.Nullable<bool> Feb11_ { get; set; }

        public System.Nullable<bool> Mar11_ { get; set; }

        public System.Nullable<bool> Apr11_ { get; set; }

        public System.Nullable<bool> May11_ { get; set; }

        public System.Nullable<bool> Jun11_ { get; set; }

        public System.Nullable<bool> Jul11_ { get; set; }

        public System.Nullable<bool> Aug11_ { get; set; }

        public System.Nullable<bool> Sep11_ { get; set; }

        public System.Nullable<bool> Oct11_ { get; set; }

        public System.Nullable<bool> Nov11_ { get; set; }

        public System.Nullable<bool> Dec11_ { get; set; }

        /// <summary>
        /// Entry 12 keeps the same fields and limits, which leaves its members in step with the
        /// other entries.
        /// </summary>
        public string Covered_FirstName12_
        { 
            get { return _Covered_FirstName12_?.Truncate(40); }
            set { _Covered_FirstName12_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial12_
        { 
            get { return _Covered_MiddleInitial12_?.Truncate(40); }
            set { _Covered_MiddleInitial12_ = value?.Truncate(40); }
        }

        public string Covered_LastName12_
        { 
            get { return _Covered_LastName12_?.Truncate(40); }
            set { _Covered_LastName12_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Identifier limit of 11, applied when the value is stored and again when it is read.
        /// </summary>
        public string Covered_SSN_TIN12_
        { 
            get { return _Covered_SSN_TIN12_?.Truncate(11); }
            set { _Covered_SSN_TIN12_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB12_ { get; set; }

        /// <summary>
        /// Its value is separate from the Jan12_ to Dec12_ flags.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months12_ { get; set; }

        public System.Nullable<bool> Jan12_ { get; set; }

        public System.Nullable<bool> Feb12_ { get; set; }

        public System.Nullable<bool> Mar12_ { get; set; }

        public System.Nullable<bool> Apr12_ { get; set; }

        public System.Nullable<bool> May12_ { get; set; }

        public System.Nullable<bool> Jun12_ { get; set; }

        public System.Nullable<bool> Jul12_ { get; set; }

        public System.Nullable<bool> Aug12_ { get; set; }

        public System.Nullable<bool> Sep12_ { get; set; }

        public System.Nullable<bool> Oct12_ { get; set; }

        public System.Nullable<bool> Nov12_ { get; set; }

        public System.Nullable<bool> Dec12_ { get; set; }

        /// <summary>
        /// Entry 13 uses the same accessor pattern. Null passes through unchanged.
        /// </summary>
        public string Covered_FirstName13_
        { 
            get { return _Covered_FirstName13_?.Truncate(40); }
            set { _Covered_FirstName13_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial13_
        { 
            get { return _Covered_MiddleInitial13_?.Truncate(40); }
            set { _Covered_MiddleInitial13_ = value?.Truncate(40); }
        }

        public string Covered_LastName13_
        { 
            get { return _Covered_LastName13_?.Truncate(40); }
            set { _Covered_LastName13_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, the same as the other identifier fields.
        /// </summary>
        public string Covered_SSN_TIN13_
        { 
            get { return _Covered_SSN_TIN13_?.Truncate(11); }
            set { _Covered_SSN_TIN13_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB13_ { get; set; }

        /// <summary>
        /// Has three states like every flag here, and is stored apart from the month flags.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months13_ { get; set; }

        public System.Nullable<bool> Jan13_ { get; set; }

        public System.Nullable<bool> Feb13_ { get; set; }

        public System.Nullable<bool> Mar13_ { get; set; }

        public System.Nullable<bool> Apr13_ { get; set; }

        public System.Nullable<bool> May13_ { get; set; }

        public System.Nullable<bool> Jun13_ { get; set; }

        public System.Nullable<bool> Jul13_ { get; set; }

        public System.Nullable<bool> Aug13_ { get; set; }

        public System.Nullable<bool> Sep13_ { get; set; }

        public System.Nullable<bool> Oct13_ { get; set; }

        public System.Nullable<bool> Nov13_ { get; set; }

        public System.Nullable<bool> Dec13_ { get; set; }

        /// <summary>
        /// Entry 14 repeats the shared layout and its limit of 40.
        /// </summary>
        public string Covered_FirstName14_
        { 
            get { return _Covered_FirstName14_?.Truncate(40); }
            set { _Covered_FirstName14_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial14_
        { 
            get { return _Covered_MiddleInitial14_?.Truncate(40); }
            set { _Covered_MiddleInitial14_ = value?.Truncate(40); }
        }

        public string Covered_LastName14_
        { 
            get { return _Covered_LastName14_?.Truncate(40); }
            set { _Covered_LastName14_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11. Keep it equal in the getter and the setter.
        /// </summary>
        public string Covered_SSN_TIN14_
        { 
            get { return _Covered_SSN_TIN14_?.Truncate(11); }
            set { _Covered_SSN_TIN14_ = value?.Truncate(11); }
        }

        /// <summary>
        /// Null means no date. No range check is made.
        /// </summary>
        public System.Nullable<System.DateTime> Covered_DOB14_ { get; set; }

        public System.Nullable<bool> Covered_all_12_months14_ { get; set; }

        public System.Nullable<bool> Jan14_ { get; set; }

        public System.Nullable<bool> Feb14_ { get; set; }

        public System.Nullable<bool> Mar14_ { get; set; }

        public System.Nullable<bool> Apr14_ { get; set; }

        public System.Nullable<bool> May14_ { get; set; }

        public System.Nullable<bool> Jun14_ { get; set; }

        public System.Nullable<bool> Jul14_ { get; set; }

        public System.Nullable<bool> Aug14_ { get; set; }

        public System.Nullable<bool> Sep14_ { get; set; }

        public System.Nullable<bool> Oct14_ { get; set; }

        public System.Nullable<bool> Nov14_ { get; set; }

        public System.Nullable<bool> Dec14_ { get; set; }

        /// <summary>
        /// Entry 15 repeats the same pattern of name fields, identifier, date and flags.
        /// </summary>
        public string Covered_FirstName15_
        { 
            get { return _Covered_FirstName15_?.Truncate(40); }
            set { _Covered_FirstName15_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial15_
        { 
            get { return _Covered_MiddleInitial15_?.Truncate(40); }
            set { _Covered_MiddleInitial15_ = value?.Truncate(40); }
        }

        public string Covered_LastName15_
        { 
            get { return _Covered_LastName15_?.Truncate(40); }
            set { _Covered_LastName15_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, matching every earlier entry.
        /// </summary>
        public string Covered_SSN_TIN15_
        { 
            get { return _Covered_SSN_TIN15_?.Truncate(11); }
            set { _Covered_SSN_TIN15_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB15_ { get; set; }

        /// <summary>
        /// Stored apart from the Jan15_ to Dec15_ flags.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months15_ { get; set; }

        public System.Nullable<bool> Jan15_ { get; set; }

        public System.Nullable<bool> Feb15_ { get; set; }

        public System.Nullable<bool> Mar15_ { get; set; }

        public System.Nullable<bool> Apr15_ { get; set; }

        public System.Nullable<bool> May15_ { get; set; }

        public System.Nullable<bool> Jun15_ { get; set; }

        public System.Nullable<bool> Jul15_ { get; set; }

        public System.Nullable<bool> Aug15_ { get; set; }

        public System.Nullable<bool> Sep15_ { get; set; }

        public System.Nullable<bool> Oct15_ { get; set; }

        public System.Nullable<bool> Nov15_ { get; set; }

        public System.Nullable<bool> Dec15_ { get; set; }

        /// <summary>
        /// Entry 16 uses the same accessors and limits as the other entries.
        /// </summary>
        public string Covered_FirstName16_
        { 
            get { return _Covered_FirstName16_?.Truncate(40); }
            set { _Covered_FirstName16_ = value?.Truncate(40); }
        }

        public string Covered_MiddleInitial16_
        { 
            get { return _Covered_MiddleInitial16_?.Truncate(40); }
            set { _Covered_MiddleInitial16_ = value?.Truncate(40); }
        }

        public string Covered_LastName16_
        { 
            get { return _Covered_LastName16_?.Truncate(40); }
            set { _Covered_LastName16_ = value?.Truncate(40); }
        }

        /// <summary>
        /// Limit of 11, applied both when written and when read.
        /// </summary>
        public string Covered_SSN_TIN16_
        { 
            get { return _Covered_SSN_TIN16_?.Truncate(11); }
            set { _Covered_SSN_TIN16_ = value?.Truncate(11); }
        }

        public System.Nullable<System.DateTime> Covered_DOB16_ { get; set; }

        /// <summary>
        /// Not tied to this entry's month flags by any code in these accessors.
        /// </summary>
        public System.Nullable<bool> Covered_all_12_months16_ { get; set; }

        public System.Nullable<bool> Jan16_ { get; set; }

        public System.Nullable<bool> Feb16_ { get; set; }

        public System.Nullable<bool> Mar16_ { get; set; }

        public System.Nullable<bool> Apr16_ { get; set; }

        public System.Nullable<bool> May16_ { get; set; }

        public System.Nullable<bool> Jun16_ { get; set; }

        public System.Nullable<bool> Jul16_ { get; set; }

        public System.Nullable<bool> Aug16_ { get; set; }

        public System.Nullable<bool> Sep16_ { get; set; }

        public System.Nullable<bool> Oct16_ { get; set; }

        public System.Nullable<bool> Nov16_ { get; set; }

        /// <summary>
        /// This is the last month flag for entry 16. Like the others it is nullable, so null means
        /// it was never set.
        /// </summary>
        public System.Nullable<bool> Dec16_ { get; set; }

        /// <summary>
        /// Entry 17's first name uses the same limit of 40 and the same null pass-through as every
        /// other first-name field.
        /// </summary>
        public string Covered_FirstName17_
        { 
            // Applying the limit on read keeps the returned text within 40 even if the backing
            // field was filled by some route other than this setter.
            get { return _Covered_FirstName17_?.Truncate(40); }
            set { _Covered_FirstName17_ = value?.Truncate(40); }
        }

        #endregion
    }
}
