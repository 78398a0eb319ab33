using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FireFormInterfaces;

namespace FireFormData.Forms2023
{
    public partial class Form1095B : FireFormInterfaces.Forms2023.I_1095_B, IId, IFormValidation,
        IFireFormPayer, IFireFormRecipient
    {
        private string StripLeadingUnderscore(string value)
        {
            // Strips one underscore only when a digit follows, so "_5A" becomes "5A" while "_" and
            // "_A" are returned unchanged.
            if (value.Length >= 2 && value[0] == '_' && char.IsDigit(value[1]))
            {
                return value.Substring(1);
            }

            return value;
        }

        /// <summary>
        /// One field a public property but Id, display properties included, named for the
        /// templates' fields ('#' takes the slot number when printed), with the value as printed:
        /// true as "X", false and null as "", dates as MM/dd/yyyy.
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            return GetType().GetProperties()
                .Where(p => p.Name != nameof(Id))
                .Select(p => new FieldData
                {
                    Name = StripLeadingUnderscore(p.Name) + "#",
                    Value = p.GetValue(this) switch
                    {
                        true => "X",
                        DateTime date => date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                        string text => text,
                        _ => "",
                    },
                })
                .ToList();
        }

        /// <summary>
        /// Empty shared array: no state is listed as requiring filing.
        /// </summary>
        private static readonly string[] StateFiling = new string[0];
    }
}
