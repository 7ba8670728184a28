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
            Assert.Equal(expected, new Cl_NumberToTextConverter().Convert(number, new Cl_PolishTextRepresentationOfNumbers()));
        }
    }
}
