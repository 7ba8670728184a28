using System;
using System.Text;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.DigitConverter
{
    public class Cl_FractionDigitRepresentation : I_DigitConverter
    {
        /// <summary>
        /// Converts digit to fraction representation .
        /// </summary>
        /// <param name="vrpNumber">Decimal number with digit to convert.</param>
        /// <param name="vrpRepresentationOfNumbers">Reference to the text representation object that is used to return digit in given language.</param>
        public string ConvertDigit(decimal vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
        {
            //wyciągnięcie z decimala długości części ułamkowej
            int vrlDigitCount = BitConverter.GetBytes(Decimal.GetBits(vrpNumber)[3])[2];
            // 3.25m has scale 2 and gives "25/100", 3.250m gives "250/1000", and 3.00m gives
            // "0/100". A value with scale 0 gives an empty string. The fraction keeps the number's
            // sign, so -3.25m gives "-25/100".
            decimal vrlDigitPower = (decimal)Math.Pow(10, vrlDigitCount);

            if (vrlDigitCount > 0) //W przypadku braku cyfr na końcu nie będą one zwracane
            {
                decimal vrlDigit = decimal.Truncate(vrlDigitPower * (vrpNumber % 1));
                return String.Format("{0}/{1}", vrlDigit, vrlDigitPower);
            }

            return String.Empty;
        }
    }
}
