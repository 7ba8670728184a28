/*
 * Single-method contract that maps an integer to another integer, its currency declination.
 */
namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms
{
    public interface I_CurrencyConvertAlghoritm
    {
        int CurrencyDeclination(int vrpNumber);
    }
}
