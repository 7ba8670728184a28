/*
 * Spells out an int in words from the lookup tables of the supplied representation. The lowest
 * three digits are converted first. Each higher group of three digits is then converted in the
 * loop, and each higher group gets a magnitude word chosen from three forms. Every piece is
 * inserted at the front, so the text builds from right to left.
 */
using System.Text;
using elmeTia.Utilities.NumberToTextConverter.TextRepresentation;

namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;

public class ClP_NumberConverterAlghoritm : I_NumberConverterAlghoritm
{
	public string TextConvert(int vrpNumber, I_TextRepresentationOfNumbers vrpRepresentationOfNumbers)
	{
		StringBuilder lrlResult = new StringBuilder();
		if (vrpNumber == 0)
		{
			return vrpRepresentationOfNumbers.Zero;
		}
		// These are the digits of the lowest group: for 2015 the units are 5, the last two digits
		// are 15 and the hundreds are 0.
		int lrlDecimalPartRest = vrpNumber % 10;
		int lrlTensPartRest = vrpNumber % 100;
		int lrlHundredsPartRest = vrpNumber % 1000 / 100;
		// Only 11–19 take the teens word here, so 10 goes through Tens[1] and Ones[0].
		if (lrlTensPartRest > 10 && lrlTensPartRest < 20)
		{
			lrlResult.Insert(0, vrpRepresentationOfNumbers.Teens[lrlDecimalPartRest]);
		}
		else
		{
			lrlResult.Insert(0, vrpRepresentationOfNumbers.Ones[lrlDecimalPartRest]);
			lrlResult.Insert(0, vrpRepresentationOfNumbers.Tens[lrlTensPartRest / 10]);
		}
		lrlResult.Insert(0, vrpRepresentationOfNumbers.Hundrets[lrlHundredsPartRest]);
		// Drops the lowest group, and magnitude row 0 then serves the thousands group.
		vrpNumber /= 1000;
		int lrlOrderOfMagnitude = 0;
		while (vrpNumber > 0)
		{
			lrlDecimalPartRest = vrpNumber % 10;
			lrlTensPartRest = vrpNumber % 100;
			lrlHundredsPartRest = vrpNumber % 1000 / 100;
			// This is false for an all-zero group, so the thousands group of 1000000 adds no
			// magnitude word.
			bool lrlIfIndependentPackage = vrpNumber % 1000 != 0;
			// For a group below 10, exactly 1 gets form 0 and no digit word, 2–4 get form 1, and
			// other nonzero digits get form 2. For 2015 the group 2 gives Ones[2] followed by form
			// 1.
			if (vrpNumber % 1000 / 10 == 0)
			{
				if (lrlDecimalPartRest == 1)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 0]);
				}
				else if (lrlDecimalPartRest >= 2 && lrlDecimalPartRest <= 4)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 1]);
				}
				else if (lrlIfIndependentPackage)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 2]);
				}
				if (lrlDecimalPartRest > 1)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Ones[lrlDecimalPartRest]);
				}
			}
			else
			{
				// Endings 10–19 take form 2 before the 2–4 check, so 12 is not handled like 2.
				if (lrlTensPartRest >= 10 && lrlTensPartRest < 20)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 2]);
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Teens[lrlTensPartRest % 10]);
				}
				else if (lrlDecimalPartRest >= 2 && lrlDecimalPartRest <= 4)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 1]);
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Ones[lrlDecimalPartRest]);
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Tens[lrlTensPartRest / 10]);
				}
				else if (lrlIfIndependentPackage)
				{
					lrlResult.Insert(0, vrpRepresentationOfNumbers.OrderOfMagnitude[lrlOrderOfMagnitude, 2]);
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Ones[lrlDecimalPartRest]);
					lrlResult.Insert(0, vrpRepresentationOfNumbers.Tens[lrlTensPartRest / 10]);
				}
				lrlResult.Insert(0, vrpRepresentationOfNumbers.Hundrets[lrlHundredsPartRest]);
			}
			lrlOrderOfMagnitude++;
			vrpNumber /= 1000;
		}
		// Trim removes whitespace left at the ends of the joined pieces.
		return lrlResult.ToString().Trim();
	}
}
