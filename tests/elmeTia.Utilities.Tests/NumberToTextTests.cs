/*
 * Exercises the Polish number-to-words converter and the currency-name declension through xUnit
 * theories. Each case builds a fresh converter, so nothing carries over between cases. Integer
 * conversion takes a language representation object. Decimal conversion yields a whole part in
 * words plus a fraction part. Currency conversion yields a declined name, or for decimals a pair
 * of names.
 */
using System;
using System.Linq;
using elmeTia.Utilities.NumberToTextConverter;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class NumberToTextTests
    {
        [Theory]
        [InlineData(0, "zero")]
        [InlineData(22, "dwadzieścia dwa")]
        [InlineData(1234, "tysiąc dwieście trzydzieści cztery")]
        [InlineData(10010, "dziesięć tysięcy dziesięć")]
        [InlineData(101000, "sto jeden tysięcy")]
        [InlineData(2000000, "dwa miliony")]
        public void Converts_numbers_to_polish_words(int number, string expected)
        {
            // The expected strings show how thousand groups are worded: 1234 gives "tysiąc" with
            // no "jeden", while 101000 gives "sto jeden tysięcy", so the group is worded as its
            // own number before the scale word.
            Assert.Equal(expected, new Cl_NumberToTextConverter().Convert(number, new Cl_PolishTextRepresentationOfNumbers()));
        }

        /// <summary>
        /// Two-digit fractions are expected in words, and longer ones as digits over a power of
        /// ten: 3.0000000000125 has 13 decimal places, so it gives 125/10000000000000.
        /// </summary>
        [Theory]
        [InlineData("12.35", "dwanaście", "trzydzieści pięć")]
        [InlineData("3.125", "trzy", "125/1000")]
        [InlineData("25000000.35", "dwadzieścia pięć milionów", "trzydzieści pięć")]
        [InlineData("25000000.125", "dwadzieścia pięć milionów", "125/1000")]
        [InlineData("3.0000000000125", "trzy", "125/10000000000000")]
        public void Converts_decimal_to_whole_part_and_fraction(string number, string whole, string fraction)
        {
            // InvariantCulture keeps '.' as the decimal separator whatever the machine culture is,
            // so these strings parse the same everywhere.
            var value = decimal.Parse(number, System.Globalization.CultureInfo.InvariantCulture);

            Assert.Equal(new[] { whole, fraction }, new Cl_NumberToTextConverter().Convert(value).ToArray());
        }

        /// <summary>
        /// Declension cases: 1 takes the singular, 2 and 22 take "złote", and 5, 12 and 101 take
        /// "złotych", so teens and 101 do not follow their last digit.
        /// </summary>
        [Theory]
        [InlineData(1, "złoty")]
        [InlineData(2, "złote")]
        [InlineData(5, "złotych")]
        [InlineData(12, "złotych")]
        [InlineData(22, "złote")]
        [InlineData(101, "złotych")]
        public void Declines_currency_name_by_number(int number, string expected)
        {
            Assert.Equal(expected, new Cl_CurrencyToTextConverter().ConvertCurrency("PLN", number));
        }

        [Theory]
        [InlineData("USD", "22.52", "dolary", "centy")]
        [InlineData("PLN", "25000000.52", "złotych", "grosze")]
        [InlineData("PLN", "3.0000000002", "złote", "grosze")]
        public void Decimal_currency_gives_whole_part_form_then_fraction_form(string code, string number, string whole, string fraction)
        {
            var value = decimal.Parse(number, System.Globalization.CultureInfo.InvariantCulture);

            // The whole-part form follows the same declension as the integer overload, for example
            // 25000000 gives "złotych" and 3 gives "złote".
            Assert.Equal(new[] { whole, fraction }, new Cl_CurrencyToTextConverter().ConvertCurrency(code, value));
        }

        [Fact]
        public void Unknown_currency_code_throws()
        {
            // The test expects an unrecognised code to throw ArgumentOutOfRangeException rather
            // than return some default name.
            Assert.Throws<ArgumentOutOfRangeException>(() => new Cl_CurrencyToTextConverter().ConvertCurrency("EUR", 5));
        }
    }
}
