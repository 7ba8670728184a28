/*
 * Supplies the Polish numeral words that a number-to-text algorithm joins, all filled in by the
 * constructor. Every word except Zero ends with a space. The empty first entry of Ones, Tens and
 * Hundrets stands for a zero digit, so that digit adds no text.
 */
namespace elmeTia.Utilities.NumberToTextConverter.TextRepresentation
{
    /// <summary>
    /// Polskie słowa liczebników. Algorytm skleja wpisy bez zmian, więc każdy wpis kończy się spacją.
    /// </summary>
    public class Cl_PolishTextRepresentationOfNumbers : I_TextRepresentationOfNumbers
    {
        public string Zero { get; set; }

        public string[] Ones { get; set; }

        public string[] Tens { get; set; }

        /// <summary>
        /// Indexed by the units digit of 10 to 19, so Teens[3] holds the word for 13.
        /// </summary>
        public string[] Teens { get; set; }

        public string[] Hundrets { get; set; }

        public string[,] OrderOfMagnitude { get; set; }

        public Cl_PolishTextRepresentationOfNumbers()
        {
            Zero = "zero";
            Ones = new[] { "", "jeden ", "dwa ", "trzy ", "cztery ", "pięć ", "sześć ", "siedem ", "osiem ", "dziewięć " };
            Tens = new[] { "", "dziesięć ", "dwadzieścia ", "trzydzieści ", "czterdzieści ", "pięćdziesiąt ", "sześćdziesiąt ", "siedemdziesiąt ", "osiemdziesiąt ", "dziewięćdziesiąt " };
            Teens = new[] { "dziesięć ", "jedenaście ", "dwanaście ", "trzynaście ", "czternaście ", "piętnaście ", "szesnaście ", "siedemnaście ", "osiemnaście ", "dziewiętnaście " };
            Hundrets = new[] { "", "sto ", "dwieście ", "trzysta ", "czterysta ", "pięćset ", "sześćset ", "siedemset ", "osiemset ", "dziewięćset " };
            // Each row is one power of a thousand (thousand, million, billion). Its three columns
            // hold the singular, the plural and the genitive plural form.
            OrderOfMagnitude = new[,]
            {
                { "tysiąc ", "tysiące ", "tysięcy " },
                { "milion ", "miliony ", "milionów " },
                { "miliard ", "miliardy ", "miliardów " }
            };
        }
    }
}
