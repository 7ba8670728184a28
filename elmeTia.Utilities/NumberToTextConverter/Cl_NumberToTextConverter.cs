using System;
using System.Collections.Generic;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;
using elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;
using elmeTia.Utilities.NumberToTextConverter.DigitConverter;

namespace elmeTia.Utilities.NumberToTextConverter
{
    /// <summary>This class is entry point of library - provides methods to convert numbers to text that can be read as a normal words.
    /// </summary>
    public class Cl_NumberToTextConverter
    {
        #region Fields

        private readonly I_NumberConverterAlghoritm vrcConversionAlghoritm;
        /// <summary>
        /// Each converter instance owns one currency converter, exposed unchanged through
        /// CurrencyToTextConverter.
        /// </summary>
        private readonly Cl_CurrencyToTextConverter vrcCurrencyToTextConverter = new Cl_CurrencyToTextConverter();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Returns new instance of Cl_NumberToTextConverter class with default Algorithm - ClP_NumberConverterAlghoritm
        /// </summary>
        public Cl_NumberToTextConverter()
        {
            vrcConversionAlghoritm = new ClP_NumberConverterAlghoritm();
        }

        /// <summary>
        /// Returns new instance of Cl_NumberToTextConverter class.
        /// </summary>
        /// <param name="vrpConversionAlghoritm">Reference to object that implements I_NumberConverterAlghoritm interface.</param>
        public Cl_NumberToTextConverter(I_NumberConverterAlghoritm vrpConversionAlghoritm)
        {
            vrcConversionAlghoritm = vrpConversionAlghoritm;
        }

        #endregion Constructors

        /// <summary>
        /// Converts a number to Polish Text Representation.
        /// </summary>
        /// <param name="vrpNumber">Int type representation of number that is to convert.</param>
        /// <param name="vrpRepresentationOfNumbers">Reference to the object that is to convert a number.</param>
        public string Convert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            return vrcConversionAlghoritm.TextConvert(vrpNumber, vrpRepresentationOfNumbers);
        }

        /// <summary>
        /// /// Converts int and digits of decimal number to text representation as two strings in Polish Text Representation.
        /// </summary>
        /// <param name="vrpNumber">Decimal number that is to be converted.</param>
        public IEnumerable<string> Convert(decimal vrpNumber)
        {
            var vrlLengthDigits = vrpNumber.GetDigitLength();
            // The digit length picks the converter. Two or fewer gives Cl_TextDigitRepresentation
            // and anything longer gives Cl_FractionDigitRepresentation.
            var vrlDigitConverter = ChooseDigitRepresentation(vrlLengthDigits);

            // This overload always uses the Polish representation. Callers needing another
            // language must pass their own representation and digit converter.
            return Convert(vrpNumber, new Cl_PolishTextRepresentationOfNumbers(), vrlDigitConverter);
        }

        /// <summary>
        /// /// Converts int and digits of decimal number to text representation as two strings.
        /// </summary>
        /// <param name="vrpNumber">Decimal number that is to be converted.</param>
        /// <param name="vrpRepresentationOfNumbers">Reference to the object that is to convert a number.</param>
        /// <param name="vrpDigitConverter">Reference to the object that is to convert digit of given number.</param>
        public IEnumerable<string> Convert(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers, I_DigitConverter vrpDigitConverter)
        {
            // The cast truncates toward zero, so 12.75 gives 12 and -3.5 gives -3. A value outside
            // the int range throws OverflowException.
            var vrlInt = (int)vrpNumber;
            // This is an iterator, so nothing is converted, and nothing throws, until the caller
            // enumerates. The first string is always the integer part and the second comes from
            // the digit converter.
            yield return Convert(vrlInt, vrpRepresentationOfNumbers);
            yield return vrpDigitConverter.ConvertDigit(vrpNumber, vrpRepresentationOfNumbers);
        }

        #region Properties

        /// <summary>
        /// Property that returns an instance of Cl_CurrencyToTextConverter class.
        /// </summary>
        public Cl_CurrencyToTextConverter CurrencyToTextConverter
        {
            get { return vrcCurrencyToTextConverter; }
        }

        #endregion Properties

        #region class methods

        /// <summary>
        /// Virtual so a subclass can change the length threshold or the converters returned.
        /// </summary>
        protected virtual I_DigitConverter ChooseDigitRepresentation(int vrlDigitLength)
        {
            I_DigitConverter vrlDigitConverter;

            if (vrlDigitLength <= 2)
                vrlDigitConverter = new Cl_TextDigitRepresentation();
            else
                vrlDigitConverter = new Cl_FractionDigitRepresentation();

            return vrlDigitConverter;
        }

        #endregion class methods
    }
}
