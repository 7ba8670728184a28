/*
 * Applies colour presets to DevExpress appearance objects. The preset overload maps each named
 * preset to a back colour, a second back colour and a fore colour, then passes all three to the
 * colour overload, which writes them onto the appearance.
 */
using System.Drawing;
using DevExpress.Utils;

namespace elmeTia.Utilities.AppearanceManager
{
    public static class Cl_AppearanceManager
    {
        /// <summary>
        /// A preset value that the switch does not handle leaves the appearance untouched, because
        /// there is no default branch. For example, Gold sets BackColor to Goldenrod, BackColor2 to
        /// Gold and ForeColor to Black.
        /// </summary>
        public static void SetAppearance(AppearanceObject vrpAppearance, E_AppearancePreset vrpPreset)
        {
            switch (vrpPreset)
            {
                case E_AppearancePreset.Gold:
                    SetAppearance(vrpAppearance, Color.Goldenrod, Color.Gold, Color.Black);
                    break;
                case E_AppearancePreset.Green:
                    SetAppearance(vrpAppearance, Color.DarkGreen, Color.LimeGreen, Color.White);
                    break;
                case E_AppearancePreset.Red:
                    SetAppearance(vrpAppearance, Color.DarkRed, Color.Red, Color.White);
                    break;
                // The light presets all use a white first back colour and black text. They differ
                // only in the second back colour.
                case E_AppearancePreset.LighGreen:
                    SetAppearance(vrpAppearance, Color.White, Color.LightGreen, Color.Black);
                    break;
                case E_AppearancePreset.LightYellow:
                    SetAppearance(vrpAppearance, Color.White, Color.LightYellow, Color.Black);
                    break;
                case E_AppearancePreset.Yellow:
                    SetAppearance(vrpAppearance, Color.White, Color.Yellow, Color.Black);
                    break;
                case E_AppearancePreset.LightBlue:
                    SetAppearance(vrpAppearance, Color.White, Color.LightBlue, Color.Black);
                    break;
                case E_AppearancePreset.LightRed:
                    SetAppearance(vrpAppearance, Color.White, Color.LightPink, Color.Black);
                    break;
            }
        }

        /// <summary>
        /// Overwrites all three colours in one call, so the appearance object must not be null.
        /// </summary>
        public static void SetAppearance(AppearanceObject vrpAppearance, Color vrpBackColor, Color vrpBackColor2, Color vrpForeColor)
        {
            vrpAppearance.BackColor = vrpBackColor;
            vrpAppearance.BackColor2 = vrpBackColor2;
            vrpAppearance.ForeColor = vrpForeColor;
        }
    }
}
