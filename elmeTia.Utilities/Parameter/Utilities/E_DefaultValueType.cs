/*
 * Scope of a parameter's default value: global, user, workstation, or user plus workstation,
 * numbered from 1.
 */
namespace elmeTia.Utilities.Parameter.Utilities
{
    public enum E_DefaultValueType
    {
        Global = 1,
        User = 2,
        Workstation = 3,
        UserWorkstation = 4,
    }
}
