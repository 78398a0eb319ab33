using System;
using System.Linq;

namespace FireFormCode
{
    /// <summary>
    /// One display line such as "Springfield, IL 62704"; a country other than US follows, as in
    /// "Toronto, ON M5V 2T6, CA". Empty parts are left out with their separators.
    /// </summary>
    public class CityStateZipCountryFormatter
    {
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        public string Format()
        {
            var country = string.Equals(Country?.Trim(), "US", StringComparison.OrdinalIgnoreCase) ? null : Country;
            return Join(", ", City, Join(" ", State, Zip), country);
        }

        internal static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }
    }

    /// <summary>
    /// A full name such as "Ann B Smith Jr".
    /// </summary>
    public class FullNameFormatter
    {
        public string First { get; set; }
        public string Middle { get; set; }
        public string Last { get; set; }
        public string Suffix { get; set; }

        public string Format() => CityStateZipCountryFormatter.Join(" ", First, Middle, Last, Suffix);
    }

    /// <summary>
    /// Both street lines on one line, such as "12 Main St, Apt 4".
    /// </summary>
    public class FullStreetAddressFormatter
    {
        public string Street1 { get; set; }
        public string Street2 { get; set; }

        public string Format() => CityStateZipCountryFormatter.Join(", ", Street1, Street2);
    }
}
