/*
 * Named color presets for appearance settings, numbered implicitly from zero in declaration order.
 */
namespace elmeTia.Utilities.AppearanceManager
{
    public enum E_AppearancePreset
    {
        Gold,
        Green,
        Red,
        LightRed,
        Yellow,
        LightYellow,
        LighGreen,
        LightBlue
    }
}
