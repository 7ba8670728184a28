/*
 * Identifies the ERP system in use; values start at 1, leaving 0 undefined.
 */
namespace elmeTia.Utilities.MultiSystem.Utilities
{
    public enum E_SystemType
    {
        Subiekt = 1,
        Navireo = 2,
        Nexo = 3
    }
}
