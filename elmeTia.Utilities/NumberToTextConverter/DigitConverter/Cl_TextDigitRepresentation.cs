using System;
using System.Text;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public class Cl_TextDigitRepresentation : I_DigitConverter
    {
        /// <summary>
        /// Converts digit to text representation .
        /// </summary>
        /// <param name="vrpNumber">Decimal number with digit to convert.</param>
        /// <param name="vrpRepresentationOfNumbers">Reference to the text representation object that is used to return digit in given language.</param>
        public string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            //wyciągnięcie z decimala długości części ułamkowej
            int vrlDigitCount = BitConverter.GetBytes(Decimal.GetBits(vrpNumber)[3])[2];
            // The fraction is read at the decimal's own scale: 3.25m converts 25, 3.250m converts
            // 250, and scale 0 converts 0. A product above int.MaxValue makes the int cast throw
            // OverflowException.
            decimal vrlDigitPower = (decimal)Math.Pow(10, vrlDigitCount);

            // w przypadku braku ułamka x % 1 == 0
            int vrlDigit = (int)(vrlDigitPower * (vrpNumber % 1));

            return new Cl_NumberToTextConverter().Convert(vrlDigit, vrpRepresentationOfNumbers);
        }
    }
}
