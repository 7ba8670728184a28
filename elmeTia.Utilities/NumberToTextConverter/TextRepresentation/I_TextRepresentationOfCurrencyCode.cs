/*
 * Currency wording held as a dictionary that maps a string key to an array of strings.
 */
using System.Collections.Generic;

namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public interface I_TextRepresentationOfCurrencyCode
    {
        Dictionary<string, string[]> Currency { get; set; }
    }
}
