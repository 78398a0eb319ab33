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
        /// Empty shared array: no state is listed as requiring filing.
        /// </summary>
        private static readonly string[] StateFiling = new string[0];
    }
}
