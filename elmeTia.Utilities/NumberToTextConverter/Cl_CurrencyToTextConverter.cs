using System;
using System.Collections.Generic;
using elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter
{
    /// <summary>
    /// Picks one of the declension forms stored per currency code, using the index the algorithm
    /// returns for the number.
    /// </summary>
    public class Cl_CurrencyToTextConverter
    {
        private readonly I_CurrencyConvertAlghoritm vrcCurrencyConvertAlghoritm;

        #region Constructors

        /// <summary>
        /// Returns new instance of Cl_CurrencyToTextConverter class with default Algorithm - Cl_CurrencyConvertAlghoritm.
        /// </summary>
        public Cl_CurrencyToTextConverter()
        {
            vrcCurrencyConvertAlghoritm = new Cl_CurrencyConvertAlghoritm();
        }

        /// <summary>
        /// Returns new instance of Cl_CurrencyToTextConverter class.
        /// </summary>
        /// <param name="vrpCurrencyConverterAlghoritm">Reference to object that implements I_CurrencyConvertAlghoritm interface.</param>
        public Cl_CurrencyToTextConverter(I_CurrencyConvertAlghoritm vrpCurrencyConverterAlghoritm)
        {
            vrcCurrencyConvertAlghoritm = vrpCurrencyConverterAlghoritm;
        }

        #endregion Constructors

        #region Class methods

        /// <summary>
        /// Method is used to return currency as text for given Currency Code (polish default representation).
        /// </summary>
        /// <param name="vrpCurrencyCode">Reference to the string that contains Currency Code.</param>
        /// <param name="vrpNumber">Reference to int type object.</param>
        public string ConvertCurrency(string vrpCurrencyCode, int vrpNumber)
        {
            return ConvertCurrency(vrpCurrencyCode, vrpNumber, new Cl_PolishRepresentationOfCurrencyCode());
        }

        /// <summary>
        /// Method is used to return currency as text for given Currency Code.
        /// </summary>
        /// <param name="vrpCurrencyCode">Reference to the string that contains Currency Code.</param>
        /// <param name="vrpNumber">Reference to int type object.</param>
        /// <param name="vrpTextRepresentationOfCurrencyCode">Reference to the text representation object that is used to return string in given language. Object must implement I_TextRepresentationOfCurrencyCode interface.</param>
        public string ConvertCurrency(string vrpCurrencyCode, int vrpNumber, I_TextRepresentationOfCurrencyCode vrpTextRepresentationOfCurrencyCode)
        {
            string[] vrlSlownikWalut;
            // A missing code leaves the array null. A null code makes the dictionary throw
            // ArgumentNullException.
            vrpTextRepresentationOfCurrencyCode.Currency.TryGetValue(vrpCurrencyCode, out vrlSlownikWalut);

            if (vrlSlownikWalut == null)
                throw new ArgumentOutOfRangeException("vrpCurrencyCode", String.Format("Słownik walut nie zawiera kodu: {0}", vrpCurrencyCode));

            // The result indexes the form array directly, so it must lie within its bounds; the
            // Polish arrays hold three forms.
            int vrlOdmiana = vrcCurrencyConvertAlghoritm.CurrencyDeclination(vrpNumber);

            return vrlSlownikWalut[vrlOdmiana];
        }

        /// <summary>
        /// Method is used to return currency as text for given Currency Code (polish default representation).
        /// </summary>
        /// <param name="vrpCurrencyCode">Reference to the string that contains Currency Code.</param>
        /// <param name="vrpNumber">Reference to decimal type object.</param>
        public IEnumerable<string> ConvertCurrency(string vrpCurrencyCode, decimal vrpNumber)
        {
            return ConvertCurrency(vrpCurrencyCode, vrpNumber, new Cl_PolishRepresentationOfCurrencyCode());
        }

        /// <summary>
        /// Method is used to return currency as text for given Currency Code.
        /// </summary>
        /// <param name="vrpCurrencyCode">Reference to the string that contains Currency Code.</param>
        /// <param name="vrpNumber">Reference to decimal type object.</param>
        /// <param name="vrpTextRepresentationOfCurrencyCode">Reference to the text representation object that is used to return string in given language. Object must implement I_TextRepresentationOfCurrencyCode interface.</param>
        public IEnumerable<string> ConvertCurrency(string vrpCurrencyCode, decimal vrpNumber, I_TextRepresentationOfCurrencyCode vrpTextRepresentationOfCurrencyCode)
        {
            // This is a lazy iterator: nothing runs, exceptions included, until the result is
            // enumerated. It yields the form for the whole part, then the form for the fraction,
            // looked up under "." plus the code, such as ".PLN". The cast truncates, and a whole
            // part above int.MaxValue throws OverflowException.
            var vrlInt = (int)vrpNumber;
            var vrlDigitLength = vrpNumber.GetDigitLength();
            var vrlDigitPower = (decimal)Math.Pow(10, vrlDigitLength);
            // The fraction is read at the decimal's own scale, so 12.50m gives 12 and 50, while
            // 12.5m gives 12 and 5.
            var vrlDigit = (int)(vrlDigitPower * (vrpNumber % 1));

            yield return ConvertCurrency(vrpCurrencyCode, vrlInt, vrpTextRepresentationOfCurrencyCode);
            yield return ConvertCurrency("." + vrpCurrencyCode, vrlDigit, vrpTextRepresentationOfCurrencyCode);
        }

        #endregion Class methods
    }

    static class Cl_Extensions
    {
        /// <summary>
        /// Returns length of digits appearing after decimal separator.
        /// </summary>
        /// <returns>Number of digits after decimal separator.</returns>
        internal static int GetDigitLength(this decimal vrpDecimal)
        {
            // Element 3 of GetBits holds the sign and the scale, with the scale (0 to 28) in bits
            // 16 to 23. That is byte 2 of BitConverter's output on a little-endian machine. For
            // example, 1.250m has scale 3.
            return BitConverter.GetBytes(Decimal.GetBits(vrpDecimal)[3])[2];
        }
    }
}
