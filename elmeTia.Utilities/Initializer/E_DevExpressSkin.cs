/*
 * DevExpress skin choices numbered from 1, so default 0 matches no skin.
 */
namespace elmeTia.Utilities.Initializer
{
    public enum E_DevExpressSkin
    {
        Blue = 1,
        Valentine = 2,
        Xmas = 3,
        Pumpkin = 4,
        Summer = 5,
        Spring = 6
    }
}
