/*
 * Tells whether a connection comes as a string or an SqlConnection; numbering starts at 1, so
 * default 0 matches no member.
 */
namespace elmeTia.Utilities
{
    public enum E_ConnectionType
    {
        ConnectionString = 1,
        SqlConnection = 2
    }
}
