/*
 * Word tables for number-to-text conversion: one zero word, arrays for ones, teens, tens and
 * hundreds, and a two-dimensional table of orders of magnitude.
 */
namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    public interface I_TextRepresentationOfNumbers
    {
        string Zero { get; set; }

        string[] Ones { get; set; }

        string[] Tens { get; set; }

        string[] Teens { get; set; }

        string[] Hundrets { get; set; }

        string[,] OrderOfMagnitude { get; set; }
    }
}
