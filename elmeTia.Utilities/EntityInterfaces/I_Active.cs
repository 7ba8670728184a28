/*
 * Contract for entities carrying an active flag that callers can read and set.
 */
namespace elmeTia.Utilities.EntityInterfaces
{
    public interface I_Active
    {
        bool Active { get; set; }
    }
}
