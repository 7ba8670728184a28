/*
 * Like the number converter, but takes a decimal; the wording again comes from the representation
 * object passed in.
 */
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public interface I_DigitConverter
    {
        string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers);
    }
}
