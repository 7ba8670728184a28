using System.Collections.Generic;

namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public class Cl_PolishRepresentationOfCurrencyCode : I_TextRepresentationOfCurrencyCode
    {
        /// <summary>
        /// Dictionary with Key (string) as currency ISO code and Value as array of string with currency declination depending on number
        /// </summary>
        public Dictionary<string, string[]> Currency { get; set; }

        /// <summary>
        /// Each array holds the forms for one, for a few and for many, in that order, and is
        /// indexed by the algorithm's result. Keys starting with "." hold the fractional unit used
        /// by the decimal overload.
        /// </summary>
        public Cl_PolishRepresentationOfCurrencyCode()
        {
            Currency = new Dictionary<string, string[]>();
            Currency.Add("PLN", new[] { "złoty", "złote", "złotych" });
            Currency.Add("RUB", new[] { "rubel", "ruble", "rubli" });
            Currency.Add("USD", new[] { "dolar", "dolary", "dolarów" });
            Currency.Add(".PLN", new[] { "grosz", "grosze", "groszy" });
            Currency.Add(".RUB", new[] { "kopiejka", "kopiejki", "kopiejek" });
            Currency.Add(".USD", new[] { "cent", "centy", "centów" });
        }
    }
}
