/*
 * Editability level; NotEditable is 0 and UserEditable implicitly 1, so the default value is
 * NotEditable.
 */
namespace elmeTia.Utilities.Parameter.Utilities
{
    public enum E_ParameterLevel
    {
        NotEditable = 0,

        UserEditable

    }
}
