/*
 * Turns an integer into text using the words in the I_TextRepresentationOfNumbers it is given, so
 * one algorithm can serve several word sets.
 */
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms
{
    public interface I_NumberConverterAlghoritm
    {
        string TextConvert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers);
    }
}
