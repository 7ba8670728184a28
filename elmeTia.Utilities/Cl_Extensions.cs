/*
 * Extension methods for DevExpress appearance objects, a sequence helper and TimeSpan rounding.
 * The appearance helpers only forward to Cl_AppearanceManager.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using elmeTia.Utilities.AppearanceManager;
using System.Drawing;

namespace elmeTia.Utilities
{
    public static class Cl_Extensions
    {
        /// <summary>
        /// Zastosowanie wybranego ustawienia wyglądu
        /// </summary>
        /// <param name="vrpObject">Obiekt przyjmujący szablon</param>
        /// <param name="vrpPreste">Ustawienie wyglądu</param>
        public static void SetPreset(this AppearanceObject vrpObject, E_AppearancePreset vrpPreste)
        {
            Cl_AppearanceManager.SetAppearance(vrpObject, vrpPreste);
        }

        /// <summary>
        /// Zastosowanie wybranych ustawień wyglądu obiektu
        /// </summary>
        /// <param name="vrpObject">Obiekt objęty właściwościami</param>
        /// <param name="vrpBackColor">Kolor wypełnienia</param>
        /// <param name="vrpBackColor2">Drugi kolor wypełnienia</param>
        /// <param name="vrpForeColor">Kolor czcionki</param>
        public static void SetColor(this AppearanceObject vrpObject, Color vrpBackColor, Color vrpBackColor2, Color vrpForeColor)
        {
            Cl_AppearanceManager.SetAppearance(vrpObject, vrpBackColor, vrpBackColor2, vrpForeColor);
        }


        /// <summary>
        /// Runs the action on each item right away, not lazily, and returns the same sequence. A
        /// lazy source is enumerated again if the result is enumerated later.
        /// </summary>
        public static IEnumerable<T> Foreach<T>(this IEnumerable<T> vrpIEnumerable, Action<T> vrpAction)
        {
            foreach (T vrlItem in vrpIEnumerable)
            {
                vrpAction.Invoke(vrlItem);
            }

            return vrpIEnumerable;
        }

        public static TimeSpan Round(this TimeSpan vrpTimeSpan, int vrpPrecission)
        {
            if (vrpPrecission < 0)
                throw new ArgumentOutOfRangeException(nameof(vrpPrecission), "Wartość zaokrąglenia nie może być mniejsza od 0");

            // TimeSpan ticks are 100 ns, so there are seven fractional-second digits and precision
            // 7 or more changes nothing.
            if (vrpPrecission >= 7)
                return vrpTimeSpan;

            // Rounds to whole units of 10^(7-precision) ticks. Precision 3 gives 10000 ticks (1
            // ms): 12345678 ticks → 1234.5678 → 1235 → 12350000 ticks, i.e. 1.235 s. Math.Round
            // rounds halves to even.
            int vrlNumber = (int)Math.Pow(10, 7 - vrpPrecission);

            return new TimeSpan((long)Math.Round(1.0 * vrpTimeSpan.Ticks / vrlNumber) * vrlNumber);
        }
    }
}
