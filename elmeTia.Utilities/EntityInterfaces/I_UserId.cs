/*
 * Contract for entities linked to a user through a settable integer id.
 */
namespace elmeTia.Utilities.EntityInterfaces
{
    public interface I_UserId
    {
        int UserId { get; set; }
    }
}
