/*
 * Contract for synchronizing users; the call takes no input and returns nothing.
 */
namespace elmeTia.Utilities.MultiSystem.Interface
{
    public interface I_UserSynchronizer
    {
        void SynchronizeUsers();
    }
}
