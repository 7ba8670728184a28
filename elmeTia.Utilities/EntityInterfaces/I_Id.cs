/*
 * Contract exposing an integer identifier that callers can read but not set through it.
 */
namespace elmeTia.Utilities.EntityInterfaces
{
    public interface I_Id
    {
        int Id { get; }
    }
}
