/*
 * Picks a form index for a count: 0 only for exactly 1, 1 for endings 2–4, and 2 otherwise.
 */
namespace elmeTia.Utilities.NumberToTextConverter.ConversionAlghoritms;

public class Cl_CurrencyConvertAlghoritm : I_CurrencyConvertAlghoritm
{
	public virtual int CurrencyDeclination(int vrpNumber)
	{
		if (vrpNumber == 1)
		{
			return 0;
		}
		int ltmpTenPartRest = vrpNumber % 100;
		// The teens are checked first, so 112 gives 2 while 22 gives 1.
		if (ltmpTenPartRest >= 10 && ltmpTenPartRest < 20)
		{
			return 2;
		}
		int ltmpDecimalPartRest = vrpNumber % 10;
		if (ltmpDecimalPartRest >= 2 && ltmpDecimalPartRest <= 4)
		{
			return 1;
		}
		return 2;
	}
}
